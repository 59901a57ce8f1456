/*
 * Plain holder of inspector references for one team's spawn area, with no behaviour.
 */
using UnityEngine;

public class SpawnBlocker : MonoBehaviour {

	public Transform HUDPivot;
	public Team Team;
	public GameObject SafeArea;
    public GameObject Blocker;

}
