/*
 * Lists a map's readiness, from NOT_READY through the release and testing stages.
 */
namespace com.branevia.ballistic.model.settings.serverMapConfiguration
{
    public enum MapState
    {
        NOT_READY,
        READY,
        ALPHA,
        BETA,
        INTERNAL_TESTING_ALPHA,
        INTERNAL_TESTING_BETA
    }
}
