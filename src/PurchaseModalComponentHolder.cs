/*
 * Serializable holder, not a component, for the twelve PurchaseModalComponent panels of a purchase
 * dialog, so that one panel shows at a time. Every public Set method routes through
 * SetupContainer, which first hides every other panel, then activates the chosen one and fills its
 * sprite and labels. SetNone hides them all. Most methods pass a sprite name and a display text;
 * SetLevel, SetUpSell and SetXPTransfer pass no sprite, and SetSubscription uses the overload that
 * also fills the high and low labels.
 */
using System;
using UnityEngine;

[System.Serializable ]
public class PurchaseModalComponentHolder 
{

	[SerializeField]
	private PurchaseModalComponent m_heroContainer;
	
	[SerializeField]
	private PurchaseModalComponent m_loadoutContainer;

	[SerializeField]
	private PurchaseModalComponent m_respecContainer;
	
	[SerializeField]
	private PurchaseModalComponent m_skillContainer;
	
	[SerializeField]
	private PurchaseModalComponent m_weaponContainer;
	
	[SerializeField]
	private PurchaseModalComponent m_levelContainer;

	[SerializeField]
	private PurchaseModalComponent m_XPBoostContainer;
	
	[SerializeField]
	private PurchaseModalComponent m_CreditBoostContainer;

	[SerializeField]
	private PurchaseModalComponent m_SubscriptionContainer;

	[SerializeField]
	private PurchaseModalComponent m_heroUnlockContainer;

	[SerializeField]
	private PurchaseModalComponent m_bundleContainer;

	[SerializeField]
	private PurchaseModalComponent m_xpTransferContainer;

	public void SetNone()
	{
		DeactivateAllContainers();
	}

	public void SetHero(string p_heroSpriteName, string p_heroName)
	{
		SetupContainer(m_heroContainer, p_heroSpriteName, p_heroName);
	}

	public void SetLoadout(string p_loadoutSpriteName, string p_loadoutName)
	{
		SetupContainer(m_loadoutContainer, p_loadoutSpriteName, p_loadoutName);
	}

	public void SetRespec(string p_respecSpriteName, string p_respecName)
	{
		SetupContainer(m_respecContainer, p_respecSpriteName, p_respecName);
	}

	public void SetSkill(string p_skillSpriteName, string p_skillName)
	{
		SetupContainer(m_skillContainer, p_skillSpriteName, p_skillName);
	}

	public void SetCreditBoost(string p_CreditSpriteName, string p_CreditName)
	{
		SetupContainer(m_CreditBoostContainer, p_CreditSpriteName, p_CreditName );
	}

	public void SetSubscription(string p_name, string p_duration, string p_fullName)
	{
		SetupContainer(m_SubscriptionContainer, p_name, p_duration, p_fullName );
	}

	public void SetXPBoost(string p_XPSpriteName, string p_XPName)
	{
		SetupContainer(m_XPBoostContainer, p_XPSpriteName, p_XPName );
	}

	public void SetWeapon(string p_weaponSpriteName, string p_weaponName)
	{
		SetupContainer(m_weaponContainer, p_weaponSpriteName, p_weaponName);
	}

	/// <summary>
	/// Passing null as sprite leaves the level panel's sprite as it was, since SetupContainer skips
	/// empty sprite names.
	/// </summary>
	public void SetLevel(string p_levelPurchaseInformation)
	{
		SetupContainer(m_levelContainer, null, p_levelPurchaseInformation);
	}

    /// <summary>
    /// The item model is treated as a localization key, so the panel shows the translated text
    /// rather than the raw model string.
    /// </summary>
    public void SetUpSell(string p_itemModel)
    {
        SetupContainer(m_bundleContainer, null, NGUILocalization.Localize(p_itemModel));
    }

	public void SetHeroUnlock(string p_heroUnlockSpriteName, string p_heroUnlockSpriteInformation)
	{
		SetupContainer(m_heroUnlockContainer, p_heroUnlockSpriteName, p_heroUnlockSpriteInformation);
	}

	/// <summary>
	/// The amount is shown as plain digits: 1500 becomes "1500", with no grouping or localization.
	/// </summary>
	public void SetXPTransfer(int p_amount)
	{
		SetupContainer(m_xpTransferContainer, null, p_amount.ToString());
	}

	/// <summary>
	/// Hiding the other panels comes first so that switching from one purchase type to another
	/// never leaves two panels visible.
	/// </summary>
	private void SetupContainer(PurchaseModalComponent p_container, string p_spriteName, string p_itemName)
	{
		// Deactivate other containers
		DeactivateAllContainersBut(p_container);

		// Validate valid container
		if(p_container == null)
		{
			// The other panels are already hidden at this point, so an unassigned target leaves no
			// panel visible at all.
			return;
		}

		// Activate and set visuals
		p_container.Activate();

		// A null or empty sprite name keeps whatever sprite the panel showed before, and the
		// pixel-perfect resize is skipped too.
		if(!string.IsNullOrEmpty(p_spriteName))
		{
			p_container.SpriteName = p_spriteName;
			p_container.SetScale();
		}

		// The item name is always written, even when null, replacing the previous text.
		p_container.ItemName = p_itemName;
	}

