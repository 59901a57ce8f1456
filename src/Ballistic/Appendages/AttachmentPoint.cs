/*
 * Tags a child transform as AppendageRoot's attach spot for one category.
 */
using UnityEngine;

namespace Ballistic.Appendages
{
	public class AttachmentPoint : MonoBehaviour
	{
		public AttachmentPointCategory PointRepresented = AttachmentPointCategory.None;
	}
}
