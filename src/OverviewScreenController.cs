/*
 * Drives the hero overview screen for one hero class. SetCurrentHero looks up the matching Hero
 * and the owned PlayerHero, if any, then fills the view, header, stat bars and the loadout, skills
 * and arsenal pages. It then loads a 3D model with the equipped or default skin. Profile/inventory
 * updates only set a flag, and Update redraws once the flag is set, a hero has been shown and the
 * lockbox popup is hidden.
 */
using System;

using UnityEngine;

using com.branevia.platform;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game.consumable;

public class OverviewScreenController : BallisticScreenController
{
  #region Fields
  protected HeroOverviewMenu m_overviewMenu;

  private HeroClass m_currentHeroClass;
  private Hero m_currentHero;
  private PlayerHero m_currentPlayerHero;
  /// <summary>
  /// First XPTransfer game item, fetched on the first SetupPlayerHero call and reused afterwards.
  /// </summary>
  private XPTransfer m_xpTransfer;
    
    /// <summary>
    /// Set by profile/inventory updates and cleared by Update when it redraws.
    /// </summary>
    private bool m_profileWasUpdated;

  /// <summary>
  /// Invoked at most once per SetCallback by OnBackClick, which clears it afterwards.
  /// </summary>
  private Action m_callback;

  #endregion

  protected override string Path { get { return "overview"; } }
  protected OverviewScreenView m_view { get { return base.m_view as OverviewScreenView; } }
  protected string MenuPath { get { return "_menu_class"; } }

  protected override void Start()
  {
    base.Start();

        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleProfileUpdate;
  }

    public void DisplayBackIndication(bool p_displayBackButtonNotification)
    {
        m_overviewMenu.DisplayBackButtonIndication(p_displayBackButtonNotification);
    }

  protected override void OnDestroy()
  {
    base.OnDestroy();

        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleProfileUpdate;
  }

  protected override void InitializeView()
  {
    base.InitializeView();

    // The menu comes from the shared view lookup rather than this controller's own view;
    // DisplayBackIndication, OnViewEnabled and the Show methods all rely on it being set here.
    m_overviewMenu = BallisticScreenController.GetView(MenuPath, null) as HeroOverviewMenu;
    m_overviewMenu.SetController(this);
  }

    private void HandleProfileUpdate()
    {
        m_profileWasUpdated = true;
    }
    
    // We want to avoid updating the HeroStats page as long as the LockboxPopup
    // is visible because the update would reflect awarded player items instead
    // of unawarded player items
    private void Update()
    { 
        // Nothing to refresh before a hero was shown (the default class may not be in the catalog).
        if(m_profileWasUpdated && m_currentHero != null && !QCApplication.Instance.UI.LockboxPopup.IsVisible)
        {
            // Cleared before redrawing, so one redraw covers any number of updates that arrived
            // since the last frame.
            m_profileWasUpdated = false;
            UpdateView();
        }
    }

  public void SetCurrentHero(HeroClass p_hero)
  {
    m_currentHeroClass = p_hero;

    // UpdateView must run first: it sets m_currentHero and m_currentPlayerHero, which Load3dAvatar
    // reads.
    UpdateView();
    Load3dAvatar();
  }

  public override void OnViewEnabled()
  {
    QCApplication.Instance.UI.Hero3d.SetRequestOrigin(Soldier3dController.RequestOrigin.Overview);

    m_overviewMenu.ResetMenu();
  }

  public HeroClass GetCurrentHeroClass()
  {
    return m_currentHeroClass;
  }

  public Hero GetCurrentHero()
  {
    return m_currentHero;
  }

  public PlayerHero GetCurrentPlayerHero()
  {
    return m_currentPlayerHero;
  }

  private void Load3dAvatar()
  {
    string heroSkinId = string.Empty;

    // An equipped skin id on an existing player hero wins; otherwise the hero's default skin is
    // used, as for heroes the player does not own.
    if (m_currentPlayerHero != null && !String.IsNullOrEmpty(m_currentPlayerHero.EquippedSkinId))
    {
      heroSkinId = m_currentPlayerHero.EquippedSkin.BaseGameItem.ItemId;
    }
    else
    {
      heroSkinId = m_currentHero.DefaultSkinId;
    }

    HeroSkin heroSkin = (HeroSkin)(GameItemContainer.Instance.GetGameItem(heroSkinId));
    if (heroSkin == null)
    {
      // A missing skin stops loading with an exception instead of passing null to the 3D
      // controller.
      throw new ArgumentNullException(string.Format("Could not find a valid hero skin for the specified HeroClass [{0}] skinId [{1}]", m_currentHeroClass, heroSkinId));
    }

    QCApplication.Instance.UI.Hero3d.LoadHero(heroSkin, Soldier3dController.RequestOrigin.Overview);
  }