	/// <summary>
	/// Subscription variant: p_name serves both as the sprite name, lowercased, and as the
	/// localization key for the high label, in its original case. Example: "Gold" gives sprite
	/// "gold" and the high label Localize("Gold"), with the duration in the low label and the full
	/// name as item name.
	/// </summary>
	private void SetupContainer(PurchaseModalComponent p_container, string p_name, string p_duration, string p_fullName)
	{
		// Deactivate other containers
		DeactivateAllContainersBut(p_container);
		
		// Validate valid container
		if(p_container == null)
		{
			return;
		}
		
		// Activate and set visuals
		p_container.Activate();
		
		if(!string.IsNullOrEmpty(p_name))
		{
			p_container.SpriteName = p_name.ToLower();
			p_container.SetScale();
		}
		
		p_container.ItemName = p_fullName;
		p_container.HighLabel = NGUILocalization.Localize(p_name);
		p_container.LowLabel = p_duration;
	}

	/// <summary>
	/// Panels are compared by reference. A null argument matches none of them, so every assigned
	/// panel is hidden, the same as DeactivateAllContainers.
	/// </summary>
	private void DeactivateAllContainersBut(PurchaseModalComponent p_container)
	{
		if(m_heroContainer != null && p_container != m_heroContainer)
		{
			m_heroContainer.Deactivate();
		}

		if(m_loadoutContainer != null && p_container != m_loadoutContainer)
		{
			m_loadoutContainer.Deactivate();
		}

		if(m_respecContainer != null && p_container != m_respecContainer)
		{
			m_respecContainer.Deactivate();
		}

		if(m_skillContainer != null && p_container != m_skillContainer)
		{
			m_skillContainer.Deactivate();
		}
		
		if(m_weaponContainer != null && p_container != m_weaponContainer)
		{
			m_weaponContainer.Deactivate();
		}

		if(m_levelContainer != null && p_container != m_levelContainer)
		{
			m_levelContainer.Deactivate();
		}
		
		if(m_heroUnlockContainer != null && p_container != m_heroUnlockContainer)
		{
			m_heroUnlockContainer.Deactivate();
		}

		if(m_CreditBoostContainer != null && p_container != m_CreditBoostContainer)
		{
			m_CreditBoostContainer.Deactivate();
		}

		if(m_XPBoostContainer != null && p_container != m_XPBoostContainer)
		{
			m_XPBoostContainer.Deactivate();
		}

		if(m_SubscriptionContainer != null && p_container != m_SubscriptionContainer)
		{
			m_SubscriptionContainer.Deactivate();
		}

		if(m_bundleContainer != null && p_container != m_bundleContainer)
		{
			m_bundleContainer.Deactivate();
		}

		if(m_xpTransferContainer != null && p_container != m_xpTransferContainer)
		{
			m_xpTransferContainer.Deactivate();
		}
	}

	/// <summary>
	/// Any new panel field has to be added here and in DeactivateAllContainersBut as well, or it
	/// stays visible when another panel is shown or SetNone is called.
	/// </summary>
	private void DeactivateAllContainers()
	{
		if(m_heroContainer != null)
		{
			m_heroContainer.Deactivate();
		}
		
		if(m_loadoutContainer != null)
		{
			m_loadoutContainer.Deactivate();
		}
		
		if(m_respecContainer != null)
		{
			m_respecContainer.Deactivate();
		}
		
		if(m_skillContainer != null)
		{
			m_skillContainer.Deactivate();
		}
		
		if(m_weaponContainer != null)
		{
			m_weaponContainer.Deactivate();
		}
		
		if(m_levelContainer != null)
		{
			m_levelContainer.Deactivate();
		}
		
		if(m_heroUnlockContainer != null)
		{
			m_heroUnlockContainer.Deactivate();
		}
		
		if(m_CreditBoostContainer != null)
		{
			m_CreditBoostContainer.Deactivate();
		}
		
		if(m_XPBoostContainer != null)
		{
			m_XPBoostContainer.Deactivate();
		}

		if(m_SubscriptionContainer != null)
		{
			m_SubscriptionContainer.Deactivate();
		}

		if(m_bundleContainer != null)
		{
			m_bundleContainer.Deactivate();
		}

		if(m_xpTransferContainer != null)
		{
			m_xpTransferContainer.Deactivate();
		}
	}
}
