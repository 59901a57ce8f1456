/*
 * Keeps a player's running statistics for one weapon, such as playing time, kills, damage,
 * headshots, shot counts and special kill kinds, plus a level-lock flag. Values come in only
 * through the setters or through Update. Update overwrites every field of this class and, through
 * the base call, the shared PlayerItem state from another PlayerWeapon. Nothing here sums,
 * compares or validates the values. ToString prints the stats followed by the base item text.
 */
namespace com.branevia.ballistic.model.item.player
{
    public class PlayerWeapon : PlayerItem
    {

        /// <summary>
        /// Lifetime totals; the setters store whatever they receive, negative values included.
        /// </summary>
        private int m_totalPlayingTime;
        private int m_totalKills;
        private int m_totalKillAssistis;
        private int m_totalDamage;
        private int m_totalHeadshots;
        private int m_totalMarksmanHeadshots;
        private int m_totalCriticalKillAssists;
        private int m_totalDefenseKills;
        /// <summary>
        /// The Most fields are plain stored numbers; no code here keeps them as a maximum of
        /// anything.
        /// </summary>
        private int m_mostKills;
        private int m_mostKillAssists;
        private int m_mostSaviorKills;
        private int m_mostAvengerKills;
        private int m_mostFriendKills;
        private int m_mostDamage;
        private int m_mostHeadshots;
        private int m_mostMarksmanHeadshots;
        /// <summary>
        /// ShotsFired and ShotsHit are set independently; nothing keeps ShotsHit at or below
        /// ShotsFired.
        /// </summary>
        private int m_shotsFired;
        private int m_shotsHit;
        private int m_saviorKills;
        private int m_avengerKills;
        private int m_friendKills;
        /// <summary>
        /// Copied by Update like the counters; no code in this class reads it.
        /// </summary>
        private bool m_levelLocked;

        /// <summary>
        /// Passes PlayerItemType.PlayerWeapon, which fixes ItemType at construction because its
        /// setter in PlayerItem is private.
        /// </summary>
        public PlayerWeapon() : base(PlayerItemType.PlayerWeapon)
        {

        }

        //ATTRIBUTES---------------------------

        //Get/Set-------------------------------------
        public int TotalPlayingTime
        {
            get { return m_totalPlayingTime; }
            set { m_totalPlayingTime = value; }
        }

        public int TotalKills
        {
            get { return m_totalKills; }
            set { m_totalKills = value; }
        }

        public int TotalKillAssistis
        {
            get { return m_totalKillAssistis; }
            set { m_totalKillAssistis = value; }
        }

        public int TotalDamage
        {
            get { return m_totalDamage; }
            set { m_totalDamage = value; }
        }

        public int TotalHeadshots
        {
            get { return m_totalHeadshots; }
            set { m_totalHeadshots = value; }
        }

        public int TotalMarksmanHeadshots
        {
            get { return m_totalMarksmanHeadshots; }
            set { m_totalMarksmanHeadshots = value; }
        }

        public int TotalCriticalKillAssists
        {
            get { return m_totalCriticalKillAssists; }
            set { m_totalCriticalKillAssists = value; }
        }

        public int TotalDefenseKills
        {
            get { return m_totalDefenseKills; }
            set { m_totalDefenseKills = value; }
        }

        public int MostKills
        {
            get { return m_mostKills; }
            set { m_mostKills = value; }
        }

        public int MostKillAssists
        {
            get { return m_mostKillAssists; }
            set { m_mostKillAssists = value; }
        }

        public int MostSaviorKills
        {
            get { return m_mostSaviorKills; }
            set { m_mostSaviorKills = value; }
        }

        public int MostAvengerKills
        {
            get { return m_mostAvengerKills; }
            set { m_mostAvengerKills = value; }
        }

        public int MostFriendKills
        {
            get { return m_mostFriendKills; }
            set { m_mostFriendKills = value; }
        }

        public int MostDamage
        {
            get { return m_mostDamage; }
            set { m_mostDamage = value; }
        }

        public int MostHeadshots
        {
            get { return m_mostHeadshots; }
            set { m_mostHeadshots = value; }
        }

