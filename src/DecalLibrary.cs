/*
 * Holds designer-set lists of decal prefabs and sounds plus one particle per tag, reached through
 * a static instance that the latest Awake assigns.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecalLibrary : MonoBehaviour
{
    public static DecalLibrary instance;

    [System.Serializable]
    public class DecalResources
    {
        public string decalTag;
        public List<GameObject> decalObject;
        public List<AudioClip> decalSounds;
        public GameObject decalParticle;   
    }

    public List<DecalResources> decalResources;

    private void Awake()
    {
        instance = this;
    }

}
