/*
 * Runs a popup that shows, buys and opens the player's lockboxes, one at a time.
 * VerifyDailyAndLastSession rebuilds a stack of lockboxes not yet opened and shows the top one.
 * OpenCurrentLockbox asks the platform to open the top box, and HandleOnLockboxOpen pops it,
 * records its id, builds the prize info and loads a texture before the view shows the prize.
 * Purchases go through RequestLockboxPurchase. A successful purchase sets a waiting flag, so the
 * next item sync rebuilds the stack and opens the new top box. The handlers and public methods all
 * share the stack, the opened-id set and the current lockbox item.
 */
using System.Collections;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.player;
using com.branevia.platform;
using com.branevia.platform.model.response;
using UnityEngine;

public class LockboxPopupController : BallisticScreenController
{
  /// <summary>
  /// Snapshot of the player's lockboxes, taken by the last CheckAvailableLockboxes call.
  /// </summary>
  private List<PlayerLockbox>             m_currentLockboxes;
  private LockboxGameItem                 m_currentLockboxGameItem;
  /// <summary>
  /// Set only by EarlyPurchaseLockbox and cleared by Buy(LockboxGameItem); RequestLockboxPurchase
  /// compares it with the current item to choose the early-purchase path.
  /// </summary>
  private LockboxGameItem                 m_earlyPurchaseLockboxGameItem;
  private bool                            m_initialized;
  private LockboxPrizeInfo                m_currentPrize;
  /// <summary>
  /// Unopened lockboxes, with the box being shown or opened on top; it is rebuilt by
  /// CheckAvailableLockboxes and popped only when an open succeeds.
  /// </summary>
  private Stack<PlayerLockbox>            m_lockboxStack;
  /// <summary>
  /// Set when a purchase succeeds while the popup is visible, and cleared once a sync finds a
  /// lockbox to open.
  /// </summary>
  private bool                            m_isWaitingForProfileUpdate;
  /// <summary>
  /// Once set, a daily box on top of the stack is no longer opened by VerifyDailyAndLastSession;
  /// nothing shown resets it.
  /// </summary>
  private bool                            m_dailyAlreadyGiven;
  private bool                            m_isUnlockingByPoints;
  /// <summary>
  /// Passed with every open request and set from p_buyReopenLockbox in RequestLockboxPurchase.
  /// </summary>
  private bool                            m_isOpenAgain;
  
  /// <summary>
  /// Ids of boxes opened successfully; CheckAvailableLockboxes skips them, so a box still in the
  /// synced items is not pushed again.
  /// </summary>
  private HashSet<string>                 m_previouslyOpenedPlayerLockboxIds;
  protected LockboxPopupView              m_view =>           base.m_view as LockboxPopupView;

  //And set the Peek Path which corresponds to your playmaker machine group.
  protected override string               Path =>             "_poupup_lockboxes";
  public bool GoToShopWhenClosed { get; private set; }

  //********************************************************************
  // Events from playmaker (unity) layer.
  //********************************************************************

  protected override void Awake()
  {
    base.Awake();
    Initialize();
  }

  private void Initialize()
  {
    // Keeps the event handlers from being subscribed twice.
    if (m_initialized) return;
    PlatformManager.Instance.onItemPurchase +=    HandleLockboxPurchase;
    PlatformManager.Instance.onLockboxOpen  +=    HandleOnLockboxOpen;

    m_lockboxStack = new Stack<PlayerLockbox>();
    m_previouslyOpenedPlayerLockboxIds = new HashSet<string>();

    // In offline mode no sync handler is attached, so HandleProfileUpdated never runs.
    if (!LocalCharacter.OFFLINE_MODE) PlatformManager.Instance.onPlayerItemSync += HandleProfileUpdated;

    DynamicLockboxLoadComponent comp = gameObject.AddComponent<DynamicLockboxLoadComponent>();
    comp.Setup(this);

    m_initialized   = true;
  }

  private void HandleProfileUpdated()
  {
    // Syncs that no purchase triggered are ignored; if the sync has no box yet, the flag stays set
    // and a later sync retries.
    if (m_isWaitingForProfileUpdate)
    {
      CheckAvailableLockboxes();
      if (HasMoreLockboxesToOpen())
      {
        OpenCurrentLockbox();
        m_isWaitingForProfileUpdate = false;
      }
    }
  }

