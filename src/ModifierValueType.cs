/// <summary>
/// FLOAT is 0, so a default value reads as FLOAT.
/// </summary>
public enum ModifierValueType
{
	FLOAT,
	VECTOR3,
	INT,
	CURVE
}
