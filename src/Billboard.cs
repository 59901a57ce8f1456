/*
 * Once activated, turns this object every frame to face the same way as the local character's
 * camera, after a camera has been found.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{

    public bool Activated = false;

    public Camera Cam;


    /// Initialization
    private void Awake()
    {
        AttemptCamera();
    }

    /// Per-frame code
    private void Update()
    {
        if (Activated)
        {
            if (Cam != null)
            {
                transform.rotation = Quaternion.LookRotation(Cam.transform.forward);
            }
            else
            {
                AttemptCamera();
            }
        }
    }

    /// <summary>
    /// Takes the first camera found among the local character's children; a camera already assigned
    /// is kept, and while none is found Update keeps retrying.
    /// </summary>
    private void AttemptCamera()
    {
        if (Cam == null && LocalCharacter.Instance != null && LocalCharacter.Instance.gameObject.GetComponentInChildren<Camera>() != null)
        {
            Cam = LocalCharacter.Instance.gameObject.GetComponentInChildren<Camera>();
        }
    }
}
