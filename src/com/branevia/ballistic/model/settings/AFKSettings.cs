/*
 * Holds the idle-player check as public mutable fields; it is enabled by default with a limit of
 * 30.
 */
namespace com.branevia.ballistic.model.settings
{
    public class AFKSettings
    {

        public bool IsEnabled;
        public int TimeLimit;

        public AFKSettings(bool p_isEnabled = true, int p_timeLimit = 30)
        {
            this.IsEnabled = p_isEnabled;
            this.TimeLimit = p_timeLimit;
        }
    }

}
