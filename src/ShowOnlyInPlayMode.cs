/*
 * Switches this object's renderer on as soon as play starts.
 */
using UnityEngine;

public class ShowOnlyInPlayMode : MonoBehaviour
{
    private void  Start()
    {
        renderer.enabled = true;
    }

}
