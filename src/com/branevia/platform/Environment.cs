namespace com.branevia.platform
{
    /// <summary>
    /// The Environment enum contains all environments where the emm works.
    /// </summary>
    public enum Environment
    {
        /// <summary>
        /// Each region and stage has a fixed number, from 0 to 9.
        /// </summary>
        DevSA = 0,
        DevUS = 1,
        StageSA = 2,
        StageUS = 3,
        LiveSA = 4,
        LiveUS = 5,
        LiveAP = 6,
        /// <summary>
        /// Custom dev environment, to be used during development to speed up iteration or to use user made environments.
        /// </summary>
        CustomDev = 7,
        /// <summary>
        /// Custom stage, in case we need to use a custom stage environment.
        /// </summary>
        CustomStage = 8,
        /// <summary>
        /// Custom Live, to be used as a transition point to the new platform when it gets restructured.
        /// </summary>
        CustomLive = 9
    }
}
