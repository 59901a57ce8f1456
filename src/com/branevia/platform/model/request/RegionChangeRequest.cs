namespace com.branevia.platform.model.request
{
    public class RegionChangeRequest
	{
		/// <summary>
		/// The values are fixed at construction.
		/// </summary>
		public RegionChangeRequest (string p_targetRegion, bool p_forceProfileSave)
		{
			TargetRegion = p_targetRegion;
			ForceProfileSave = p_forceProfileSave;
		}

		/// <summary>
		/// Defaults to no forced profile save.
		/// </summary>
		public RegionChangeRequest (string p_targetRegion) : this (p_targetRegion, false)
		{}

		public string TargetRegion {get; private set;}

		//return whether or not a normal save of the profiles happens after the region change
		public bool ForceProfileSave {get; private set;}
	}
}
