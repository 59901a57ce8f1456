/*
 * Forwards trigger callbacks from a collider to the SpawnZone that set spawnZone. Stay events from
 * colliders that carry their own SpawnZoneAux are dropped, so zone pieces do not trigger each
 * other.
 */
using UnityEngine;

public class SpawnZoneAux : MonoBehaviour
{
    public SpawnZone spawnZone;
    private void OnTriggerStay(Collider p_collider)
    {
        SpawnZoneAux zoneAux = p_collider.GetComponent<SpawnZoneAux>();
        if (zoneAux != null)
        {
            return;
        }

        spawnZone.OnTriggerStay(p_collider);
    }

    private void OnTriggerExit(Collider p_collider)
    {
        spawnZone.OnTriggerExit(p_collider);
    }
}
