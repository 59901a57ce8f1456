/// <summary>
/// Settings preset level: low, medium or high.
/// </summary>
public enum OptionPresetLevel
{
	Low,
	Medium,
	High
}
