/*
 * Drives the end-of-match rewards screen. The controller pushes hero, XP, level, skill point and
 * credit values into labels and toggles, and button handlers send the player's choices back to the
 * controller. Soldier buttons are indexed by hero class once in Awake, and the per-hero setters
 * look buttons up in that table. Each boost has an active and an inactive variant, and setting the
 * boosted amount decides which variant shows and whether its button is disabled.
 */
using com.branevia.ballistic.model.item.game.hero;

using System;
using System.Collections.Generic;
using UnityEngine;

public class EndGameRewardsView : BallisticScreen
{
    public UILabel ClassNameLabel;
    public UILabel CurrentXPLabel;
    public UILabel NextLevelLabel;
    public UILabel CurrentLevelLabel;
    public UILabel SkillPointsLabel;

    public GameObject LevelUpObject;
    public GameObject SkillPointsObject;

    public UISlider NextLevelSlider;

    public UILabel CreditsPerformanceLabel;
    public UILabel CreditsChallengesLabel;

    public UISprite CreditsChallengeIcon;
    public UILabel CreditsChallengeTextLabel;

    public string DefaultBoostValue;
    public List<SoldierButton> SoldierButtons;
    private Dictionary<HeroClass, SoldierButton> m_soldierBtnDict;
    [SerializeField]
    private GameObject m_newSkillPointContainer;
    [SerializeField]
    private GameObject m_newWeaponContainer;

    [SerializeField]
    private GameObject m_callViewIn;

    public GameObject XPBoostActiveParent;
    public GameObject XPBoostInactiveParent;
    public UILabel XPWithoutBoostLabel1;
    public UILabel XPWithoutBoostLabel2;
    public UILabel XPWithBoostLabel1;
    public UILabel XPWithBoostLabel2;
    public UIButtonMultiTarget XPBoostButton;

    public GameObject CreditsBoostActiveParent;
    public GameObject CreditsBoostInactiveParent;
    public UILabel CreditsWithoutBoostLabel1;
    public UILabel CreditsWithoutBoostLabel2;
    public UILabel CreditsWithBoostLabel1;
    public UILabel CreditsWithBoostLabel2;
    public UIButtonMultiTarget CreditsBoostButton;

    [SerializeField]
    private UIButtonMultiTarget m_levelUpButton;

    protected EndGameRewardsController m_controller
    {
        get { return base.m_controller as EndGameRewardsController; }
    }

    protected override void Awake()
    {
        base.Awake();
        m_soldierBtnDict = new Dictionary<HeroClass, SoldierButton>();
        // When no buttons are assigned, every SoldierButton under this object is collected,
        // including inactive ones.
        if ((null == SoldierButtons)
            || (SoldierButtons.Count == 0))
        {
            SoldierButtons.AddRange(gameObject.GetComponentsInChildren<SoldierButton>(true));
        }

        for (int i = 0; i < SoldierButtons.Count; i++)
        {
            SoldierButtons[i].onSoldierButtonClick += HandleSoldierButtonClick;
            // Each button's HeroIdentifier must be unique, because Dictionary.Add throws on a
            // duplicate key.
            m_soldierBtnDict.Add(SoldierButtons[i].HeroIdentifier, SoldierButtons[i]);
        }
    }

    public void SetHeroXPGained(HeroClass p_hero, int p_xp, bool p_leveledUp)
    {
        // Classes without a button are ignored here. SetSelectedHeroButton and
        // SetSoldierButtonStatus index the table directly and throw for such classes.
        if (!m_soldierBtnDict.ContainsKey(p_hero))
        {
            return;
        }
        m_soldierBtnDict[p_hero].SetXPGained(p_xp, p_leveledUp);
    }

    public void SetSelectedHeroButton(HeroClass p_class)
    {
        m_soldierBtnDict[p_class].Unlocked.ActiveToggle();
    }

    public void SetSoldierButtonStatus(HeroClass p_class, bool p_isAvailable)
    {
        m_soldierBtnDict[p_class].SetStatus(p_isAvailable, p_availableToPlay: true);
    }

    private void HandleSoldierButtonClick(SoldierButton p_button)
    {
        // Clicking an available hero selects it, and clicking one that is not available starts a
        // purchase instead.
        if (p_button.IsAvailable)
        {
            m_controller.SetCurrentHero(p_button.HeroIdentifier);
        }
        else
        {
            m_controller.BuyHero(p_button.HeroIdentifier);
        }
    }


