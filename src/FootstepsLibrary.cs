/*
 * Holds footstep sound lists keyed by floor tag; PlayerController.Footsteps reads them through the
 * static instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class FootstepsLibrary : MonoBehaviour
{
    public static FootstepsLibrary instance;

    [System.Serializable]
    public class FootstepResources
    {
        public string floorTag;
        public List<AudioClip> soundList;
    }

    public List<FootstepResources> footstepResources;

    private void Awake()
    {
        instance = this;
    }
}
