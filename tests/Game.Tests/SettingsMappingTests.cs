/*
 * Builds settings packets by hand and checks that EsObjectToSettingMapper.buildSetting turns each
 * one into the right settings object, with the class chosen by the type byte under key "a". The
 * general test makes two calls with opposite flag patterns, so a swapped field would fail one of
 * them.
 */
using com.branevia.ballistic.model.settings;
using com.branevia.platform.business.mapping;
using Electrotank.Electroserver5.Api;
using Xunit;

public class SettingsMappingTests
{
	/// <summary>
	/// Key "g" is written only when a ping limit is given, so passing null tests what the mapper
	/// does when the key is absent.
	/// </summary>
	private static EsObject GeneralSettingsPacket(bool p_profanity, bool p_speedHack, bool p_chat, bool p_paywall, int? p_pingLimit)
	{
		EsObject l_afk = new EsObject();
		l_afk.setBoolean("a", true);
		l_afk.setInteger("b", 120);

		EsObject l_packet = new EsObject();
		l_packet.setByte("a", (byte)SettingType.General);
		l_packet.setBoolean("b", p_profanity);
		l_packet.setBoolean("c", p_speedHack);
		l_packet.setBoolean("d", p_chat);
		l_packet.setBoolean("e", p_paywall);
		l_packet.setEsObject("f", l_afk);
		if (p_pingLimit.HasValue)
		{
			l_packet.setInteger("g", p_pingLimit.Value);
		}
		return l_packet;
	}

	[Fact]
	public void GeneralSettingsKeepEachFlagInItsOwnField()
	{
		GeneralSettings l_settings = (GeneralSettings)EsObjectToSettingMapper.buildSetting(GeneralSettingsPacket(true, false, false, true, 250));

		Assert.True(l_settings.ProfanityFilterEnabled);
		Assert.False(l_settings.SpeedHackDetection);
		Assert.False(l_settings.ChatEnabled);
		Assert.True(l_settings.PaywallEnabled);
		Assert.True(l_settings.AFK.IsEnabled);
		Assert.Equal(120, l_settings.AFK.TimeLimit);
		Assert.Equal(250, l_settings.PingLimit);

		// With "g" left out, the test expects the mapper to fall back to a ping limit of 300.
		l_settings = (GeneralSettings)EsObjectToSettingMapper.buildSetting(GeneralSettingsPacket(false, true, true, false, null));

		Assert.False(l_settings.ProfanityFilterEnabled);
		Assert.True(l_settings.SpeedHackDetection);
		Assert.True(l_settings.ChatEnabled);
		Assert.False(l_settings.PaywallEnabled);
		Assert.Equal(300, l_settings.PingLimit);
	}

	[Fact]
	public void EachSettingTypeByteBuildsItsOwnSettings()
	{
		EsObject l_packet = new EsObject();
		l_packet.setByte("a", (byte)SettingType.Matchmaking);
		l_packet.setBoolean("b", true);
		l_packet.setInteger("c", 500);

		BaseSettings l_settings = EsObjectToSettingMapper.buildSetting(l_packet);

		Assert.IsType<MatchmakingSettings>(l_settings);

		l_packet = new EsObject();
		l_packet.setByte("a", (byte)SettingType.DebugInfo);
		// A DebugInfo type byte with no other keys is expected to build no settings, so the mapper
		// returns null.
		Assert.Null(EsObjectToSettingMapper.buildSetting(l_packet));
	}
}