    public void SetClassName(string p_val)
    {
        // The key is lowercased before lookup, so callers may pass it in any case.
        ClassNameLabel.text = NGUILocalization.Localize(p_val.ToLower());
    }

    public void SetCurrentXP(int p_val)
    {
        CurrentXPLabel.text = p_val.ToString();
    }

    public void SetNextLevel(int p_val)
    {
        NextLevelLabel.text = p_val.ToString();
    }

    public void SetCurrentLevel(int p_val)
    {
        CurrentLevelLabel.text = p_val.ToString();
    }

    public void SetLevelUp(bool p_show, bool p_newSkillPointAvailable = false, bool p_newWeaponsAvailable = false)
    {
        LevelUpObject.SetActive(p_show);

        if (null != m_newSkillPointContainer)
        {
            m_newSkillPointContainer.SetActive(p_newSkillPointAvailable);
        }

        if (null != m_newWeaponContainer)
        {
            m_newWeaponContainer.SetActive(p_newWeaponsAvailable);
        }
    }

    public void SetXpEarnedWithoutBoost(int p_val)
    {
        XPWithoutBoostLabel1.text = p_val.ToString();
        XPWithoutBoostLabel2.text = p_val.ToString();
    }

    public void SetXpEarnedWithBoost(int p_val, bool p_isActive)
    {
        XPWithBoostLabel1.text = p_val.ToString();
        XPWithBoostLabel2.text = p_val.ToString();
        // When the boost is active, the active variant shows, the inactive one hides, and true is
        // passed to DisableButton.
        XPBoostActiveParent.SetActive(p_isActive);
        XPBoostInactiveParent.SetActive(!p_isActive);
        XPBoostButton.DisableButton(p_isActive);
    }

    public void SetSkillPoints(int p_val)
    {
        // Zero hides the whole skill point block. Any other value is shown with a plus sign, so 3
        // becomes "+3".
        if (p_val == 0)
        {
            SkillPointsObject.SetActive(false);
            return;
        }
        SkillPointsLabel.text = "+" + p_val.ToString();
        SkillPointsObject.SetActive(true);
    }

    public void SetCreditsPerformance(int p_val)
    {
        // N0 adds culture-specific group separators and no decimals, so 12500 becomes 12,500 where
        // the separator is a comma. The boost labels use plain ToString instead.
        CreditsPerformanceLabel.text = p_val.ToString("N0");
    }

    public void SetCreditsChallenges(int p_val)
    {
        // Zero or negative challenge credits show DefaultBoostValue instead of a number.
        if (p_val > 0)
        {
            CreditsChallengesLabel.text = p_val.ToString("N0");
        }
        else
        {
            CreditsChallengesLabel.text = DefaultBoostValue;
        }
    }

    public void SetCreditsWithoutBoost(int p_val)
    {
        CreditsWithoutBoostLabel1.text = p_val.ToString();
        CreditsWithoutBoostLabel2.text = p_val.ToString();
    }

    public void SetCreditsWithBoost(int p_val, bool p_isActive)
    {
        CreditsWithBoostLabel1.text = p_val.ToString();
        CreditsWithBoostLabel2.text = p_val.ToString();
        CreditsBoostActiveParent.SetActive(p_isActive);
        CreditsBoostInactiveParent.SetActive(!p_isActive);

        CreditsBoostButton.DisableButton(p_isActive);
    }

    public void SetBarRatio(float p_val)
    {
        NextLevelSlider.sliderValue = p_val;
    }

    public void CustomizeButtonClick()
    {
        m_controller.CustomizeHero();
    }

    public void CustomizeArsenalButtonClick()
    {
        m_controller.CustomizeArsenal();
    }

    private void BuyLevel()
    {
        m_controller.BuyLevel();
    }

    public void CustomizeSkillsButtonClick()
    {
        m_controller.CustomizeSkill();
    }

    public override void Show()
    {
        // Shows the view by sending OnClick to the call-in object instead of using the base Show.
        m_callViewIn.SendMessage("OnClick");
    }

    public void EnableXPButton(bool p_value)
    {
        // DisableButton takes the opposite sense, so the flag is inverted here.
        XPBoostButton.DisableButton(!p_value);
    }

    public void EnableCreditButton(bool p_value)
    {
        CreditsBoostButton.DisableButton(!p_value);
    }

    public void EnableLevelUpButton(bool p_value)
    {
        // The level-up button is toggled by activating its GameObject, unlike the boost buttons,
        // which use DisableButton.
        m_levelUpButton.gameObject.SetActive(p_value);
    }
}
