/*
 * Records snapshots of every loaded Unity object, grouped by runtime type name, with the names of
 * the objects in each group. The monitor keeps itself enabled only in the editor or in a debug
 * build.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MemoryMonitor : MonoBehaviour
{
    [Serializable]
    public class MemoryGroup
    {
        public bool Show;
        public bool Diff;
        public Vector2 scrollPos;
        public List<String> Elements;
    }

    List<Vector2> v2;
    Vector2 vFull;


    List<Dictionary<String,MemoryGroup>> m_MemorySnapShot;
    bool m_DisplaySnaps = false;

    private void Start()
    {
        if (Application.isEditor || UnityEngine.Debug.isDebugBuild)
        {
            enabled = true;
        }
        else
        {
            enabled = false;
        }
        m_MemorySnapShot = new List<Dictionary<string, MemoryGroup>>();
    }

    private void CaptureSnapShot()
    {
        // Each snapshot becomes one dictionary appended to m_MemorySnapShot, keyed by the type's
        // full name.
        UnityEngine.Object[] tmpElems = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));

        Dictionary<String, MemoryGroup> tmpDict = new Dictionary<string, MemoryGroup>();

        foreach(UnityEngine.Object element in tmpElems)
        {
            String tmpElementType = element.GetType().ToString();

            if(tmpDict.ContainsKey(tmpElementType))
            {
                tmpDict[tmpElementType].Elements.Add(element.name);
            }
            else
            {
                // A new group starts with Show and Diff false.
                tmpDict.Add(tmpElementType, new MemoryGroup());

                tmpDict[tmpElementType].Elements = new List<String>();
                tmpDict[tmpElementType].Elements.Add(element.name);

                if (v2 == null)
                {
                    v2 = new List<Vector2>();
                }

                // v2 gains one entry per new type group in each snapshot, so it keeps growing
                // across snapshots.
                v2.Add(new Vector2());
            }
        }

        m_MemorySnapShot.Add(tmpDict);
    }

}
