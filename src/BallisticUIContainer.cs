/*
 * Empty base component. Start and Update do nothing; the subclasses share this type.
 */
using UnityEngine;

public class BallisticUIContainer : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
