/*
 * Asset holding an attachment point name, priority, animation data and weapon modifiers.
 */
using UnityEngine;

public class AttachmentData : ScriptableObject
{
	public string attachmentPointName;
	public int priority = 0;
	public AnimationData animationData;
	public WeaponModifier[] modifers;
}
