/*
 * Request pairing a GuKey string with an integer Offset, both fixed at construction.
 */
namespace com.branevia.platform.model.request
{
    public class TopRankingsRequest
    {
        public TopRankingsRequest( string p_gukey, int p_offset)
        {
            GuKey = p_gukey;
            Offset = p_offset;
        }

        public string GuKey { get; private set; }

        public int Offset { get; private set; }
    }
}
