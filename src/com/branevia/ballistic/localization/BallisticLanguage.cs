namespace com.branevia.ballistic.localization
{
	/// <summary>
	/// A language the player can pick: Name is its locale key (e.g. "en_US", the language file's name) and
	/// DisplayName what the picker shows.
	/// </summary>
	public class BallisticLanguage
	{
		public string Name { get; set; }

		public string DisplayName { get; set; }
	}
}
