/*
 * Serializable inspector settings for spawning one effect prefab: where, under which parent, after
 * what delay, with what probability, and whether it follows the parent's orientation.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleEffect
{
	public GameObject effectPrefab;
	public Transform instantiationPoint;
	public Transform parent;
	public float delay;
	public float probability;
	public bool followParentOrientation = true;
}
