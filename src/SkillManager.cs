using UnityEngine;

/// <summary>
/// Both Start and Update are empty, so attaching this component adds no behaviour.
/// </summary>
public class SkillManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
