/*
 * Turns every collider under this object into a trigger that tells LocalCharacter when the player
 * is inside the spawn zone. Start disables the zone when spawnId is empty. Otherwise it walks the
 * hierarchy, moving each collider to the CapturePoint layer and attaching a SpawnZoneAux that
 * forwards trigger calls here. OnTriggerStay reports entry once through m_insideSpawn, and
 * OnTriggerExit clears the flag and reports null.
 */
using System.Text;
using UnityEngine;

public class SpawnZone : MonoBehaviour
{
    public string spawnId;
    public string spawnName;
    public Team spawnTeam;
    private bool m_insideSpawn;

    public SpawnZone()
    {
    }

    protected virtual void Start()
    {
        if (string.IsNullOrEmpty(spawnId))
        {
            this.enabled = false;
            return;
        }

        SetupSpawnZoneRecursively(transform, LayerMask.NameToLayer("CapturePoint"));
    }

    private void SetupSpawnZoneRecursively(Transform p_transform, int p_layer)
    {
        // The root transform itself is checked first, then each child in turn, at any depth.
        if (p_transform.collider != null)
        {
            p_transform.gameObject.layer = p_layer;
            p_transform.collider.isTrigger = true;
            SpawnZoneAux script = p_transform.gameObject.AddComponent<SpawnZoneAux>();
            script.spawnZone = this;
        }

        for (int i = 0; i < p_transform.childCount; i++)
        {
            SetupSpawnZoneRecursively(p_transform.GetChild(i), p_layer);
        }
    }

    public void OnTriggerStay(Collider p_collider)
    {
        if (!this.enabled)
        {
            return;
        }

        // Stay fires every physics step, so the flag limits the report to the first step after
        // entry.
        if (m_insideSpawn)
        {
            return;
        }

        m_insideSpawn = true;
        LocalCharacter.Instance.InsideSpawnPoint(m_insideSpawn, this);
    }

    public void OnTriggerExit(Collider p_collider)
    {
        // Unlike OnTriggerStay, this does not check enabled.
        m_insideSpawn = false;
        LocalCharacter.Instance.InsideSpawnPoint(m_insideSpawn, null);
    }

    public string GetDescription()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("SPAWN [").Append(spawnId).Append("]: ");
        builder.Append(spawnTeam.ToString().ToUpper()).Append(")");
        return builder.ToString();
    }


}
