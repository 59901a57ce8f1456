/*
 * Maps this object's child AttachmentPoint components by category and snaps Appendage objects onto
 * them. Init builds the map on first use, from Awake or from any public method, so the map exists
 * even if a public method runs before Awake; it rebuilds only while the dictionary is null.
 * AttachAsset loads a pre-cached asset, checks each Appendage in it with CanAttach, then clones it
 * and places the clone with Attach, returning the clones.
 */
using System.Collections.Generic;

using com.branevia.ballistic.model.item.player;

using UnityEngine;

using Ballistic.Asset.Utils;

namespace Ballistic.Appendages
{
	[ExecuteInEditMode]
	public class AppendageRoot : MonoBehaviour
	{
		private Dictionary<AttachmentPointCategory,AttachmentPoint> m_attachmentPoints;

		/// <summary>
		/// Guards Init; it is cleared whenever the dictionary is null, so a missing map is always
		/// rebuilt rather than trusted.
		/// </summary>
		private bool m_initted;

		private void Awake()
		{
			Init();
		}

		private void Init()
		{
			if (m_attachmentPoints == null)
			{
				m_initted = false;
			}

			if (m_initted)
			{
				return;
			}

			m_attachmentPoints = new Dictionary<AttachmentPointCategory,AttachmentPoint>();

			// Inactive children are found too, but the loop skips any point whose own activeSelf
			// is false; a point under an inactive parent is still kept.
			AttachmentPoint[] points = GetComponentsInChildren<AttachmentPoint>(true);
			for (int i = 0; i < points.Length; ++i)
			{
				if (!points[i].gameObject.activeSelf)
				{
					continue;
				}

				// With duplicate categories the last point found wins, overwriting the earlier one
				// after the warning.
				if (m_attachmentPoints.ContainsKey(points[i].PointRepresented))
				{
					Debug.LogWarning("[AppendageRoot::Awake] Appendage root " + name + " has more than one attachment point for " + points[i].PointRepresented);
				}

				m_attachmentPoints[points[i].PointRepresented] = points[i];
			}

			m_initted = true;
		}

		public bool CanAttach(Appendage p_appendage)
		{
			Init();

			bool wasDestroyed = false;

			// A destroyed point compares equal to null under Unity's object equality; its entry is
			// removed so later calls see no point for that category.
			bool ret = m_attachmentPoints.ContainsKey(p_appendage.PointToAttachTo);
			if (ret && (m_attachmentPoints[p_appendage.PointToAttachTo] == null))
			{
				m_attachmentPoints.Remove(p_appendage.PointToAttachTo);
				wasDestroyed = true;
			}

			return ret && !wasDestroyed;
		}

		public void Attach(Appendage p_appendage, bool p_parent = true)
		{
			Init();

			if (!m_attachmentPoints.ContainsKey(p_appendage.PointToAttachTo))
			{
				Debug.LogError("[AppendageRoot::Attach] Appendage root " + name + " has no attachment point for " + p_appendage.PointToAttachTo);
				return;
			}

			Transform point = m_attachmentPoints[p_appendage.PointToAttachTo].transform;

			// Parenting resets the local transform, so the appendage sits exactly on the point and
			// follows it afterwards. Otherwise the world pose is copied once, and lossyScale goes
			// into localScale, which equals the point's world scale only when the appendage's own
			// parent is unscaled.
			if (p_parent)
			{
				p_appendage.transform.parent = point;
				p_appendage.transform.localPosition = Vector3.zero;
				p_appendage.transform.localRotation = Quaternion.identity;
				p_appendage.transform.localScale = Vector3.one;
			}
			else
			{
				p_appendage.transform.position = point.position;
				p_appendage.transform.rotation = point.rotation;
				p_appendage.transform.localScale = point.lossyScale;
			}
		}

		/// <summary>
		/// Returns null if the asset cannot be loaded, otherwise a possibly empty list of clones;
		/// the loaded asset itself is not changed.
		/// </summary>
		public List<Appendage> AttachAsset(string p_assetName)
		{
			GameObject asset = AssetLoader.Instance.LoadPreCachedAsset(p_assetName);

			if (asset == null)
			{
				Debug.LogError("[AppendageRoot::AttachAsset] Asset " + p_assetName + " could not be loaded. Aborting!");
				return null;
			}

			List<Appendage> appendages = new List<Appendage>();

			// Inactive children are included and each clone is activated below, so appendages
			// stored disabled in the asset still appear.
			Appendage[] tempAttachments = asset.GetComponentsInChildren<Appendage>(true);
			for (int i = 0; i < tempAttachments.Length; ++i)
			{
				Appendage current = tempAttachments[i];
				
				if (current.PointToAttachTo == AttachmentPointCategory.None)
				{
					Debug.LogError("[AppendageRoot::AttachAsset] Appendage " + current.name + " doesn't want to be attached anywhere. Skipping...");
					continue;
				}

				// Appendages whose category has no point on this root are skipped without a
				// message.
				if (CanAttach(current))
				{
					Appendage instance = Instantiate(current) as Appendage;
					instance.gameObject.SetActive(true);
					Attach(instance);
					appendages.Add(instance);
				}
			}
			
			return appendages;
		}
	}
}
