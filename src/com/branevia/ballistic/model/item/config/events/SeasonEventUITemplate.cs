/*
 * Lists the UI templates for a season event, with None at zero.
 */
namespace com.branevia.ballistic.model.item.config.events
{
    public enum SeasonEventUITemplate
    {
        None,
        Holiday,
        Standard,
        Reinforcements,
    }
}
