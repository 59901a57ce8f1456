/*
 * Fills one compact hero entry in the hero list with its portrait, name, owned or not-owned
 * groups, level, XP bar, earned XP, skill points and buy prices. SetHero stores the hero class
 * that the buy, info and level-up listeners send to the view given by SetView, so both must be
 * called before those clicks. Until SetHero runs, the class is None.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using Branevia.Ballistic.Presentation.Tools;

public class SmallHeroComponent : MonoBehaviour {
	#region Serialized Objects
	[SerializeField]
	private GameObject m_goBackground;
	[SerializeField]
	private UISprite m_heroPortrait;
	[SerializeField]
	private UILabel m_heroNameLabel;
	[SerializeField]
	private UILabel m_heroLevelLabel;
	[SerializeField]
	private UISlider m_heroXPSlider;
	[SerializeField]
	private UILabel m_heroCurrentXPLabel;
	[SerializeField]
	private UILabel m_heroTotalXPLabel;
	[SerializeField]
	private UILabel m_heroExtraXPLabel;
	[SerializeField]
	private GameObject m_goXP;
	[SerializeField]
	private GameObject m_goExtraXP;
	[SerializeField]
	private UILabel m_lblSkillPoins;
	[SerializeField]
	private UILabel m_lblEarnedXP;
	[SerializeField]
	private UILabel m_lblEarnedXPWithBoostText;
	[SerializeField]
	private UILabel m_lblEarnedXPWithBoost;
	[SerializeField]
	private UILabel m_lblBPPrice;
	[SerializeField]
	private UILabel m_lblCreditPrice;
	[SerializeField]
	private GameObject m_goBPPrice;
	[SerializeField]
	private GameObject m_goCreditPrice;
	[SerializeField]
	private GameObject[] m_ownedGroups;
	[SerializeField]
	private GameObject[] m_notOwnedGroups;
	[SerializeField]
	private GameObject[] m_levelUpGroups;
	#endregion

	private HeroListView m_view;
	private HeroClass m_heroClass = HeroClass.None;

	public SmallHeroComponent() {
	}

	public void SetView(HeroListView p_view) {
		m_view = p_view;
	}

	public void SetHero(HeroClass p_hero, bool p_isOwned) {
		string heroname = p_hero.ToString().ToLower();

		m_heroPortrait.spriteName = heroname + "_tb_sml";
		m_heroNameLabel.text = NGUILocalization.Localize("item_" + heroname + "_name");

		foreach (GameObject obj in m_ownedGroups) {
			obj.SetActive(p_isOwned);
		}

		foreach (GameObject obj in m_notOwnedGroups) {
			obj.SetActive(!p_isOwned);
		}

		m_heroClass = p_hero;
	}

	public void SetXPInfo(int p_skillPoints, int p_earnedXP, int p_earnedXPWithBoost, bool p_hasXPBonus) {
		// If any of these four labels is unassigned, the whole XP update is skipped.
		if (m_lblSkillPoins == null || m_lblEarnedXP == null || m_lblEarnedXPWithBoost == null || m_lblEarnedXPWithBoostText == null) {
			return;
		}

		m_lblSkillPoins.text = p_skillPoints.ToString();
		m_lblEarnedXP.text = p_earnedXP.ToString();
		m_lblEarnedXPWithBoost.text = p_earnedXPWithBoost.ToString();

		// Bright yellow marks the boosted XP when a bonus applies; dark yellow is used otherwise.
		UnityEngine.Color textColor = p_hasXPBonus ? ColorMapper.Instance.GetBrightYellow() : ColorMapper.Instance.GetDarkYellow();

		m_lblEarnedXPWithBoostText.color = textColor; 
		m_lblEarnedXPWithBoost.color = textColor;
	}

	public void SetPurchaseInfo(int p_bpPrice, int p_creditsPrice) {
		if (m_goBPPrice == null || m_goCreditPrice == null || m_lblBPPrice == null || m_lblCreditPrice == null) {
			return;
		}

		// Each price group shows only for a positive price, but its label text is still set. N0
		// adds the current culture's group separators.
		m_goBPPrice.SetActive(p_bpPrice > 0);
		m_lblBPPrice.text = p_bpPrice.ToString("N0");

		m_goCreditPrice.SetActive(p_creditsPrice > 0);
		m_lblCreditPrice.text = p_creditsPrice.ToString("N0");
	}

	public void SetLevelInfo(int p_currentLevel, int p_currentXP, int p_totalXP, bool p_canLevelUp, bool p_isOwned) {
		m_heroLevelLabel.text = string.Format(NGUILocalization.Localize("hero_level_player_stats"), p_currentLevel);
		m_heroCurrentXPLabel.text = p_currentXP.ToString();
		m_heroTotalXPLabel.text = "/" + p_totalXP.ToString();
		// The extra XP label shows the same current XP value. It is visible only for owned heroes
		// that cannot level up, while the XP bar and level-up groups show only when they can.
		m_heroExtraXPLabel.text = p_currentXP.ToString();
		m_goXP.SetActive(p_canLevelUp);
		m_goExtraXP.SetActive(!p_canLevelUp && p_isOwned);

		foreach (GameObject obj in m_levelUpGroups) {
			obj.SetActive(p_canLevelUp);
		}

		// Slider fill is current XP over total XP, so 150 of 600 gives 0.25. A total of zero gives
		// 0 rather than dividing by it.
		m_heroXPSlider.sliderValue = p_totalXP > 0 ? (float)p_currentXP / p_totalXP : 0;
	}

	public void EnableBackground(bool p_value) {
		m_goBackground.SetActive(p_value);
	}

	#region Event Listeners
	public void OnBuyClick() {
		m_view.OnHeroBuy(m_heroClass);
	}

	public void OnInfoClick() {
		m_view.OnHeroInfo(m_heroClass);
	}

	public void OnLevelUpClick() {
		m_view.OnHeroLevelUp(m_heroClass);
	}
	#endregion
}
