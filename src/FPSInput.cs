/*
 * Two serializable data holders: settings for bending a chain of transforms from firstTransform to
 * lastTransform, with internal per-chain working state, and a joint paired with an effect weight.
 */
using System;
using UnityEngine;

[Serializable]
public class BendingSegment
{
	public Transform firstTransform;
	public Transform lastTransform;
	public float bendingMultiplier = 1.0f;
	public float maxBendingAngle = 180.0f;
	public float thresholdAngleDifference;
	public float maxAngleDifference;
	public float responsiveness = 1000.0f;
	
	internal float angleH;
	internal float angleV;
	internal Vector3 dirUp;
    internal Vector3 referenceLookDir;
    internal Vector3 referenceUpDir;
	internal int chainLength;
	internal Quaternion[] origRotations;
}

[Serializable]
public class NonAffectedJoints
{
	public Transform joint;
    public float effect;
}
