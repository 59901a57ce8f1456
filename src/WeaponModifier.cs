/*
 * Serializable weapon change: target data type and property name, an operation that defaults to
 * SUM, and float, vector, int or curve values.
 */
using UnityEngine;

[System.Serializable]
public class WeaponModifier {
	public DataModifierType dataType;
	public string propertyModifierName;
	public AttachmentOperation operation = AttachmentOperation.SUM;
	public ModifierValueType modifierValueType;
	
	public float floatModifier;
	public Vector3 vectorModifier;
	public int intModifier;
	public AnimationCurve curve;
	
}
