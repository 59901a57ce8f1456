/*
 * Builds the data for the end-of-match lockbox screen. On Awake it records the room's level
 * bracket, maps each lockbox type to its game item, and starts loading two event background
 * textures. When the view is enabled, it turns each type's balance before and after the match into
 * card data. The view runs the cards and calls Unlock and Buy, which pass the item to the lockbox
 * popup. FinishedPopup tells the view that a popup has closed.
 */
using System;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.platform;
using UnityEngine;

public class EndLockboxesController : BallisticScreenController
{
    protected EndLockboxesView m_view { get { return base.m_view as EndLockboxesView; } }

    protected override string Path { get { return "endboard_lockboxes"; } }

    private Dictionary<LockboxType, LockboxGameItem> m_lockboxTypes;

    private int m_lastMatchBracket;

	protected override void Awake()
	{
		base.Awake();
        // The bracket is read before CacheDynamicBg so that the texture URLs carry the bracket
        // suffix; CacheLockboxGameItems reads the room bracket again on its own.
        m_lastMatchBracket = NetworkManager.networkManager.roomController.CurrentRoomInfo.LevelBracket;
        CacheLockboxGameItems();
		CacheDynamicBg();
	}

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        ConfigureCards();

        m_view.StartAnimation();
    }

	public LockboxCardInfo GetCardInfo(LockboxType p_type)
	{
		LockboxGameItem lootboxGameItem = GetLockboxItem(p_type);

		InGameCurrency currency = lootboxGameItem.CurrencyType;
		// Points gained this match are the wallet balance minus the balance recorded at game end;
		// for example, 80 before and 130 now gives 50. All long values are cast to int for the
		// card.
		long oldAmount = BaseGameMode.GameEndData.GetPreviousAmountForCurrent(currency);
		long newAmount = UserProfile.Instance.UserData.Wallet.GetCurrency(currency);
		long diff = newAmount - oldAmount;

		var neededScore = (int)lootboxGameItem.GetCurrencyPrice();
		var earlyUnlockPrice = (int)lootboxGameItem.GetEarlyUnlockBpPrice();

		return new LockboxCardInfo((int)oldAmount, neededScore, earlyUnlockPrice, (int)diff, lootboxGameItem);
	}

	private void ConfigureCards()
	{
		Dictionary<LockboxType, LockboxCardInfo> cardInfos = new Dictionary<LockboxType, LockboxCardInfo>();

		LockboxCardInfo advancedCardInfo = GetCardInfo(LockboxType.Advanced);

		LockboxCardInfo eliteCardInfo = GetCardInfo(LockboxType.Elite);

		LockboxCardInfo legendaryCardInfo = GetCardInfo(LockboxType.Legendary);

		cardInfos.Add(LockboxType.Advanced, advancedCardInfo);
		cardInfos.Add(LockboxType.Elite, eliteCardInfo);
		cardInfos.Add(LockboxType.Legendary, legendaryCardInfo);

		if (SeasonManager.Instance.LastMatchWasEventMatch())
		{
			var eventCardInfo = GetCardInfo(LockboxType.Event);
			cardInfos.Add(LockboxType.Event, eventCardInfo);
		}

		// The Advanced card's gain is shown as this match's points. The Event entry is added only
		// after an event match, and that is how the view decides whether to show the event card.
		m_view.Setup(cardInfos, advancedCardInfo.PointsReceived);
	}



	public void Unlock(LockboxGameItem p_item)
	{
		QCApplication.Instance.UI.LockboxPopup.UnlockByPoints(p_item);
	}

	#region Dynamic
	private void CacheDynamicBg(bool p_secondary = false)
	{
        TextureLoader.Instance.GetTexture(GetEventLockboxTextureUrl(SeasonManager.Instance.GetCurrentEventName(), "_lockbox_top"), TextureLoader.ImageFileFormat.Png, OnDynamicLockboxTextureLoaded);
		TextureLoader.Instance.GetTexture(GetEventLockboxTextureUrl(SeasonManager.Instance.GetCurrentEventName(), "_lockbox_bottom"), TextureLoader.ImageFileFormat.Png, OnDynamicLockboxTextureLoaded);
	}

	public void OnDynamicLockboxTextureLoaded(string p_name, Texture2D p_texture)
	{
		// this == null uses Unity's overloaded equality, so a callback that arrives after this
		// object is destroyed, or that brings no texture, is ignored.
		if (this == null || this.gameObject == null || p_texture == null)
		{
			return;
		}

		// The returned name is matched against the same URLs that CacheDynamicBg requested, so
		// both must be built from the same event name and bracket.
		if (p_name.Equals(GetEventLockboxTextureUrl(SeasonManager.Instance.GetCurrentEventName(), "_lockbox_top")))
		{
			m_view.SetDynamicBgTop(p_texture);
		}
		else if (p_name.Equals(GetEventLockboxTextureUrl(SeasonManager.Instance.GetCurrentEventName(), "_lockbox_bottom")))
		{
			m_view.SetDynamicBgBottom(p_texture);
		}
	}

	public string GetEventLockboxTextureUrl(string p_eventName, string p_imageName)
	{
        string bracketTag = string.Empty;

        // Example: bracket 2 with an event that has several lockboxes gives
        // events/<event>/_lockbox_top_2; bracket 0 or a single-lockbox event drops the suffix.
        if(m_lastMatchBracket > 0 && SeasonManager.Instance.EventHasMultipleLockboxes())
        {
            bracketTag = "_" + m_lastMatchBracket;
        }

        return string.Format("{0}/{1}/{2}{3}", "events", p_eventName, p_imageName, bracketTag);
	}
	#endregion

	private void CacheLockboxGameItems()
	{
		m_lockboxTypes = new Dictionary<LockboxType, LockboxGameItem>();

		var lockboxItems = GameItemContainer.Instance.GetItemsOfType<LockboxGameItem>();

        // Regular lockboxes are kept only if their permanent price in their own currency is
        // positive. Event lockboxes are kept only if an event is active, the item belongs to it,
        // and it is the item for the room's bracket. Dictionary.Add throws if two kept items share
        // a Type.
        for (int i = 0; i < lockboxItems.Count; i++)
        {
            if (lockboxItems[i].CurrencyType == InGameCurrency.LockboxCurrency1 ||
                lockboxItems[i].CurrencyType == InGameCurrency.LockboxCurrency2 ||
                lockboxItems[i].CurrencyType == InGameCurrency.LockboxCurrency3)
            {
                var priceModel = GameItemUtils.GetPriceModel(lockboxItems[i]);
                var purchaseOption = priceModel.GetPermanentPurchaseOption();
                var lockboxPrice = purchaseOption.GetPriceForCurrency(lockboxItems[i].CurrencyType);

                if (lockboxPrice > 0)
                {
                    m_lockboxTypes.Add(lockboxItems[i].Type, lockboxItems[i]);
                }
            }
            else if (lockboxItems[i].CurrencyType == InGameCurrency.LockboxEventCurrency || lockboxItems[i].CurrencyType == InGameCurrency.LockboxEventCurrency2)
            {
                if (SeasonManager.Instance.EventActive() && SeasonManager.Instance.GetEventLockboxItemIds().Contains(lockboxItems[i].ItemId))
                {
                    int bracket = NetworkManager.networkManager.roomController.CurrentRoomInfo.LevelBracket;

                    if (lockboxItems[i].ItemId.Equals(SeasonManager.Instance.GetEventLockboxItemIdByBracket(bracket)))
                    {
                        m_lockboxTypes.Add(lockboxItems[i].Type, lockboxItems[i]);
                    }
                }
            }
        }
	}

	public LockboxGameItem GetLockboxItem(LockboxType p_type)
	{
		if (m_lockboxTypes.ContainsKey(p_type))
		{
			return m_lockboxTypes[p_type];
		}

		// An unregistered type logs an error and falls back to the first lockbox item, so a card
		// can still be built.
		Debug.LogError("[EndLockboxes.GetLockboxItem] Lockboxtype not registered in GameItem dictionary!");
		return GameItemContainer.Instance.GetItemsOfType<LockboxGameItem>()[0];
	}

	public void Buy(LockboxGameItem p_item)
	{
		QCApplication.Instance.UI.LockboxPopup.EarlyPurchaseLockbox(p_item);
	}

	public void FinishedPopup()
	{
		m_view.FinishedUnlocking();
	}
}
