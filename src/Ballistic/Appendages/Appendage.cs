using UnityEngine;

namespace Ballistic.Appendages
{
	/// <summary>
	/// A part (vanity item, weapon add-on) that an AppendageRoot attaches to one of its attachment
	/// points.
	/// </summary>
	public class Appendage : MonoBehaviour
	{
		/// <summary>
		/// The attachment point this part goes on; parts asking for None are never attached.
		/// </summary>
		public AttachmentPointCategory PointToAttachTo = AttachmentPointCategory.None;
	}
}
