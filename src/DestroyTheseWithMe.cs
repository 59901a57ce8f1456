/*
 * Destroys every registered GameObject when this object is destroyed; entries that are already
 * gone are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyTheseWithMe : MonoBehaviour
{
   private List<GameObject> Dependencies;

    /// <summary>
    /// The list is created on first use, so OnDestroy must handle it being null when nothing was
    /// added.
    /// </summary>
    public void AddDependency(GameObject p_obj)
   {
        if(Dependencies == null)
        {
            Dependencies = new List<GameObject>();
        }

        Dependencies.Add(p_obj);
   }

    private void OnDestroy()
    {
        if (Dependencies == null)
        {
            return;
        }

        foreach(GameObject tmpObj in Dependencies)
        {
            if (tmpObj)
            {
                Destroy(tmpObj);
            }

        }
    }
}
