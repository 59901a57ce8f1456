using UnityEngine;

/// <summary>
/// A pane of glass: a shot or an explosion breaks it, after which it is no longer seen nor hit.
/// Shots go on through it.
/// </summary>
public class GlassBehaviour : MonoBehaviour
{
	private bool m_broken;

	/// <summary>
	/// A shot hit the pane; p_isFirstPerson is true for the local player's own shots.
	/// </summary>
	public void TakeHit(RaycastHit p_hit, bool p_isFirstPerson)
	{
		Break();
	}

	public void TakeExplosion()
	{
		Break();
	}

	private void Break()
	{
		if (m_broken)
		{
			return;
		}
		m_broken = true;

		if (renderer != null)
		{
			renderer.enabled = false;
		}
		if (collider != null)
		{
			collider.enabled = false;
		}
	}
}
