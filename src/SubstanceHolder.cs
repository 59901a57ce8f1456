/*
 * Holds a serialized list of procedural materials and has no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubstanceHolder : MonoBehaviour
{
    public List<ProceduralMaterial> Substances;
}
