using UnityEngine;

public class KamikazeExploder : MonoBehaviour {
	
	/// <summary>
	/// Fires the kamikaze-kill skill event on the local character when a collider on the Enemy
	/// layer enters this trigger.
	/// </summary>
	void OnTriggerEnter (Collider col) {
		if(col.gameObject.layer == LayerMask.NameToLayer("Enemy")) {
			LocalCharacter.Instance.Skills.FireEvent(SkillEnums.PlayerEvent.OnKamikazeKill);
		}
	}
}
