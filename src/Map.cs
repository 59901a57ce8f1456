/*
 * A singleton that also runs in edit mode; only in play mode does Start create the game logic and
 * remove this object's collider.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Map : SingletonBehaviour<Map>
{
    private Map()
    {
    }

    private void Start()
    {
        if (Application.isPlaying)
        {
             GameSystem.Instance.CreateGameLogic();

            if (collider)
            {
                Destroy(collider);
            }
        }
    }

    public MapBounds bounds;

    public Transform DirectionalLight;

    public float spawnMinDistance = 10f;
}
