/*
 * Controls the XP transfer popup, where max-level heroes give XP to one lower-level hero at a
 * time. When the view is enabled, it loads the XP curve and the transfer item, sets the price and
 * max level, and sorts owned heroes into givers and receivers. It then shows the givers and the
 * current receiver. ChangeXPGiven sums the XP assigned per giver, and CheckReceivedXP projects the
 * receiver's resulting level and XP onto the view. Next and previous cycle through receivers by
 * index, OnBuyClick turns the assignments into charge counts for the purchase flow, and disabling
 * the view clears all of this state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.platform;
using com.branevia.ballistic.model;
using com.branevia.ballistic.model.item;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.settings;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game.consumable;

public class XPTransferModalController : BallisticScreenController
{
    //Currently receiving noob. We only do one at a time. Key is unique identifier, value is playerHero
    KeyValuePair<string, PlayerHero> m_currentNoobHero;
    
    //Index of current noob being shown
    int m_currentNoobIndex;
    
    //Pros who we can take data from. Key is unique  identifier, value is playerHero
    Dictionary<string, PlayerHero> m_ProHeroes;
    
    //Dictionary of noobs who can receive XP. Key is unique identifier, value is playerHero
    Dictionary<string, PlayerHero> m_NoobHeroes;
    
    //Dictionary with how much XP from a pro we want to give to another. We might want to give 1 from BunBun, 3 from TipTop, 0 from Maverik...
    Dictionary<string, int> m_XPDictionary;
    
    
    //Just a list of the keys to be able to select them with indexes.
    List<string> m_noobKeys;
    
    /// <summary>
    /// Loaded lazily from the first HeroXPCurveSettings. The rollover loop treats getXpLevel(n) as
    /// the XP needed to leave level n.
    /// </summary>
    HeroXPCurveSettings m_settings;
    
    /// <summary>
    /// The first XPTransfer item; XPAmount is the XP moved by one charge, as the division in
    /// OnBuyClick shows.
    /// </summary>
    XPTransfer m_xpTransfer;
    
    /// <summary>
    /// The level last shown for the receiver, used to flag when a projection reaches a higher level
    /// than the one shown before.
    /// </summary>
    int m_cachedLevel;

    protected override string Path
    {
        get { return "_poupup_xp_transfer"; }
    }

    protected XPTransferModal m_view
    {
        get { return base.m_view as XPTransferModal; }
    }

    /// <summary>
    /// These collections are created only here and are cleared everywhere else, so OnViewEnabled
    /// relies on Start having run.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        
        m_ProHeroes = new Dictionary<string, PlayerHero>();
        
        m_NoobHeroes = new Dictionary<string, PlayerHero>();
        
        m_noobKeys = new List<string>();

        m_currentNoobHero = new KeyValuePair<string, PlayerHero>();
        
        m_XPDictionary = new Dictionary<string, int>();
    }
    
    /// <summary>
    /// Adds p_receivedXP to the receiver's stored XP and rolls over levels. For example, with XP
    /// 80, 50 received, level 3 and getXpLevel(3)=100, the total of 130 is at least 100, which
    /// gives level 4 with 30 XP left; the loop then compares that with getXpLevel(4). The level-up
    /// flag compares against m_cachedLevel, the last level shown, and m_cachedLevel is updated
    /// afterwards.
    /// </summary>
    public void CheckReceivedXP(int p_receivedXP)
    {
        int t_currentXP = m_currentNoobHero.Value.XP + p_receivedXP;

        int t_currentLevel = m_currentNoobHero.Value.Level;

        int t_newLevelXP = m_settings.getXpLevel(t_currentLevel);

        // Each pass spends one level's requirement and reads the next one, so a large amount can
        // climb several levels.
        while (t_currentXP >= t_newLevelXP)
        {
            //Should always reconstruct xp from next level.

            t_currentLevel++;
            
            t_currentXP -= t_newLevelXP;

            t_newLevelXP = m_settings.getXpLevel(t_currentLevel);
        }
        
        m_view.SetReceiverHero(m_currentNoobHero.Key, t_currentLevel, t_currentXP, t_newLevelXP, t_currentLevel > m_cachedLevel, t_currentLevel == m_settings.GetMaxLevel());
        
        m_cachedLevel = t_currentLevel;
    }

    public void SetCurrentHero(PlayerHero p_hero)
    {
        // The settings are loaded here as well because the max-level check below needs them.
        if(m_settings == null)
        {
            m_settings = SettingsContainer.Instance.GetSettingsOfType<HeroXPCurveSettings>()[0];
        }
        
        // A hero already at max level is ignored, and the previous receiver stays in place.
        if(p_hero.Level == m_settings.GetMaxLevel())
        {
            return;
        }
        
        // The key is the lowercase unique identifier, the same key form used in the hero
        // dictionaries and m_noobKeys.
        m_currentNoobHero = 
            new KeyValuePair<string, PlayerHero>((p_hero.BaseGameItem as Hero)
                .UniqueIdentifier.ToString().ToLower(),
                p_hero
            );
        
    }

    /// <summary>
    /// Only owned heroes are sorted. Max-level heroes with XP of at least one transfer amount
    /// become givers, and every other owned hero becomes a receiver. The first receiver found
    /// becomes current only when no receiver is set yet, with the index set to 0.
    /// </summary>
    void PopulatePlayerLists()
    {
        m_ProHeroes.Clear();
        
        m_NoobHeroes.Clear();
        
        List<PlayerHero> t_playerHeroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();

        for (int i = 0; i < t_playerHeroes.Count; i++)
        {
            //Only checking for heroes owned.
            if (PlayerItemUtils.IsItemOwned(t_playerHeroes[i]))
            {
                if (t_playerHeroes[i].Level == m_settings.GetMaxLevel())
                {
                    if (t_playerHeroes[i].XP >= m_xpTransfer.XPAmount)
                    {
                        // Dictionary.Add throws on a duplicate key, so each hero's lowercase
                        // identifier has to be unique.
                        m_ProHeroes.Add((t_playerHeroes[i].BaseGameItem as Hero).UniqueIdentifier.ToString().ToLower(), t_playerHeroes[i]);
                    }
                }
                else
                {
                    m_NoobHeroes.Add((t_playerHeroes[i].BaseGameItem as Hero).UniqueIdentifier.ToString().ToLower(), t_playerHeroes[i]);
                    
                    m_noobKeys.Add((t_playerHeroes[i].BaseGameItem as Hero).UniqueIdentifier.ToString().ToLower());
                    
                    if(m_currentNoobHero.Value == null)
                    {
                        m_currentNoobIndex = 0;
                        m_currentNoobHero = new KeyValuePair<string, PlayerHero>((t_playerHeroes[i].BaseGameItem as Hero).UniqueIdentifier.ToString().ToLower(), t_playerHeroes[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds one view entry per giver, with the giver's XP and the per-charge amount.
    /// NextHeroOnClick and PreviousHeroOnClick clear the view before this runs again.
    /// </summary>
    void PopulateMaxLevelView()
    {
        foreach(var item in m_ProHeroes)
        {
            m_view.AddMaxLevelHero(item.Key, item.Value.XP, m_xpTransfer.XPAmount);
        }
    }

    public override void OnViewEnabled()
    {
        // These are loaded before anything else here because the price, the max level and the
        // giver filter all read them.
        if(m_settings == null)
        {
            m_settings = SettingsContainer.Instance.GetSettingsOfType<HeroXPCurveSettings>()[0];
        }
        
        if(m_xpTransfer == null)
        {
            m_xpTransfer = GameItemContainer.Instance.GetItemsOfType<XPTransfer>()[0];
        }
        
        base.OnViewEnabled();

        // Price is read for one permanent purchase in platinum; the total charged follows from
        // the charge counts built in OnBuyClick.
        int t_cost = GameItemUtils.GetPriceModel(m_xpTransfer).GetPermanentPurchaseOption().GetPriceForCurrency(InGameCurrency.Platinum);

        m_view.SetPrice(t_cost);

        m_view.SetMaxLevel(m_settings.GetMaxLevel());
        
        // The lists are built before the views that read them, and the current receiver is chosen
        // while they are built.
        PopulatePlayerLists();

        PopulateMaxLevelView();

        SetNoobHeroView();
    }

    public void SetNoobHeroView(int p_receivedXP = 0)
    {
        // Clears every assigned amount and shows the receiver's stored level and XP with no
        // level-up or max-level flag.
        m_XPDictionary.Clear();
        
        int t_currentXP = m_currentNoobHero.Value.XP;
        
        int t_currentLevel = m_currentNoobHero.Value.Level;
        
        int t_newLevelXP = m_settings.getXpLevel(t_currentLevel);

        // Resets the baseline, so the next projection flags a level-up only against the stored
        // level.
        m_cachedLevel = t_currentLevel;

        m_view.SetReceiverHero(
            (m_currentNoobHero.Value.BaseGameItem as Hero).UniqueIdentifier.ToString().ToLower(), 
            t_currentLevel, t_currentXP, 
            t_newLevelXP,
            false,
            false
        );
    }

    public void NextHeroOnClick()
    {
        m_view.ClearView();
        
        m_currentNoobIndex++;

        // Wraps past the last receiver back to the first; with 3 receivers, index 2 moves to 0.
        if (m_currentNoobIndex >= m_noobKeys.Count)
        {
            m_currentNoobIndex = 0;
        }
        
        // The lookup goes through the key list into the dictionary, so both must hold the same
        // receivers.
        m_currentNoobHero = new KeyValuePair<string, PlayerHero>(m_noobKeys[m_currentNoobIndex], m_NoobHeroes[m_noobKeys[m_currentNoobIndex]]);
        
        //only do this as a one frame delay so the view has time to clean itself
        StartCoroutine(RestartView());
    }
    
    IEnumerator RestartView()
    {
        yield return null;
        
        PopulateMaxLevelView();

        SetNoobHeroView();
    }

    public void PreviousHeroOnClick()
    {
        m_view.ClearView();
        
        m_currentNoobIndex--;

        // Wraps below the first receiver to the last; with 3 receivers, index 0 moves to 2.
        if (m_currentNoobIndex < 0)
        {
            m_currentNoobIndex = m_noobKeys.Count - 1;
        }
        
        m_currentNoobHero = new KeyValuePair<string, PlayerHero>(m_noobKeys[m_currentNoobIndex], m_NoobHeroes[m_noobKeys[m_currentNoobIndex]]);
        
        //only do this as a one frame delay so the view has time to clean itself
        StartCoroutine(RestartView());
    }

    /// <summary>
    /// Turns each positive assignment into a charge count by integer division, so 250 XP with an
    /// XPAmount of 100 makes 2 charges. Givers and counts are added in the same order, so
    /// sources[i] pairs with requiredCharges[i].
    /// </summary>
    public void OnBuyClick()
    {
        List<int> requiredCharges = new List<int>();
        List<PlayerHero> sources = new List<PlayerHero>();
        foreach (KeyValuePair<string, int> currPair in m_XPDictionary)
        {
            //only if xp amount > 0
            if (currPair.Value > 0)
            {

                PlayerHero source = null;
                // Keys not found among the givers are logged and left out of both lists, which
                // keeps the two lists aligned.
                if (m_ProHeroes.TryGetValue(currPair.Key, out source))
                {
                    requiredCharges.Add(currPair.Value / m_xpTransfer.XPAmount);
                    sources.Add(source);
                }
                else
                {
                    Debug.LogError(
                        "XPTransferModalController::OnBuyClick Couldn't find hero " + currPair.Key + " in ProHeroes.");
                }
            }
        }

        QCApplication.Instance.UI.Modal.Purchase.PurchaseXPTransfer(sources, m_currentNoobHero.Value, m_xpTransfer,
            requiredCharges);
    }

    /// <summary>
    /// Stores this giver's new amount in place of the old one, then sums all givers into the view's
    /// ReceivedXP and projects the total onto the receiver. For example, 200 from one giver and 100
    /// from another gives 300.
    /// </summary>
    public void ChangeXPGiven(string p_hero, int p_xp)
    {
        if (!m_XPDictionary.ContainsKey(p_hero))
        {
            m_XPDictionary.Add(p_hero, 0);            
        }

        m_XPDictionary[p_hero] = p_xp;
        
        int t_receivedXP = 0;
        
        foreach(var item in m_XPDictionary)
        {
            t_receivedXP += item.Value;
        }
        
        m_view.ReceivedXP = t_receivedXP;
        
        CheckReceivedXP(m_view.ReceivedXP);
    }
    
    public override void OnViewDisabled()
    {
        base.OnViewDisabled();
        
        // Clearing the current receiver lets PopulatePlayerLists pick the first receiver again the
        // next time the view is enabled.
        m_currentNoobHero = new KeyValuePair<string, PlayerHero>();
        
        m_view.ClearView();
        
        m_ProHeroes.Clear();
        
        m_NoobHeroes.Clear();
        
        m_noobKeys.Clear();
        
        m_XPDictionary.Clear();
    }

}
