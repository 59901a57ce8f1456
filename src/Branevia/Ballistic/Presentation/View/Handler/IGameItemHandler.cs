using Branevia.Ballistic.Presentation.Adapter;

namespace Branevia.Ballistic.Presentation.View.Handler
{
    /// <summary>
    /// Interface for a UI Handler that handles the buttons of a GameItemView.
    /// </summary>
    public interface IGameItemHandler
    {
        /// <summary>
        /// Method called when a Buy button is clicked.
        /// </summary>
        /// <param name="p_gameItem">The GameItem</param>
        void OnBuyButtonClick(IItemAdapter p_gameItem);

        /// <summary>
        /// Method called when an Info button is clicked.
        /// </summary>
        /// <param name="p_gameItem">The GameItem</param>
        void OnInfoButtonClick(IItemAdapter p_gameItem);
    }
}
