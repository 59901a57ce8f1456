/*
 * Fills the hero panel with the player's heroes and, outside bracket mode, with heroes still for
 * sale. Awake subscribes to profile, lockbox and purchase events from the platform manager, and
 * OnDestroy unsubscribes them. Each of these events, and the view becoming enabled, ends in
 * UpdatePlayerInformation. That method cancels any fill in progress and, only while the panel is
 * visible, starts a coroutine. The coroutine waits for the view, hero settings and onboarding,
 * then builds one HeroData per hero for the view. Skill points and earned XP come from the last
 * game's end data when it has statistics for that hero, and are zero otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using Branevia.Integration.Rumble;
using Ballistic.Settings;
using com.branevia.ballistic.model.item;
using com.branevia.ballistic.model.item.game.boost;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings;
using com.branevia.platform;
using UnityEngine;
using System.Linq;

/// <summary>
/// Class that tracks the player's heroes and fills the hero panel with it.
/// </summary>
public class HeroListController : MonoBehaviour
{
    [SerializeField]
    private HeroListView m_view;
    [HideInInspector]
    public bool IsVisible;

    private bool m_hasStarted;
    /// <summary>
    /// Set by the first fill; later fills wait until the lockbox popup is closed before touching
    /// the view.
    /// </summary>
    private bool m_hasFilledOnce;
    /// <summary>
    /// Bracket mode: heroes come from the bracket's list, the view is cleared before each fill, and
    /// unowned heroes are not listed.
    /// </summary>
    private bool m_isBracketSet;
    private int m_bracket;

    protected void OnDestroy()
    {
        Singleton<PlatformManager>.Instance.onPlayerProfileAndInventoryUpdate -= HandleProfileUpdate;
        Singleton<PlatformManager>.Instance.onLockboxOpen -= HandleLockboxOpen;
        Singleton<PlatformManager>.Instance.onItemPurchase -= HandleItemPurchase;
    }

    protected void Awake()
    {
        Singleton<PlatformManager>.Instance.onPlayerProfileAndInventoryUpdate += HandleProfileUpdate;
        Singleton<PlatformManager>.Instance.onLockboxOpen += HandleLockboxOpen;
        Singleton<PlatformManager>.Instance.onItemPurchase += HandleItemPurchase;
    }

    private void HandleItemPurchase(bool p_success, string p_itemId)
    {
        UpdateAvailableHeroesForNewItem(p_itemId);
    }

    private void HandleLockboxOpen(bool p_success, com.branevia.platform.model.response.LockboxOpenResponse p_response)
    {
        // The lockbox prize id goes through the same check as a purchased item id.
        UpdateAvailableHeroesForNewItem(p_response.PrizeGameId);
    }

    internal string GetOnboardingStepName(HeroClass p_hero)
    {
        // The step name is vh_ followed by the lowercased enum name. Removal and completion build
        // it the same way, so both refer to one step.
        return "vh_" + p_hero.ToString().ToLower();
    }

    /// <summary>
    /// Only weapons matter here. For each hero class whose bit is set in the weapon's
    /// AvailableForHeroes, that hero's onboarding step is removed. The panel refreshes whether or
    /// not the item was a weapon.
    /// </summary>
    private void UpdateAvailableHeroesForNewItem(string p_itemId)
    {
        Weapon item = GameItemContainer.Instance.GetGameItem(p_itemId) as Weapon;
        if (item != null)
        {
            foreach (HeroClass hero in HeroClass.GetValues(typeof(HeroClass)))
            {
                if (item.AvailableForHeroes.IsSet((int)hero))
                {
                    QCApplication.Instance.OnBoarding.RemoveCustomStep(GetOnboardingStepName(hero));
                }
            }
        }

        UpdatePlayerInformation();
    }

    private void HandleProfileUpdate()
    {
        UpdatePlayerInformation();
    }

    public void OnViewEnabled()
    {
        IsVisible = true;
        UpdatePlayerInformation();
    }

    public void OnViewDisabled()
    {
        IsVisible = false;
    }

    /// <summary>
    /// Fills the hero panel with the information of the player heroes.
    /// As this works on async scenes, it needs to wait until everything is ready.
    /// </summary>
    public void UpdatePlayerInformation()
    {
        // Cancels any fill in progress so only the latest one runs. While hidden nothing starts;
        // OnViewEnabled triggers a fresh fill later.
        StopAllCoroutines();
        if (IsVisible)
        {
            StartCoroutine(UpdatePlayerInformationRoutine());
        }
    }

    private IEnumerator UpdatePlayerInformationRoutine()
    {

        while (m_view == null ||
            !Ballistic.Settings.HeroSettingsFacade.Instance.IsReady() ||
            !QCApplication.Instance.OnBoarding.IsReady())
        {
            yield return null;
        }

        while (m_hasFilledOnce && QCApplication.Instance.UI.LockboxPopup.IsVisible)
        {
            yield return null;
        }

        m_hasFilledOnce = true;

        // Only bracket mode clears first; otherwise entries are passed to SetHeroData again on top
        // of the previous fill.
        if (m_isBracketSet)
        {
            m_view.Clear();
        }

        List<PlayerHero> playerHeroes = GetPlayerHeroes();
        // Highest level first, then most XP, with the hero identifier as an ascending tie-break so
        // equal heroes keep the same order between fills.
        playerHeroes = playerHeroes
                        .OrderByDescending(a => a.Level)
                        .ThenByDescending(a => a.XP)
                        .ThenBy(a => (a.BaseGameItem as Hero).UniqueIdentifier)
                        .ToList();

        int maxLevel = HeroSettingsFacade.Instance.GetMaxLevel();

        List<Hero> heroes = GameItemContainer.Instance.GetItemsOfType<Hero>();
        heroes = heroes.OrderBy(a => a.UniqueIdentifier).ToList();

        // Order numbers run across both loops: owned heroes take 0 to n-1 and locked heroes
        // continue from n. Heroes that fail the owned-or-rented check take no number.
        int t_order = 0;

        foreach (PlayerHero heroItem in playerHeroes)
        {
            HeroClass heroClass = (heroItem.BaseGameItem as Hero).UniqueIdentifier;

            if (PlayerItemUtils.IsItemOwnedOrRented(heroItem))
            {
                HeroListView.HeroData data = new HeroListView.HeroData();
                data.HeroClass = heroClass;
                data.CurrentLevel = heroItem.Level;
                data.Order = t_order;
                t_order++;
                data.CanLevelUp = data.CurrentLevel < maxLevel;
                data.IsOwned = true;
                data.SkillPoints = GetSkillPoints(heroClass, heroItem.Level, heroItem.XP);
                data.EarnedXP = GetEarnedXP(heroClass);
                data.EarnedXPWithBoost = GetEarnedXPWithBoost(heroClass);
                data.HasXPBonus = HasXPBonus();
                data.CurrentXP = heroItem.XP;
                // At max level TotalXP is set to CurrentXP, so current and total match instead of
                // pointing at a next level.
                if (data.CanLevelUp)
                {
                    data.TotalXP = Ballistic.Settings.HeroSettingsFacade.Instance.GetXpLevel(heroItem.Level);
                }
                else
                {
                    data.TotalXP = data.CurrentXP;
                }
                m_view.SetHeroData(data);
            }
        }

        // Heroes the player lacks are added in identifier order with their cheapest Platinum and
        // Credits prices.
        if (!m_isBracketSet) //Only lock
        {
            foreach (Hero heroItem in heroes)
            {
                HeroClass heroClass = heroItem.UniqueIdentifier;

                if (!PlayerItemUtils.HasHero(heroClass))
                {
                    HeroListView.HeroData data = new HeroListView.HeroData();
                    data.HeroClass = heroClass;
                    data.IsOwned = false;
                    data.BPPrice = GameItemUtils.GetPriceModel(heroItem).GetCheapestPurchaseOption(InGameCurrency.Platinum);
                    data.CreditPrice = GameItemUtils.GetPriceModel(heroItem).GetCheapestPurchaseOption(InGameCurrency.Credits);
                    data.Order = t_order;
                    t_order++;
                    m_view.SetHeroData(data);
                }
            }
        }
    }

    private List<PlayerHero> GetPlayerHeroes()
    {
        if (!m_isBracketSet)
        {
            return PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();
        }
        else
        {
            return PlayerItemUtils.GetHeroesForBracket(m_bracket);
        }
    }

    /// <summary>
    /// Counts the levels gained in the last game. It starts from the level and XP before the game
    /// when PreviousHeroData has them, adds the XP earned with boost, then subtracts each level's
    /// requirement in turn. Example: 50 starting XP plus 200 earned gives 250. Requirements of 100
    /// and 120 leave 150 and 30, so two points. A requirement of 150 then leaves -120 and ends the
    /// loop. A remainder of exactly 0 also ends it without a point.
    /// </summary>
    private int GetSkillPoints(HeroClass p_class, int p_level, int p_xp)
    {
        if (BaseGameMode.GameEndData != null && BaseGameMode.GameEndData.heroStatistics != null
            && BaseGameMode.GameEndData.heroStatistics.ContainsKey(p_class))
        {
            int t_level = p_level;
            int t_startingXP = p_xp;

            if (BaseGameMode.GameEndData.PreviousHeroData.ContainsKey(p_class))
            {
                t_level = BaseGameMode.GameEndData.PreviousHeroData[p_class].Level;
                t_startingXP = BaseGameMode.GameEndData.PreviousHeroData[p_class].XP;
            }

            int t_skillPoints = 0;

            int t_xpAvailable = GetEarnedXPWithBoost(p_class) + t_startingXP;

            // The do-while runs at least once, so the first level's requirement is always
            // subtracted.
            do
            {
                int t_neededXP = Ballistic.Settings.HeroSettingsFacade.Instance.GetXpLevel(t_level);

                Debug.Log("HeroListController::GetSkillPoints t_neededXP: " + t_neededXP.ToString());
                t_xpAvailable -= t_neededXP;
                t_level++;

                if (t_xpAvailable > 0)
                {
                    t_skillPoints++;
                }
            } while (t_xpAvailable > 0);

            return t_skillPoints;
        }

        return 0;
    }

    private int GetEarnedXP(HeroClass p_class)
    {
        if (BaseGameMode.GameEndData != null && BaseGameMode.GameEndData.heroStatistics != null
             && BaseGameMode.GameEndData.heroStatistics.ContainsKey(p_class))
        {
            // Takes the boost share out of the total, so 300 total points with 100 from the boost
            // gives 200.
            return BaseGameMode.GameEndData.heroStatistics[p_class].TotalPoints - BaseGameMode.GameEndData.heroStatistics[p_class].XpBoost;
        }
        return 0;
    }

    private bool HasXPBonus()
    {
        // The first XPBoost game item is taken as the XP boost. The player has the bonus when the
        // first matching player boost is owned or rented.
        XPBoost xpBoost = GameItemContainer.Instance.GetItemsOfType<XPBoost>()[0] as XPBoost;

        List<PlayerBoost> xpPlayerBoost = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerBoost>(xpBoost.ItemId);

        if (xpPlayerBoost != null && xpPlayerBoost.Count > 0)
        {
            return PlayerItemUtils.IsItemOwnedOrRented(xpPlayerBoost[0]);
        }

        return false;
    }

    private int GetEarnedXPWithBoost(HeroClass p_class)
    {
        if (BaseGameMode.GameEndData != null && BaseGameMode.GameEndData.heroStatistics != null
             && BaseGameMode.GameEndData.heroStatistics.ContainsKey(p_class))
        {
            // A positive XpBoost means TotalPoints already includes the boost and is returned as
            // is. Otherwise the result is what the boost would have given: 200 points with a
            // multiplier of 0.5 gives 300.
            if (BaseGameMode.GameEndData.heroStatistics[p_class].XpBoost > 0)
            {
                return BaseGameMode.GameEndData.heroStatistics[p_class].TotalPoints;
            }
            float t_xpBoostMultiplier = SettingsContainer.Instance.GetSettingsOfType<BonusSettings>()[0].XpBoostMultiplier;
            return Mathf.RoundToInt(BaseGameMode.GameEndData.heroStatistics[p_class].TotalPoints * (1 + t_xpBoostMultiplier));
        }
        return 0;
    }

    public void OnHeroBuy(HeroClass p_hero)
    {
        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayHero(
        GameItemUtils.GetHero(p_hero),
        null);
    }

    public void OnHeroInfo(HeroClass p_hero)
    {
        // Opening a hero's info completes its onboarding step before the overview is shown.
        QCApplication.Instance.OnBoarding.SetCustomStepCompleted(GetOnboardingStepName(p_hero));
        QCApplication.Instance.UI.HeroOverview.SetCurrentHero(p_hero);
    }

    public void OnHeroLevelUp(HeroClass p_hero)
    {
        // Looks up the player's own hero of this class from the full inventory; the bracket list
        // is not used here.
        PlayerHero hero = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>().Where(h => (h.BaseGameItem as Hero).UniqueIdentifier == p_hero).First();
        QCApplication.Instance.UI.Modal.Purchase.DisplayLevelUp(hero, null);
    }

    /// <summary>
    /// Takes effect on the next fill; this method does not start one.
    /// </summary>
    public void SetBracket(int p_bracket)
    {
        m_bracket = p_bracket;
        m_isBracketSet = true;
    }

}
