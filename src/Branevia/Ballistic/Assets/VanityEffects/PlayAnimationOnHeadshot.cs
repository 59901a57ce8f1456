/*
 * Plays a clip when the character that owns this object dies from a headshot. It can also unparent
 * the animated object after registering it with a DestroyTheseWithMe on its old parent. The death
 * handler is attached in Awake and detached in OnDestroy.
 */
using UnityEngine;

namespace Branevia.Ballistic.Assets.VanityEffects
{
	public class PlayAnimationOnHeadshot : MonoBehaviour 
	{
		[SerializeField] 
		private Animation m_target;
		
		[SerializeField] 
		private string m_clipName;

		[SerializeField]
		private bool m_detachFromParent;

		private void Awake()
		{
			NetworkManager.networkManager.gameController.onDie += HandleOnDie;
			
			if (m_target == null)
			{
				m_target = GetComponent<Animation>();
			}
		}

		private void OnDestroy()
		{
			NetworkManager.networkManager.gameController.onDie -= HandleOnDie;
		}
		
		private void HandleOnDie(DieEvent p_userDieEvent)
		{
			if (m_target == null)
			{
				return;
			}
			
			// The owner is found by walking up the parents, and the death event matches only when
			// its SenderId equals that owner's ID.
			NetworkCharacter character = TransformTools.FindInParents<NetworkCharacter>(transform);

			if (character != null && p_userDieEvent.SenderId == character.ownerID && p_userDieEvent.isHeadshot)
			{
				m_target.Play(m_clipName);
				
				if (m_detachFromParent && m_target.transform.parent != null)
				{
					// A DestroyTheseWithMe is reused from the parent or added when absent, and the
					// dependency is recorded before the parent link is cut.
					DestroyTheseWithMe destroyWithParent = m_target.transform.parent.GetComponent<DestroyTheseWithMe>();
					
					if (destroyWithParent == null)
					{
						destroyWithParent = m_target.transform.parent.gameObject.AddComponent<DestroyTheseWithMe>();
					}

                    destroyWithParent.AddDependency(m_target.gameObject);

                    m_target.transform.parent = null;
				}
			}
		}
	}
}
