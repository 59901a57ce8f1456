using Xunit;

/// <summary>
/// The chat's profanity filter with the word list the game ships (src/Data/Resources/profanity.txt).
/// </summary>
public class ProfanityFilterTests
{
	[Fact]
	public void ListedWordsAreMaskedWholeAndWhateverTheirCase()
	{
		UnityEngine.Host.Reset();
		ProfanityFilter filter = new ProfanityFilter();

		Assert.Equal("**** happens, you ******* campers", filter.Filter("Shit happens, you BASTARD campers"));
		Assert.Equal("classy assist in Scunthorpe", filter.Filter("classy assist in Scunthorpe"));
	}
}
