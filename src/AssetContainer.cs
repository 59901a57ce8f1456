/*
 * Keeps an inspector-assigned list of Unity objects attached to a GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetContainer : MonoBehaviour
{
    public List<UnityEngine.Object> SharedAssets;
}