  //correspond to "did unlock box callback"
  private void HandleLockboxPurchase(bool p_success, string p_gameItemId)
  {
    // Purchase results are handled only while the popup is visible; a failed purchase closes it.
    if (IsVisible)
    {
      if (p_success) m_isWaitingForProfileUpdate = true;
      else ForceClose();
    }
  }
  
  public override void OnViewDisabled()
  {
    base.OnViewDisabled();

    if (m_isUnlockingByPoints)
    {
      m_isUnlockingByPoints = false;
    }
  }

  public void OpenCurrentLockbox()
  {
    // Peek rather than Pop, so the box stays on the stack until the server confirms; the stack
    // must not be empty, or Peek throws InvalidOperationException.
    PlatformManager.Instance.RequestLockboxOpen(m_lockboxStack.Peek().ItemId, m_isOpenAgain);
  }

  private void HandleOnLockboxOpen(bool p_success, LockboxOpenResponse p_response)
  {
    if (p_success)
    {
      // The box is removed only on success, so a failed open leaves the stack unchanged.
      PlayerLockbox currentPlayerLockbox = m_lockboxStack.Pop();
      m_previouslyOpenedPlayerLockboxIds.Add(currentPlayerLockbox.ItemId);
      m_currentLockboxGameItem = (LockboxGameItem)currentPlayerLockbox.BaseGameItem;
      GameItem gameItem = GameItemContainer.Instance.GetGameItem(p_response.PrizeGameId);
      m_currentPrize = new LockboxPrizeInfo();
      m_currentPrize.Item       = gameItem;
      m_currentPrize.PrizeName  = gameItem.ItemName;
      m_currentPrize.Period     = p_response.Period;
      m_currentPrize.Quality    = gameItem.Quality;
      m_currentPrize.LockboxType= m_currentLockboxGameItem.Type;
      m_currentPrize.PrizeType  = LockboxPrizeType.Item;
      
      // The texture loads asynchronously; the prize is shown only in PrizeTextureWasLoaded.
      TextureLoader.Instance.GetTexture(m_currentPrize.GetPrizeTextureUrl(), TextureLoader.ImageFileFormat.Png, PrizeTextureWasLoaded);
      // Refreshes user info, which can lead to an item sync.
      PlatformManager.Instance.UpdateUserInfo();
    }
    else
    {
      QCApplication.Instance.UI.Modal.ErrorHandling.DisplayError(ErrorHandlingModalController.ErrorType.CannotProcessPurchase, NGUILocalization.Localize("lockbox_open_request_failed"));
      ForceClose();
    }
  }

  private void PrizeTextureWasLoaded(string p_name, Texture2D p_texture)
  {
    // Callbacks for any other URL, such as a load for an earlier prize, are ignored.
    if (p_name.Equals(m_currentPrize.GetPrizeTextureUrl()))
    {
      m_currentPrize.PrizeBigTexture = p_texture;
      m_view.ShowPrize(m_currentPrize);
    }
  }

  public void VerifyDailyAndLastSession()
  {
    CheckAvailableLockboxes();

    // With no unopened boxes the popup is not shown.
    if(!HasMoreLockboxesToOpen()) return;

    m_currentLockboxGameItem = (LockboxGameItem)m_lockboxStack.Peek().BaseGameItem;
    m_view.SetupLockbox(m_currentLockboxGameItem);

    if (m_currentLockboxGameItem.Type  == LockboxType.Daily)
    {
      if (m_dailyAlreadyGiven)
      {
        return;
      }
      else
      {
        m_dailyAlreadyGiven = true;
        m_view.OpenDaily();
      }
    }
    else
    {
      m_view.OpenDirectly();
    }

  }  

  public void Buy(LockboxType p_lockbox)
  {
    // Looks the item up by the lowercased enum name, e.g. LockboxType.Daily gives "daily".
    GameItem item = GameItemContainer.Instance.GetGameItemByName(p_lockbox.ToString().ToLower());
    if (item != null)
    {
      Buy((LockboxGameItem)item);
    }
    else
    {
      Debug.LogError("[LockboxPopupController.Buy] Couldn't fetch Lockbox Game Item by name");
    }
  }

