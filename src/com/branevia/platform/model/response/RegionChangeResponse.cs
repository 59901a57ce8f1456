/*
 * Carries the result of a region change. The shorter constructors chain down, so the default is a
 * failure with a null target region.
 */
namespace com.branevia.platform.model.response
{
    public class RegionChangeResponse
    {
        public RegionChangeResponse(bool p_success, string p_region)
        {
            Success = p_success;
            TargetRegion = p_region;
        }

        public RegionChangeResponse(bool p_success) : this(p_success, null) { }

        public RegionChangeResponse() : this(false) { }

        public bool Success { get; private set; }
        public string TargetRegion { get; private set; }
    }
}
