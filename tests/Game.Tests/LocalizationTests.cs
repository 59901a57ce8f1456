/*
 * Checks the localization on a freshly reset host and launched platform in each test. Texts come
 * from the English file only once it is loaded by WWW and made the current language. A missing key
 * returns itself, or an empty string when asked. A label's UILocalize follows language switches on
 * later steps. One test scans the game's sources for literal keys and requires an English text for
 * each one.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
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

		// With no language loaded yet, the key itself comes back.
		Assert.Equal("buy", NGUILocalization.Localize("buy"));

		NGUILocalization.instance.LoadLanguageFromWWW(ENGLISH);
		Assert.True(Host.StepUntil(() => NGUILocalization.instance.IsLanguageLoadedFromWWW(ENGLISH), 5));
		// Loading alone changes no text: the texts switch only when currentLanguage is set on the
		// next line.
		Assert.Equal("buy", NGUILocalization.Localize("buy"));
		NGUILocalization.instance.currentLanguage = ENGLISH;

		Assert.Equal(GameDataFolders.DataFolder.Replace('\\', '/') + "/assets/localization/", NGUILocalization.LocalizationFilesBasePath.Substring("file://".Length));
		Assert.Equal("Buy", NGUILocalization.Localize("buy"));
		Assert.Equal("Build 1.2", string.Format(NGUILocalization.Localize("build_name"), "1.2"));
		Assert.Equal("no_such_key", NGUILocalization.Localize("no_such_key"));
		Assert.Equal("no_such_key", NGUILocalization.Localize("no_such_key", false));
		// Passing true asks for an empty string on a miss, so a missing key can be told apart from
		// a text equal to its key.
		Assert.Equal(string.Empty, NGUILocalization.Localize("no_such_key", true));
		Assert.Equal("Buy", NGUILocalization.Localize("buy", true));
		Assert.Equal("en-US", NGUILocalization.instance.GetCurrentCultureInfo().Name);
	}

	[Fact]
	public void EveryKeyTheCodeLocalizesByItsLiteralHasAnEnglishText()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		NGUILocalization.instance.LoadLanguageFromWWW(ENGLISH);
		Assert.True(Host.StepUntil(() => NGUILocalization.instance.IsLanguageLoadedFromWWW(ENGLISH), 5));
		NGUILocalization.instance.currentLanguage = ENGLISH;

		// The whole keys given as literals to the localization or to a label's UILocalize, in every source file of the game.
		Regex l_literal = new Regex("(?:Localize\\(|\\.key = )\\s*\"([^\"]+)\"\\s*[),;]");
		SortedSet<string> l_missing = new SortedSet<string>();
		foreach (string l_file in Directory.GetFiles(Path.GetDirectoryName(GameDataFolders.DataFolder), "*.cs", SearchOption.AllDirectories))
		{
			foreach (Match l_match in l_literal.Matches(File.ReadAllText(l_file)))
			{
				if (NGUILocalization.Localize(l_match.Groups[1].Value, true).Length == 0)
				{
					l_missing.Add(l_match.Groups[1].Value);
				}
			}
		}
		Assert.Empty(l_missing);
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
		// The switch is not applied at once: the English file loads over later steps.
		Assert.Equal("buy", label.text);
		Assert.True(Host.StepUntil(() => label.text == "Buy", 5));

		// A language that cannot load stays current, but the English texts remain in use.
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
		// Right after the call the loads are still pending, so the progress stays under 1.
		Assert.True(NGUILocalization.instance.GetAllLanguagesWWWLoadingProgress() < 1f);

		Assert.True(Host.StepUntil(() => NGUILocalization.instance.GetAllLanguagesWWWLoadingProgress() >= 1f, 5));
		Assert.True(NGUILocalization.instance.IsLanguageLoadedFromWWW(ENGLISH));
	}
}
