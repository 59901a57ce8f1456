/*
 * Immutable pair of a numeric id and a string key, with a ToString that prints both in brackets.
 */
namespace com.branevia.ballistic.model.settings.marketing
{
	public class MarketingTag
	{
		public int Id { get; private set; }
		public string Key { get; private set; }

		public MarketingTag(int p_id, string p_key)
		{
			Id = p_id;
			Key = p_key;
		}

		public override string ToString ()
		{
			return string.Format ("[MarketingTag: Id={0}, Key={1}]", Id, Key);
		}
	}
}