  public void Buy(PlayerLockbox p_lockbox)
  {
    Buy((LockboxGameItem)p_lockbox.BaseGameItem);
  }

  public void Buy(LockboxGameItem p_lockbox)
  {
    m_view.Show();
    
    m_currentLockboxGameItem = p_lockbox;
    // Clearing this sends a later RequestLockboxPurchase down the normal purchase path.
    m_earlyPurchaseLockboxGameItem = null;
    m_view.SetupLockbox(m_currentLockboxGameItem);
    m_view.SetLockboxScreen(LockboxPopupView.LockboxPopupScreen.Store);
  }
  
  public void UnlockByPoints(LockboxGameItem p_lockbox)
  {
   
    m_view.Show();

    m_currentLockboxGameItem = p_lockbox;
    m_view.SetupLockbox(m_currentLockboxGameItem);
    // The purchase is requested at once in the box's own currency. The flag is set after it, and
    // ShouldShowOpenAgain then returns false.
    RequestLockboxPurchase(false, p_lockbox.CurrencyType);
    m_isUnlockingByPoints = true;
  }

  public void EarlyPurchaseLockbox(LockboxGameItem p_lockbox)
  {
    m_view.Show();

    m_currentLockboxGameItem = p_lockbox;
    m_earlyPurchaseLockboxGameItem = p_lockbox;
    m_view.SetupLockbox(m_currentLockboxGameItem);
    // The store screen shows the early unlock price rather than the normal price.
    m_view.SetPrices((int)m_currentLockboxGameItem.GetEarlyUnlockBpPrice(), false);
    m_view.SetLockboxScreen(LockboxPopupView.LockboxPopupScreen.Store);
  }

  public void RequestLockboxPurchase(bool p_buyReopenLockbox, InGameCurrency p_currency = InGameCurrency.Platinum)
  {
    string itemId = m_currentLockboxGameItem.ItemId;
    // Early-purchase rules apply only when the stored item is the current one. With a discount, a
    // separate early request is sent; without one, the reopen item is bought instead.
    if(m_earlyPurchaseLockboxGameItem != null && m_earlyPurchaseLockboxGameItem.Equals(m_currentLockboxGameItem))
    {
      if(m_earlyPurchaseLockboxGameItem.HasEarlyUnlockDiscount())
      {
        RequestEarlyLockboxPurchase(p_currency);
        return;
      }
      else
      {
        itemId = m_earlyPurchaseLockboxGameItem.GetReopenLockboxGameItem().ItemId;
      }
    }

    // Stored for the open request that follows the purchase; a true value also replaces itemId
    // with the current item's reopen item.
    m_isOpenAgain = p_buyReopenLockbox;
    if (p_buyReopenLockbox)
    {
      itemId = m_currentLockboxGameItem.GetReopenLockboxGameItem().ItemId;
    }

    PlatformManager.Instance.PurchaseItem(itemId, p_currency);
  }

  public void RequestEarlyLockboxPurchase(InGameCurrency p_currency = InGameCurrency.Platinum)
  {
    PlatformManager.Instance.RequestLockboxEarlyPurchase(m_currentLockboxGameItem.ItemId, m_currentLockboxGameItem.CurrencyType, p_currency);
  }

  public bool HasMoreLockboxesToOpen()
  {
    return m_lockboxStack.Count > 0;
  }
  
  public void ClaimFinished()
  {
    // After a prize is claimed, the popup closes if the stack is empty; otherwise the view moves
    // to the next box.
    if (!HasMoreLockboxesToOpen())
    {
      m_view.Close();
    }
    else
    {
      m_view.ShowNextLockbox();
    }
  }

  //Called in playmaker (end of closing lockbox)
  public void LockboxCalloutAnimationFinished()
  {
    // Shows the new top box; this requires a non-empty stack.
    SetupNextLockbox();
  }

  public void LockboxSwitchFinished()
  {
    // Opens whichever box is now on top of the stack.
    OpenCurrentLockbox();
  }

