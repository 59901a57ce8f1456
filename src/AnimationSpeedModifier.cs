using UnityEngine;

public class AnimationSpeedModifier : MonoBehaviour {

    public float speed;
    public string animationName;
	// Use this for initialization
	void Start () {
        // Applied once at start; later changes to speed are not picked up.
        animation[animationName].speed = speed;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
