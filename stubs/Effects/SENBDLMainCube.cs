// Stand-in for SE Natural Bloom & Dirty Lens (Sonic Ether): SENBDLMainCube, a scene decoration component that renders nothing.
using UnityEngine;

/// <summary>
/// The bloom effect's main cube; renders nothing.
/// </summary>
public class SENBDLMainCube : MonoBehaviour
{
}
