namespace com.branevia.ballistic.specialization
{
    /// <summary>
    /// Enumeration <c>SkillTree</c> tree type of the <c>Skill</c>.
    /// </summary>
    public enum SkillTree : byte
    {
        /// <summary>
        /// Values start at 1, not 0, and count up; they are not separate bit flags.
        /// </summary>
        SUPRESSOR = 0x01,
        FRONTLINER = 0x02,
        INFILTRATOR = 0x03
    }
}
