/*
 * Request carrying one GuKey string, set only through the constructor.
 */
namespace com.branevia.platform.model.request
{
    public class NearbyRankingsRequest
    {
        public NearbyRankingsRequest( string p_gukey)
        {
            GuKey = p_gukey;
        }

        public string GuKey { get; private set; }
    }
}