  public int GetCurrentPrice()
  {
    // Boxes with a Platinum option report the early unlock price; all others report the cheapest
    // Credits option.
    if (!IsCurrentSoldByCredits())
    {
      return (int)m_currentLockboxGameItem.GetEarlyUnlockBpPrice();
    }
    else
    {
      return GameItemUtils.GetPriceModel(m_currentLockboxGameItem).GetCheapestPurchaseOption(InGameCurrency.Credits);
    }
  }

  public bool IsCurrentSoldByCredits()
  {
    int credits = GameItemUtils.GetPriceModel(m_currentLockboxGameItem).GetCheapestPurchaseOption(InGameCurrency.Platinum);
    // A result above -1 counts as a Platinum purchase option, e.g. -1 means sold by credits.
    if(credits > -1)
    {
      return false;
    }
    else
    {
      return true;
    }
  }

  private void SetupNextLockbox()
  {
    m_currentLockboxGameItem = (LockboxGameItem)m_lockboxStack.Peek().BaseGameItem;
    m_view.SetupLockbox(m_currentLockboxGameItem);
  }
  
  private void CheckAvailableLockboxes()
  {
    // Reset on every rebuild of the stack.
    GoToShopWhenClosed = false;
    m_currentLockboxes = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerLockbox>();
    
    // A fresh stack is filled in list order, so the last unopened entry ends up on top; e.g. [A,
    // B, C] with A opened pushes B then C, and C is on top.
    m_lockboxStack = new Stack<PlayerLockbox>();
    for (int i = 0; i < m_currentLockboxes.Count; i++)
    {
      if(!m_previouslyOpenedPlayerLockboxIds.Contains(m_currentLockboxes[i].ItemId))
      {
        m_lockboxStack.Push(m_currentLockboxes[i]);
      }
    }
  }

  public bool ShouldShowOpenAgain()
  {
    // False while an unlock by points is in progress; OnViewDisabled clears that state.
    return !m_isUnlockingByPoints;
  }
  
  public void ForceClose()
  {
    // Hides both the popup and the box model.
    m_view.Hide();
    m_view.ForceHideBox();
  }

  //*******************************************
  // Test
  //********************************************

  IEnumerator TestReceivePrizeRoutine()
  {
    // Test routine that shows a prize with only a name after three seconds.
    yield return new WaitForSeconds(3f);
    LockboxPrizeInfo info = new LockboxPrizeInfo();
    info.PrizeName = "crboost";
    m_view.ShowPrize(info);
  }

  private LockboxPrizeInfo GetDummyRareInfo()
  {
    LockboxPrizeInfo info = new LockboxPrizeInfo();
    info.Quality = ItemQuality.Legendary;
    info.PrizeType = LockboxPrizeType.Item;
    info.PrizeName = "xpboost";
    return info;
  }

  private LockboxPrizeInfo[] GetDummyArray()
  {
    List<LockboxPrizeInfo> list = new List<LockboxPrizeInfo>();

    LockboxPrizeInfo info = new LockboxPrizeInfo();
    info.Quality = ItemQuality.Legendary;
    info.PrizeType = LockboxPrizeType.Credit;
    info.PrizeName = "xpboost";
    list.Add(info);
    list.Add(info);
    // The same instance is added four times, so every entry shares these field values.
    info.Quality = ItemQuality.Legendary;
    list.Add(info);
    info.Quality = ItemQuality.Legendary;
    list.Add(info);

    return list.ToArray();
  }

  private void CheckAvailableLockboxesTest()
  {
    m_currentLockboxes = new List<PlayerLockbox>();
    PlayerLockbox testLockbox = new PlayerLockbox();
    m_currentLockboxes.Add(testLockbox);
    m_currentLockboxes.Add(testLockbox);
    // SetupNextLockbox reads m_lockboxStack, not the list filled above.
    SetupNextLockbox();
    m_view.Show();
  }

  public void SetDynamicLockbox(DynamicLockboxConfigComponent p_config)
  {
    // A null config is only logged, and the view is left unchanged.
    if (p_config != null)
    {
      m_view.CreateDynamicLockboxModel(p_config.BoxObject, p_config.BoxType, p_config.AudioGroup);
      m_view.AddHoverTrigger(p_config.Hover);
    }
    else
    {
      Debug.LogError("[LockboxPopupController.SetDynamicLockbox] DynamicLockboxConfigComponent was null!");
    }
  }
}
