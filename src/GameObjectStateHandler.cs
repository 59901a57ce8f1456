/*
 * Activates or deactivates the object at a given index in parents, doing nothing for a missing
 * array, an out-of-range index or an empty slot.
 */
using UnityEngine;

public class GameObjectStateHandler : MonoBehaviour {
	
	public GameObject[] parents;
	
	public void EnableHierarchy(int index) {
		ChangeHierarchyState(index, true);
	}
	
	public void DisableHierarchy(int index) {
		ChangeHierarchyState(index, false);
	}	

	void ChangeHierarchyState(int p_index, bool p_newState) {
		if(parents == null || p_index >= parents.Length || p_index < 0) {
			return;
		}
		if(parents[p_index] == null) {
			return;
		}
		parents[p_index].SetActive(p_newState);
	}
}
