/*
 * Shows a hero's skills as a row of toggle icons, with a description panel and the credit and
 * platinum prices for unlocking the hero. Start subscribes to the unlock button and to each icon's
 * click event, then asks the controller to set the screen up; OnDestroy removes the subscriptions.
 * SetHeroSkills binds each icon to a skill node and picks the current icon. Icon clicks update the
 * description and remember that icon, and OnEnable re-activates its toggle. The unlock button
 * sends a buy request to the controller, and OnBuyHero plays the call-out.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero.skill;
using UnityEngine;

public class SkillsPreviewScreen : BallisticScreen
{
	[SerializeField]
	private GameObject						m_callViewOut;
	[SerializeField]
	private GameObject						m_goPlatinumOnly;
	[SerializeField]
	private GameObject						m_goPlatinumAndCredit;

	public UILabel							CreditLabel;
	public UILabel							PlatinumLabel;
	public UILabel							PlatinumLabel2;
	public UIButtonMultiTarget				UnlockHeroButton;
	public UISprite							DescriptionIconMaterial;
	public UILabel							DescriptionSkillName;
	public UILabel							DescriptionText;
	public UILabel							DescriptionCost;

	[SerializeField]
	public List<SkillButtonPreview>			SkillIconList;

	private int								m_currentIcon;

	 protected SkillsPreviewController m_controller { get { return base.m_controller as SkillsPreviewController; } }

	protected override void Start()
	{
		base.Start();

		// Subscribed here and removed in OnDestroy, so each handler is attached once per component
		// lifetime.
		UnlockHeroButton.OnClickEvent += UnlockHeroClick;
		for (int i = 0; i < SkillIconList.Count; i++)
		{
			SkillIconList[i].onSkillButtonPreviewClick += HandleSkillButtonClick;
		}

		if (m_controller == null)
		{
			UnityEngine.Debug.LogWarning("No controller set for SkillsPreviewScreen");
			return;
		}
		// Setup is requested only when a controller exists; the subscriptions above are made
		// either way.
		m_controller.StartSetup();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		UnlockHeroButton.OnClickEvent -= UnlockHeroClick;

		for (int i = 0; i < SkillIconList.Count; i++)
		{
			SkillIconList[i].onSkillButtonPreviewClick -= HandleSkillButtonClick;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// m_currentIcon starts at 0, so before SetHeroSkills this activates the first icon in the
		// list; the list must not be empty.
		SkillIconList[m_currentIcon].Button.ActiveToggle();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}
	private void HandleSkillButtonClick(SkillButtonPreview p_skillButton)
	{
		SetDescription(p_skillButton.SkillId);
		m_currentIcon = p_skillButton.ListIndex;
	}

	public void SetHeroSkills(List<HeroSkillNode> p_skillNodes)
	{
		int j, i;
		for (i = 0; i < SkillIconList.Count; i++)
		{
			// SkillIndex chooses which node an icon shows, so it must be below p_skillNodes.Count.
			// For example, icons with SkillIndex 2, 0 and 1 show nodes 2, 0 and 1, and the icon at
			// list position 1 becomes current.
			j = SkillIconList[i].SkillIndex;
			SkillIconList[i].SkillId = p_skillNodes[j].SkillId;
			SkillIconList[i].AssetName = p_skillNodes[j].SkillId.ToString();
			SkillIconList[i].ListIndex = i;
			SkillIconList[i].SetStatus(SkillButtonPreview.State.Available);
			// If no icon has SkillIndex 0, m_currentIcon keeps its earlier value.
			if (j == 0)
			{
				m_currentIcon = SkillIconList[i].ListIndex;
				SkillIconList[m_currentIcon].Button.ActiveToggle();
			}
		}
		SetDescription(SkillIconList[m_currentIcon].SkillId);
	}

	public void SetDescription(HeroSkill p_skill)
	{
		// The skill enum's name builds both localization keys and the sprite name below.
		DescriptionSkillName.text = NGUILocalization.Localize("skill_" + p_skill + "_name").ToUpper();
		DescriptionText.text = NGUILocalization.Localize("skill_" + p_skill + "_description");
		DescriptionIconMaterial.spriteName = p_skill.ToString();
		DescriptionIconMaterial.MakePixelPerfect();
		DescriptionIconMaterial.MarkAsChanged();
	}

	public void SetCredits(int p_credits)
	{
		CreditLabel.text = FormatCurrency(p_credits);

		// A negative credit value switches to the platinum-only layout; zero or more shows both
		// prices.
		m_goPlatinumOnly.SetActive(p_credits < 0);
		m_goPlatinumAndCredit.SetActive(p_credits >= 0);
	}

	public void SetPlatinum(int p_platinum)
	{
		PlatinumLabel.text = FormatCurrency(p_platinum);
		PlatinumLabel2.text = FormatCurrency(p_platinum);
	}

	private static string FormatCurrency(int p_value)
	{
		// "n0" adds the current culture's group separators and no decimals; 12345 becomes "12,345"
		// under en-US.
		return string.Format("{0:n0}", p_value);
	}

	private void UnlockHeroClick(UIButtonColorMultiTarget e)
	{
		if (m_controller == null)
		{
			UnityEngine.Debug.LogWarning("No controller set for SkillsPreviewScreen");
			return;
		}
		m_controller.RequestBuyHero();
	}

	public void OnBuyHero()
	{
		m_callViewOut.SendMessage("OnClick");
	}
}
