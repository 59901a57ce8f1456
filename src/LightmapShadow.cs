/*
 * Component that only holds a shadow texture reference.
 */
using UnityEngine;

public class LightmapShadow : MonoBehaviour {
	public Texture2D texureShadow;
 }
