/*
 * Moves the object along a velocity that starts with random sideways drift and upward speed
 * Distance, which Start overwrites, and loses Gravity units of upward speed per second, giving an
 * arc.
 */
using UnityEngine;

public class TranslateAccelerating : MonoBehaviour {

    public Vector3 Direction;
    public float Distance;
    public float Gravity;

	// Use this for initialization
	void Start () {
        Direction = new Vector3(Random.Range(-1f,1f), Distance, Random.Range(-1f,1f));
	}

    void Update()
    {
        transform.Translate(Direction * Time.deltaTime);
        Direction += Vector3.up * -Gravity * Time.deltaTime;
        
    }
}
