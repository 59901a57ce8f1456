/*
 * Holds the hit data for one tag and makes one inactive copy of each bullet-mark prefab.
 * Initialize places the copies under a shared container object and keeps each copy's Decal in
 * bulletMarksInstances at the same index as its prefab. The container is created the first time it
 * is needed, and every instance reuses it.
 */
using UnityEngine;

[System.Serializable]
public class BulletHitEffect
{
    public string tag;
    public GameObject[] bulletMarks;
    public Decal[] bulletMarksInstances;
    public GameObject[] particles;
    public SoundEffect[] sounds;
    public float ricoProbability = 75f;
    private static Transform __bulletMarkContainer;

    private static Transform _bulletMarkContainer
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed container as null, so a new
            // one is created in that case.
            if(__bulletMarkContainer == null)
            {
                var go = new GameObject("BulletMarkContainer");
                __bulletMarkContainer = go.transform;
                __bulletMarkContainer.transform.position = Vector3.zero;
                __bulletMarkContainer.transform.rotation = Quaternion.identity;
            }
            return __bulletMarkContainer;
        }
    }

    public void Initialize()
    {
        // With no prefabs the method returns early, and bulletMarksInstances keeps whatever value
        // it already had, which may be null.
        if(bulletMarks == null || bulletMarks.Length <= 0)
        {
            return;
        }

        bulletMarksInstances = new Decal[bulletMarks.Length];

        for(int i = 0; i < bulletMarks.Length;i++)
        {
            GameObject markInstance = (GameObject)GameObject.Instantiate(bulletMarks[i]);
            markInstance.transform.parent = _bulletMarkContainer;
            markInstance.transform.localScale = Vector3.one;
            markInstance.transform.localPosition = Vector3.zero;
            markInstance.transform.localRotation = Quaternion.identity;
            // Each copy starts inactive. Its entry in the array is null if the prefab has no Decal
            // component.
            markInstance.SetActive(false);
            bulletMarksInstances[i] = markInstance.GetComponent<Decal>();
        }
    }
}
