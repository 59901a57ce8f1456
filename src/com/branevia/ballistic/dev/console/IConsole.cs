namespace com.branevia.ballistic.dev.console
{
    /// <summary>
    /// Console interface, the implementation of it needs to manage 
    /// text display and command management.
    /// </summary>
    public interface IConsole
    {
        /// <summary>
        /// Method used to output text to the Console.
        /// </summary>
        /// <param name="p_message">The message that is to be outputted into the 
        /// console UI element.</param>
        void Output(string p_message);
    }
}
