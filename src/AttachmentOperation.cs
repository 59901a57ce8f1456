/// <summary>
/// Value operations: sum, subtraction, division, multiplication, or substitution of the value.
/// </summary>
public enum AttachmentOperation
{
	SUM,
	SUBTRACTION,
	DIVISION,
	MULTIPLICATION,
	SUBSTITUTION
}
