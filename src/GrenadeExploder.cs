/*
 * Sends Explode to whatever it collides with; receivers are optional.
 */
using UnityEngine;

public class GrenadeExploder : MonoBehaviour
{
    void OnGuerillaCollision(GameObject p_other)
    {
        p_other.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
    }
}