  private void UpdateView()
  {
    // Find the corresponding hero
    var availableHeroes = GameItemContainer.Instance.GetItemsOfType<Hero>();

    Hero hero = null;
    for (int i = 0; i < availableHeroes.Count; i++)
    {
      if (!availableHeroes[i].UniqueIdentifier.Equals(m_currentHeroClass))
      {
        continue;
      }

      hero = availableHeroes[i];
      break;
    }

    // A class with no matching catalog hero throws, leaving m_currentHero at its previous value.
    if (hero == null)
    {
      throw new ArgumentNullException(string.Format("Could not find a hero for the specified HeroClass [{0}]", m_currentHeroClass)); ;
    }

    m_currentHero = hero;

    SetupPlayerHero();

    // Update header icons
    m_overviewMenu.SetHero(m_currentHeroClass);
    ComputeHeroStats(hero);

    // Setup every page of this view
    QCApplication.Instance.UI.Loadout.SetHeroSelected(m_currentHero, m_currentPlayerHero);
    QCApplication.Instance.UI.SkillsPreview.SetHeroSelected(m_currentHero, m_currentPlayerHero);
    QCApplication.Instance.UI.Arsenal.SetHeroSelected(m_currentHero, m_currentPlayerHero);
  }

  private void SetupPlayerHero()
  {
    if (m_currentHero == null)
    {
      return;
    }
    if (m_xpTransfer == null)
    {
      m_xpTransfer = GameItemContainer.Instance.GetItemsOfType<XPTransfer>()[0];
    }

    var playerHeroes = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerHero>(m_currentHero.ItemId);

    // First player hero for this item id, or null when the player has none.
    m_currentPlayerHero = ((playerHeroes != null) && (playerHeroes.Count > 0)) ? playerHeroes[0] : null;
    
    m_view.SetHeroInformation(m_currentHero, m_currentPlayerHero);
    
    // Can the player perform this XP transfer?
    bool isAvailable = false;
    playerHeroes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>();
    for (int i = 0; i < playerHeroes.Count; i++)
    {
        if (playerHeroes[i] == m_currentPlayerHero)
        {
            continue;
        }

        // Looks for any other owned hero below level 30 to receive the XP.
        if (PlayerItemUtils.IsItemOwned(playerHeroes[i]) && playerHeroes[i].Level < 30)
        {
            isAvailable = true;
            break;
        }
    }
    // Transfer is allowed only when the current hero exists, is exactly level 30, has at least the
    // transfer's XPAmount, and another owned hero is below level 30. For example, level 30 with
    // 5000 XP against an amount of 4000, plus another hero at level 12, enables the button.
    isAvailable = (m_currentPlayerHero != null) ? ((m_currentPlayerHero.Level == 30 && isAvailable) && !(m_currentPlayerHero.XP < m_xpTransfer.XPAmount)) : false;

    m_view.DisableXPTransferButton(!isAvailable);
  }

  // Event handler
  public void BuyLevel()
  {
        QCApplication.Instance.UI.Modal.Purchase.DisplayLevelUp(m_currentPlayerHero, null);
  }

  // Event handler
  public void BuyHero()
  {
        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayHero(m_currentHero, null);
  }

  //==================================================
  // PRIVATE METHODS
  //==================================================
  private static PlanarSampler SetupSampler(float p_startValue)
  {
    // Starts a sampler with a zero-width X range at the start value and a fixed Y range of 0 to 1.
    return new PlanarSampler()
    {
      MinY = 0,
      MinX = p_startValue,
      MaxY = 1,
      MaxX = p_startValue
    };
  }

  private static void UpdateSampler(PlanarSampler p_sampler, float p_newValue)
  {
    if (p_sampler == null)
    {
      return;
    }

    // Only widens the X range: from a start of 0.5, a value of 0.2 moves MinX to 0.2, and a later
    // 0.8 moves MaxX to 0.8.
    if (p_newValue < p_sampler.MinX)
    {
      p_sampler.MinX = p_newValue;
    }

    if (p_newValue > p_sampler.MaxX)
    {
      p_sampler.MaxX = p_newValue;
    }
  }

  private void ComputeHeroStats(Hero p_targetHero)
  {
    HeroData currentHeroData = HeroDataFactory.Instance.GetHeroData(p_targetHero.UniqueIdentifier);
    if (currentHeroData == null)
    {
      // Heroes without HeroData leave the attribute bars as they were.
      return;
    }

    // Each UI value is clamped to 0..1 before display, so 1.3 shows as 1 and -0.2 as 0.
    m_view.SetAttributes(
      Mathf.Clamp01(currentHeroData.UIHealth),
      Mathf.Clamp01(currentHeroData.UIArmor),
      Mathf.Clamp01(currentHeroData.UISkill),
      Mathf.Clamp01(currentHeroData.UIMelee),
      Mathf.Clamp01(currentHeroData.UIWeaponHandling),
      Mathf.Clamp01(currentHeroData.UIMobility));
  }

  public void ShowArsenal()
  {
    m_overviewMenu.ShowArsenal();
  }

  public void ShowSkills()
  {
    m_overviewMenu.ShowSkills();
  }

  public void BackToShopOverview()
  {
    QCApplication.Instance.UI.Shop.OpenShop(this, ShopType.Heroes, HeroClass.None);
  }

  public void XPTransferOnClick()
  {
    QCApplication.Instance.UI.Modal.XPTransfer.SetCurrentHero(m_currentPlayerHero);
  }

  internal void SetCallback(Action p_callback)
  {
    m_callback = p_callback;
  }

  internal void SetInviteFriends()
  {
    m_overviewMenu.ActivateBackToInviteFriends();
  }

  internal void OnBackClick()
  {
    if (m_callback != null)
    {
      m_callback();
      m_callback = null;
    }
  }
}
