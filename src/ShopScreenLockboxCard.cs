/*
 * Shop card for lockboxes and lockbox bundles. SetGameItem replaces the base version: it sets
 * prices, then takes a single-lockbox or bundle path by adapter type, each with its own visible
 * block, title, color and background. Single lockboxes get a lockbox icon or, for weapon-store
 * items with a rare weapon prize, that weapon's icon; bundles show an amount multiplier. Title and
 * color always go to both title labels.
 */
using System;
using UnityEngine;
using com.branevia.ballistic.model.item.game;

using Branevia.Ballistic.Presentation.Tools;
using Branevia.Ballistic.Presentation.View;

using Branevia.Ballistic.Presentation.Adapter;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.item.game.weapon;

public class ShopScreenLockboxCard : ShopScreenCard
{
    [SerializeField]
    private GameObject m_goOnlyOne;

    [SerializeField]
    private GameObject m_goBundle;

    [SerializeField]
    private UISprite m_background;

    [SerializeField]
    private UILabel m_multiplier;

    [SerializeField]
    private UILabel m_bundleTitle;

    [SerializeField]
    private DynamicIconComponent m_dynamicIcon;

    [SerializeField]
    private DynamicIconComponent m_dynamicWeaponIcon;

    public override void SetGameItem(IItemAdapter p_gameItem)
    {
        m_gameItem = p_gameItem;

        // Both blocks start hidden so a reused card shows only the block for the new item.
        m_goOnlyOne.SetActive(false);
        m_goBundle.SetActive(false);

        // Credits come first because SetCreditPrice can show the platinum block again; hiding it
        // afterwards is what holds.
        SetCreditPrice(m_gameItem.GetCheapestPrice(com.branevia.platform.InGameCurrency.Credits));
        int platinumPrice = m_gameItem.GetCheapestPrice(com.branevia.platform.InGameCurrency.Platinum);

        // A platinum price of -1 or lower hides the platinum block instead of showing a number.
        if (platinumPrice > -1)
        {
            SetPlatinumPrice(platinumPrice);
        }
        else
        {
            ShowPlatinumPrice(false);
        }

        // A single lockbox is titled from the game item's name; a bundle is titled by its lockbox
        // type.
        if (p_gameItem is ILockboxAdapter)
        {
            m_goOnlyOne.SetActive(true);
            ILockboxAdapter lockboxAdapter = p_gameItem as ILockboxAdapter;
            string typeString = lockboxAdapter.GetLockboxType().ToString().ToLower();

            SetTitleColor(lockboxAdapter.GetLockboxType());

            SetTitle(NGUILocalization.Localize("item_" + p_gameItem.GetGameItem().ItemName + "_name"));

            // Background sprite is "shop_weapon_slot_" plus the lowercased lockbox type name.
            SetBackground(string.Format("shop_weapon_slot_{0}", typeString));

            if (m_dynamicIcon != null)
            {
                SetIcon(p_gameItem);
            }

            if (m_dynamicWeaponIcon != null)
            {
                // The weapon icon replaces the lockbox icon only when the item is flagged for the
                // weapon store and its rare prize holds a weapon; otherwise the lockbox icon is
                // shown.
                if (p_gameItem.GetGameItem().IsUIStateSet(UIState.DisplayOnWeaponStore))
                {
                    DropChance dropChance = (((LockboxGameItem)p_gameItem.GetGameItem()).GetRarePrize());
                    Weapon weaponLockboxItem = dropChance == null ? null : dropChance.GetWeaponLockboxItem();

                    // If no rare weapon prize is found, the lockbox icon is shown instead.
                    if (weaponLockboxItem != null)
                    {
                        m_dynamicWeaponIcon.gameObject.SetActive(true);
                        m_dynamicIcon.gameObject.SetActive(false);
                        m_dynamicWeaponIcon.SetWeaponTexture(weaponLockboxItem.ItemModel, weaponLockboxItem.SkinName);
                    }
                    else
                    {
                        m_dynamicWeaponIcon.gameObject.SetActive(false);
                        m_dynamicIcon.gameObject.SetActive(true);
                    }
                }
                else
                {
                    m_dynamicWeaponIcon.gameObject.SetActive(false);
                    m_dynamicIcon.gameObject.SetActive(true);
                }
            }
        }
        else if (p_gameItem is ILockboxBundleAdapter)
        {
            m_goBundle.SetActive(true);
            ILockboxBundleAdapter lockboxAdapter = p_gameItem as ILockboxBundleAdapter;
            string typeString = lockboxAdapter.GetLockboxType().ToString().ToLower();

            SetTitleColor(lockboxAdapter.GetLockboxType());

            SetTitle(NGUILocalization.Localize("lockboxes_" + typeString + "_pack"));

            // Example: an amount of 1000 shows as "1,000x" under an English culture.
            SetMultiplier(lockboxAdapter.GetLockboxAmount());

            SetBackground(string.Format("shop_weapon_slot_{0}", typeString));

            // Only one bundle entry is shown; more are logged as a warning.
            if (lockboxAdapter.GetDictionaryCount() > 1)
            {
                //Multiple items in dictionary
                Debug.LogWarning("ShopScreenLockboxCard::SetGameItem Bundle Count is not supported by view: "
                    + lockboxAdapter.GetDictionaryCount());
            }
        }
        else
        {
            // Other adapters keep both blocks hidden, with prices already set.
            Debug.LogError("ShopScreenLockboxCard::SetGameItem GameItem is not a LockboxGameItem.");
        }
    }

    /// <summary>
    /// Both title labels get the active color mapped for the lockbox type.
    /// </summary>
    private void SetTitleColor(LockboxType p_type)
    {
        if (m_title)
        {
            m_title.color = ColorMapper.Instance.GetLockboxColors(p_type).ActiveColor;
        }

        if (m_bundleTitle)
        {
            m_bundleTitle.color = ColorMapper.Instance.GetLockboxColors(p_type).ActiveColor;
        }
    }

    /// <summary>
    /// Also writes the bundle title, so both labels read the same upper-case text.
    /// </summary>
    protected override void SetTitle(string p_string)
    {
        base.SetTitle(p_string);
        if (m_bundleTitle)
        {
            m_bundleTitle.text = p_string.ToUpper();
        }
    }

    private void SetBackground(string p_sprite)
    {
        m_background.spriteName = p_sprite;
    }

    private void SetMultiplier(int p_int)
    {
        m_multiplier.text = string.Format("{0}x", p_int.ToString("N0"));
    }

    private void SetIcon(IItemAdapter p_gameItem)
    {
        LockboxGameItem item = (LockboxGameItem)p_gameItem.GetGameItem();
        // A failsafe icon is set per lockbox type, then the texture path uses the lowercased item
        // name and the background follows item quality.
        m_dynamicIcon.SetFailsafe(ColorMapper.Instance.GetLockboxIcon(item.Type).Icon);

        m_dynamicIcon.SetTexture("lockbox_icons/lockbox_icon_" + item.ItemName.ToLower());

        m_dynamicIcon.SetBgSprite(item.Quality, false);
    }
}
