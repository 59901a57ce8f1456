using UnityEngine;
using Xunit;

/// <summary>
/// The rules of NGUILocalization: language files loaded by WWW from the launch data's asset location (the English
/// file shipped in src/Data), missing keys, language switches reaching the labels, the all-languages progress.
/// </summary>
public class LocalizationTests
{
	private const string ENGLISH = "en_US";

	[Fact]
	public void TextsComeFromTheLoadedLanguageAndAMissingKeyGivesTheKey()
	{
		Host.Reset();
		PlatformLaunch.Launch();

		Assert.Equal("buy", NGUILocalization.Localize("buy"));

		NGUILocalization.instance.LoadLanguageFromWWW(ENGLISH);
		Assert.True(Host.StepUntil(() => NGUILocalization.instance.IsLanguageLoadedFromWWW(ENGLISH), 5));
		Assert.Equal("buy", NGUILocalization.Localize("buy"));
		NGUILocalization.instance.currentLanguage = ENGLISH;

		Assert.Equal(GameDataFolders.DataFolder.Replace('\\', '/') + "/assets/localization/", NGUILocalization.LocalizationFilesBasePath.Substring("file://".Length));
		Assert.Equal("Buy", NGUILocalization.Localize("buy"));
		Assert.Equal("Build 1.2", string.Format(NGUILocalization.Localize("build_name"), "1.2"));
		Assert.Equal("no_such_key", NGUILocalization.Localize("no_such_key"));
		Assert.Equal("no_such_key", NGUILocalization.Localize("no_such_key", false));
		Assert.Equal(string.Empty, NGUILocalization.Localize("no_such_key", true));
		Assert.Equal("Buy", NGUILocalization.Localize("buy", true));
		Assert.Equal("en-US", NGUILocalization.instance.GetCurrentCultureInfo().Name);
	}

	[Fact]
	public void SwitchingToALoadedLanguageRelocalizesTheLabelsAndAnUnloadableOneKeepsTheTexts()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		UILabel label = Host.Place<UILabel>("UI Root/buy_label");
		label.gameObject.AddComponent<UILocalize>().key = "buy";
		Host.Step();
		Assert.Equal("buy", label.text);

		NGUILocalization.instance.currentLanguage = ENGLISH;
		Assert.Equal("buy", label.text);
		Assert.True(Host.StepUntil(() => label.text == "Buy", 5));

		NGUILocalization.instance.currentLanguage = "xx_XX";
		Host.Step(3);
		Assert.False(NGUILocalization.instance.IsLanguageLoadedFromWWW("xx_XX"));
		Assert.Equal("xx_XX", NGUILocalization.instance.currentLanguage);
		Assert.Equal("Buy", NGUILocalization.Localize("buy"));
		Assert.Equal("Buy", label.text);

		label.text = "changed";
		NGUILocalization.instance.currentLanguage = ENGLISH;
		Assert.Equal("Buy", label.text);
	}

	[Fact]
	public void AllLanguagesProgressCountsTheOfferedLanguagesOnceTheirLoadEnded()
	{
		Host.Reset();
		PlatformLaunch.Launch();

		Assert.Equal(0f, NGUILocalization.instance.GetAllLanguagesWWWLoadingProgress());
		NGUILocalization.instance.LoadAllLanguagesFromWWW();
		Assert.True(NGUILocalization.instance.GetAllLanguagesWWWLoadingProgress() < 1f);

		Assert.True(Host.StepUntil(() => NGUILocalization.instance.GetAllLanguagesWWWLoadingProgress() >= 1f, 5));
		Assert.True(NGUILocalization.instance.IsLanguageLoadedFromWWW(ENGLISH));
	}
}
