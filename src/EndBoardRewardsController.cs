/*
 * End-of-match reward cards, one per hero played. OnViewEnabled resets the card index, rebuilds
 * the hero list from the game end data, sets up that many cards and asks the view for the first.
 * The view calls FillCard with an index, which computes the XP bars by comparing the pre-match
 * hero snapshot with the heroes now in the player's inventory, and CardEnded advances to the next
 * card or finishes.
 */
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings;
using com.branevia.platform;
using System.Collections.Generic;
using UnityEngine;

public class EndBoardRewardsController : BallisticScreenController
{
    private HeroClass m_currentHero;
    /// <summary>
    /// Pre-match hero data keyed by class, compared with NewHeroData to show XP gained.
    /// </summary>
    private Dictionary<HeroClass, EndGameHeroData> m_oldPlayerHeroData;
    private HeroStatistics m_currentHeroStatistics;
    private List<HeroClass> m_playedHeroes;
    /// <summary>
    /// Index of the card being shown; CardEnded advances it.
    /// </summary>
    private int m_currentCard;

    protected EndBoardRewardsView m_view
    {
        get
        {
            return base.m_view as EndBoardRewardsView;
        }
    }

    protected override string Path
    {
        get
        {
            return "endboard_rewards";
        }
    }

    public override void OnViewEnabled()
    {
        this.m_currentCard = 0;
        base.OnViewEnabled();
        this.RefreshHeroData();
        // One card per hero that has statistics for this match.
        this.m_view.SetupCards(m_playedHeroes.Count);
        this.m_view.Next();
    }

    public void RefreshHeroData()
    {
        this.m_oldPlayerHeroData = BaseGameMode.GameEndData.PreviousHeroData;
        this.m_playedHeroes = new List<HeroClass>();
        foreach (HeroClass heroClass in BaseGameMode.GameEndData.heroStatistics.Keys)
        {
            this.m_playedHeroes.Add(heroClass);
        }
        // With no heroes played, the current hero and statistics keep their previous values.
        if (m_playedHeroes.Count > 0)
        {
            this.m_currentHero = m_playedHeroes[0];
            this.m_currentHeroStatistics = BaseGameMode.GameEndData.heroStatistics[m_currentHero];
        }
    }

    public void Continue()
    {
        QCApplication.Instance.UI.OnBoarding.Lockbox.Show();
    }

    /// <summary>
    /// Maps each owned hero item by its hero's identifier; when two items share one, the first is
    /// kept.
    /// </summary>
    private Dictionary<HeroClass, PlayerHero> NewHeroData()
    {
        List<PlayerHero> playerItemsByType = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();
        Dictionary<HeroClass, PlayerHero> dictionary = new Dictionary<HeroClass, PlayerHero>();
        for (int i = 0; i < playerItemsByType.Count; i++)
        {
            if (!dictionary.ContainsKey((playerItemsByType[i].BaseGameItem as Hero).UniqueIdentifier))
            {
                dictionary.Add((playerItemsByType[i].BaseGameItem as Hero).UniqueIdentifier, playerItemsByType[i]);
            }
        }
        return dictionary;
    }

    public void CalculateCardData(RewardCardComponent p_card)
    {
        this.m_currentHeroStatistics = BaseGameMode.GameEndData.heroStatistics[this.m_currentHero];
        Dictionary<HeroClass, PlayerHero> newHeroData = this.NewHeroData();
        // An old level of 30 fills the card with full bars, 30 as both levels and the old XP,
        // without reading new data or the XP curve.
        if (m_oldPlayerHeroData[m_currentHero].Level == 30)
        {
            this.m_view.FillCard(p_card, this.m_currentHero, this.m_currentHeroStatistics.TotalPoints, 1f, 1f, 1f, 30, 30, this.m_oldPlayerHeroData[this.m_currentHero].XP);
            return;
        }
        HeroXPCurveSettings heroXPCurveSettings = (HeroXPCurveSettings)SettingsContainer.Instance.GetSettings(SettingType.HeroXPCurve);
        // Old fill is clamped to 0..1: 150 XP with a level requirement of 300 gives 0.5. The new
        // ratio is not clamped.
        float xpValue = Mathf.Clamp((float)this.m_oldPlayerHeroData[this.m_currentHero].XP / (float)heroXPCurveSettings.getXpLevel(this.m_oldPlayerHeroData[this.m_currentHero].Level), 0f, 1f);
        float newXpRatio = (float)newHeroData[this.m_currentHero].XP / (float)heroXPCurveSettings.getXpLevel(newHeroData[this.m_currentHero].Level);
        float newXpValue = newXpRatio;
        int oldLevel = this.m_oldPlayerHeroData[this.m_currentHero].Level;
        int level = newHeroData[this.m_currentHero].Level;
        // After a level change a notification is raised and the new bar is drawn full, while the
        // real new ratio still goes in separately: old level 4 at 0.5, new level 5 with 100 of 400
        // gives 0.5, 1 and 0.25.
        if (oldLevel != level)
        {
            NotificationController.Instance.LevelUp(this.m_currentHero, level);
            newXpValue = 1f;
        }
        this.m_view.FillCard(p_card, this.m_currentHero, this.m_currentHeroStatistics.TotalPoints, xpValue, newXpValue, newXpRatio, oldLevel, level, 0);
    }

    public void CardEnded()
    {
        this.m_currentCard++;
        // The end is judged by the number of entries in the pre-match hero data.
        if (this.m_currentCard < this.m_oldPlayerHeroData.Count)
        {
            this.m_view.Next();
            return;
        }
        this.m_view.Finish();
    }

    public void FillCard(RewardCardComponent p_card, int p_hero)
    {
        // The index follows the key order of the hero statistics captured in RefreshHeroData.
        this.m_currentHero = this.m_playedHeroes[p_hero];
        this.CalculateCardData(p_card);
    }
}
