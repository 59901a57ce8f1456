/*
 * A component whose Start is empty, so it adds no behaviour.
 */
using Ballistic.Signalling;
using UnityEngine;

public class SocialController : MonoBehaviour
{
    void Start()
    {
    }
}
