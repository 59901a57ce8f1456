/*
 * Pushes each listed rigidbody away from an origin point with a constant force on every physics
 * step, as long as m_explosionForce is above 0.001.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Branevia.Ballistic.Assets.VanityEffects
{
	/// <summary>
	/// Animated explosion.
	/// </summary>
	public class AnimatedExplosion : MonoBehaviour 
	{
		[SerializeField]
		private List<Rigidbody> m_animatedPieces;
		
		[SerializeField]
		private Transform m_explosionOrigin;
		
		[SerializeField]
		private float m_explosionForce;

		private void FixedUpdate()
		{
			if (m_explosionForce > 0.001f)
			{
				for (int i = 0; i < m_animatedPieces.Count; ++i)
				{
					Vector3 center = m_animatedPieces[i].transform.TransformPoint(m_animatedPieces[i].centerOfMass);
					// The direction runs from the origin to the piece's world-space centre of mass
					// and is normalized, so distance never changes the force's size.
					Vector3 explosionVector = (center - m_explosionOrigin.position).normalized;

					m_animatedPieces[i].AddForce(m_explosionForce * explosionVector, ForceMode.Force);
				}
			}
		}
	}
}