        public int MostMarksmanHeadshots
        {
            get { return m_mostMarksmanHeadshots; }
            set { m_mostMarksmanHeadshots = value; }
        }

        public int ShotsFired
        {
            get { return m_shotsFired; }
            set { m_shotsFired = value; }
        }

        public int ShotsHit
        {
            get { return m_shotsHit; }
            set { m_shotsHit = value; }
        }

        public int SaviorKills
        {
            get { return m_saviorKills; }
            set { m_saviorKills = value; }
        }

        public int AvengerKills
        {
            get { return m_avengerKills; }
            set { m_avengerKills = value; }
        }

        public int FriendKills
        {
            get { return m_friendKills; }
            set { m_friendKills = value; }
        }

        /// <summary>
        /// Only stored and copied; nothing in this class checks it before other values change.
        /// </summary>
        public bool LevelLocked
        {
            get { return m_levelLocked; }
            set { m_levelLocked = value; }
        }

        public override void Update(PlayerItem other)
        {
            // Fails for null as well as for other item types, so those arguments change nothing,
            // not even the base fields.
            if (!(other is PlayerWeapon))
            {
                return;
            }
            // The base copies acquisition date, expiry, ownership, purchase and recent-expiry
            // state; ItemId and BaseGameItemId keep their current values.
            base.Update(other);
            PlayerWeapon weapon = (PlayerWeapon)other;
            // All 22 fields declared here are overwritten, not merged: a local MostKills of 15 and
            // an incoming 12 leave 12, and ShotsFired 100 with an incoming 40 leaves 40.
            m_totalPlayingTime = weapon.m_totalPlayingTime;
            m_totalKills = weapon.m_totalKills;
            m_totalKillAssistis = weapon.m_totalKillAssistis;
            m_totalDamage = weapon.m_totalDamage;
            m_totalHeadshots = weapon.m_totalHeadshots;
            m_totalMarksmanHeadshots = weapon.m_totalMarksmanHeadshots;
            m_totalCriticalKillAssists = weapon.m_totalCriticalKillAssists;
            m_totalDefenseKills = weapon.m_totalDefenseKills;
            m_mostKills = weapon.m_mostKills;
            m_mostKillAssists = weapon.m_mostKillAssists;
            m_mostSaviorKills = weapon.m_mostSaviorKills;
            m_mostAvengerKills = weapon.m_mostAvengerKills;
            m_mostFriendKills = weapon.m_mostFriendKills;
            m_mostDamage = weapon.m_mostDamage;
            m_mostHeadshots = weapon.m_mostHeadshots;
            m_mostMarksmanHeadshots = weapon.m_mostMarksmanHeadshots;
            m_shotsFired = weapon.m_shotsFired;
            m_shotsHit = weapon.m_shotsHit;
            m_saviorKills = weapon.m_saviorKills;
            m_avengerKills = weapon.m_avengerKills;
            m_friendKills = weapon.m_friendKills;
            // There is no SetReferences override here, so nothing needs resolving after this copy.
            m_levelLocked = weapon.m_levelLocked;
        }

        public override string ToString()
        {
            // Placeholders 0 to 20 follow the argument order, with the base item text last as
            // Base.
            return ""+string.Format("[PlayerWeapon: TotalPlayingTime={0}, TotalKills={1}, TotalKillAssistis={2}, TotalDamage={3}, TotalHeadshots={4}, TotalMarksmanHeadshots={5}, MostKills={6}, MostKillAssists={7}, MostSaviorKills={8}, MostAvengerKills={9}, MostFriendKills={10}, MostDamage={11}, MostHeadshots={12}, MostMarksmanHeadshots={13}, ShotsFired={14}, ShotsHit={15}, SaviorKills={16}, AvengerKills={17}, FriendKills={18}, LevelLocked={19}, Base={20}]", TotalPlayingTime, TotalKills, TotalKillAssistis, TotalDamage, TotalHeadshots, TotalMarksmanHeadshots, MostKills, MostKillAssists, MostSaviorKills, MostAvengerKills, MostFriendKills, MostDamage, MostHeadshots, MostMarksmanHeadshots, ShotsFired, ShotsHit, SaviorKills, AvengerKills, FriendKills, LevelLocked, base.ToString());
        }
    }
}
