/// <summary>
/// Config item kinds: abstract, plain config, event and season event.
/// </summary>
public enum ConfigItemType
{
	AbstractItem,
	ConfigItem,
	EventItem,
	SeasonEventItem
}
