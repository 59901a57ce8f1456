namespace com.branevia.ballistic.model.user.information
{
    /// <summary>
    /// Possible types of cheats.
    /// </summary>
    /// <remarks>
    /// Starting with zero because the client might receive cheats from many places, 
    /// and we thought that logic sections might have issues if we started on 1.
    /// </remarks>
    public enum CheatType
    {
        /// <summary>
        /// None is 0, so an unset value means no cheat.
        /// </summary>
        None = 0,
        SpeedHack,
        CodeInjectionHack,
        VoteKick,
        HitKill, // The hit-kill has not yet been implemented as of this moment.
        JumpHack,
        GravityHack,
        TooLittleStatePackets,
        TooManyStatePackets,
        InvalidHitEvent,
        /// <summary>
        /// UnknownCheatDetected is 127, far past the counted kinds, so new kinds can be added
        /// before it without clashing.
        /// </summary>
        UnknownCheatDetected = 127
    }
}
