/*
 * Draws a translucent cyan character marker in the Scene view: a base sphere of Radius, a line up
 * to TotalHeight, a forward line, and an eye marker at EyeHeight.
 */
using UnityEngine;

public class DrawForwardGizmo : MonoBehaviour
{
    public float TotalHeight = 1.8f;

    public float EyeHeight = 1.62f;

    public float Radius = 0.4f;

    private void OnDrawGizmos()
    {
        Color tmpColor = Color.cyan;
        tmpColor.a = 0.4f;

        Gizmos.color = tmpColor;

        Gizmos.DrawSphere(transform.position + Radius * Vector3.up, Radius);
        Gizmos.DrawLine(transform.position, transform.position + TotalHeight * Vector3.up);

        Gizmos.DrawLine(transform.position, transform.position + 0.6f*transform.forward);

        Gizmos.DrawSphere(transform.position + (TotalHeight - 0.05f) * Vector3.up, 0.05f);

        Vector3 tmpEyePos = transform.position + EyeHeight * Vector3.up;
        // The eye tip sits 0.7 times Radius ahead, e.g. 0.28 units for the default radius of 0.4.
        Vector3 tmpEyeTip = tmpEyePos + 0.7f * Radius * transform.forward;

        Gizmos.DrawSphere(tmpEyeTip, 0.07f);
        Gizmos.DrawLine(tmpEyePos, tmpEyeTip);



    }
}
