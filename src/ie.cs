/// <summary>
/// Internal class with no fields, methods or constructors declared.
/// </summary>
internal class ie
{
}
