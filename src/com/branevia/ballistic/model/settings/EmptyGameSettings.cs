/*
 * Holds the values for dealing with games that have too few players: how long to wait before
 * checking starts, the empty-game timeout, the minimum player count, whether the check is active,
 * and whether the room closes on its own.
 */
namespace com.branevia.ballistic.model.settings
{
    public class EmptyGameSettings : BaseSettings
    {
        private int timeBeforeStartChecking;
        private int emptyGameTimeout;
        /// <summary>
        /// Stored as a byte, so the minimum player count can only be 0 to 255.
        /// </summary>
        private byte minPlayers;
        private bool active;
        private bool autoCloseRoom;

        public EmptyGameSettings(int timeBeforeStartChecking, int emptyGameTimeout, byte minPlayers, bool active, bool autoCloseRoom) : base(SettingType.EmptyGame)
        {
            this.timeBeforeStartChecking = timeBeforeStartChecking;
            this.emptyGameTimeout = emptyGameTimeout;
            this.minPlayers = minPlayers;
            this.active = active;
            this.autoCloseRoom = autoCloseRoom;
        }

        public int TimeBeforeStartChecking
        {
            get { return timeBeforeStartChecking; }
        }

        public int EmptyGameTimeout
        {
            get { return emptyGameTimeout; }
        }

        public byte MinPlayers
        {
            get { return minPlayers; }
        }

        public bool Active
        {
            get { return active; }
        }

        public bool AutoCloseRoom
        {
            get { return autoCloseRoom; }
        }
    }
}
