/*
 * Immutable banner description pairing a location with an image name; ToString formats both into
 * one bracketed line.
 */
namespace com.branevia.ballistic.model.settings.marketing
{
	public class DynamicBanner
	{
		public BannerLocation Location { get; private set; }
		public string ImageName { get; private set; }

		public DynamicBanner(BannerLocation p_location, string p_imageName)
		{
			Location = p_location;
			ImageName = p_imageName;
		}

		public override string ToString ()
		{
			return string.Format ("[DynamicBanner: Location={0}, ImageName={1}]", Location, ImageName);
		}
	}
}
