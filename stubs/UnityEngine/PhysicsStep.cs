// Stand-in for the game engine's scripting API (UnityEngine): the physics step of each frame (rigidbodies moved, trigger messages sent).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// What the engine's physics does between FixedUpdate and Update, as far as the game's code reads it: each fixed step
	/// moves the non-kinematic rigidbodies (Rigidbody.Simulate); each frame sends OnTriggerEnter, OnTriggerStay and
	/// OnTriggerExit to both objects of each pair of enabled colliders whose world bounds (those the physics queries
	/// use) overlap, one of them a trigger and one of them moving: a CharacterController, or a collider with a
	/// Rigidbody on its object or above it. Colliders under the same root object are not paired. Collision messages
	/// are not sent.
	/// </summary>
	internal static class PhysicsStep
	{
		/// <summary>The vertical acceleration of the rigidbodies (units a second squared).</summary>
		internal const float Gravity = -9.81f;

		/// <summary>How far short of a collider a stopped rigidbody stays.</summary>
		internal const float Skin = 0.01f;

		/// <summary>The pairs that overlapped in the last frame (trigger messages sent), in the order found.</summary>
		private static List<KeyValuePair<Collider, Collider>> s_touching = new List<KeyValuePair<Collider, Collider>>();

		/// <summary>One fixed step: every non-kinematic rigidbody of an active object moves.</summary>
		internal static void MoveBodies(float p_deltaTime)
		{
			foreach (Rigidbody l_body in new List<Rigidbody>(Runtime.AllLive<Rigidbody>()))
			{
				if (!l_body.m_destroyed)
				{
					l_body.Simulate(p_deltaTime);
				}
			}
		}

		/// <summary>The frame's trigger messages: Enter for a new pair, Stay for one that goes on, Exit for one that ended.</summary>
		internal static void SendTriggerMessages()
		{
			List<Collider> l_colliders = new List<Collider>();
			List<Collider> l_moving = new List<Collider>();
			foreach (Collider l_collider in Runtime.AllLive<Collider>())
			{
				if (l_collider.enabled)
				{
					l_colliders.Add(l_collider);
					if (IsMoving(l_collider))
					{
						l_moving.Add(l_collider);
					}
				}
			}
			List<KeyValuePair<Collider, Collider>> l_touching = new List<KeyValuePair<Collider, Collider>>();
			foreach (Collider l_mover in l_moving)
			{
				Bounds l_bounds = l_mover.bounds;
				foreach (Collider l_other in l_colliders)
				{
					if (l_other == l_mover || (!l_mover.isTrigger && !l_other.isTrigger) || l_other.transform.root == l_mover.transform.root
						|| Contains(l_touching, l_mover, l_other) || !Overlap(l_bounds, l_other.bounds))
					{
						continue;
					}
					l_touching.Add(new KeyValuePair<Collider, Collider>(l_mover, l_other));
				}
			}
			List<KeyValuePair<Collider, Collider>> l_before = s_touching;
			s_touching = l_touching;
			foreach (KeyValuePair<Collider, Collider> l_pair in l_touching)
			{
				Send(l_pair, Contains(l_before, l_pair.Key, l_pair.Value) ? "OnTriggerStay" : "OnTriggerEnter");
			}
			foreach (KeyValuePair<Collider, Collider> l_pair in l_before)
			{
				if (!Contains(l_touching, l_pair.Key, l_pair.Value))
				{
					Send(l_pair, "OnTriggerExit");
				}
			}
		}

		internal static void Reset()
		{
			s_touching = new List<KeyValuePair<Collider, Collider>>();
		}

		/// <summary>A CharacterController, or a collider with a Rigidbody on its object or above it.</summary>
		private static bool IsMoving(Collider p_collider)
		{
			if (p_collider is CharacterController)
			{
				return true;
			}
			for (Transform l_current = p_collider.transform; l_current != null; l_current = l_current.parent)
			{
				if (l_current.GetComponent<Rigidbody>() != null)
				{
					return true;
				}
			}
			return false;
		}

		private static bool Overlap(Bounds p_a, Bounds p_b)
		{
			Vector3 l_aMin = p_a.min;
			Vector3 l_aMax = p_a.max;
			Vector3 l_bMin = p_b.min;
			Vector3 l_bMax = p_b.max;
			return l_aMin.x <= l_bMax.x && l_aMax.x >= l_bMin.x && l_aMin.y <= l_bMax.y && l_aMax.y >= l_bMin.y && l_aMin.z <= l_bMax.z && l_aMax.z >= l_bMin.z;
		}

		/// <summary>Whether the pair of the two colliders (either way round) is in the list.</summary>
		private static bool Contains(List<KeyValuePair<Collider, Collider>> p_pairs, Collider p_a, Collider p_b)
		{
			return p_pairs.Exists(p_pair => (p_pair.Key == p_a && p_pair.Value == p_b) || (p_pair.Key == p_b && p_pair.Value == p_a));
		}

		/// <summary>The message to each collider's object, with the other collider (not to a destroyed one, nor with one).</summary>
		private static void Send(KeyValuePair<Collider, Collider> p_pair, string p_message)
		{
			if (p_pair.Key.m_destroyed || p_pair.Value.m_destroyed)
			{
				return;
			}
			p_pair.Key.gameObject.SendMessage(p_message, p_pair.Value, SendMessageOptions.DontRequireReceiver);
			if (!p_pair.Key.m_destroyed && !p_pair.Value.m_destroyed)
			{
				p_pair.Value.gameObject.SendMessage(p_message, p_pair.Key, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
