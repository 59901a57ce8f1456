/*
 * Counts DestructionTime down every frame and destroys the object once it reaches zero or less.
 */
using UnityEngine;

public class TimedDestruction : MonoBehaviour {
 
    public float DestructionTime;

    void Update()
    {
        if (DestructionTime <= 0)
        {
            Destroy(gameObject);
        }

        DestructionTime -= Time.deltaTime;
    }
}
