/// <summary>
/// Byte server action codes; Login, with value 0, is the only one.
/// </summary>
public enum ServerAction : byte
{
	Login
}
