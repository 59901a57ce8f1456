/*
 * Holds one lockbox prize and turns it into display data: a localized description, weapon
 * category, class list and texture path. When Item is missing, IsWeapon looks it up from PrizeName
 * through GameItemContainer and stores it. Calling IsWeapon first therefore changes what
 * GetPrizeInfo and GetPrizeTextureUrl see. The description depends on whether Item is set, whether
 * it is a weapon, and on Period.
 */
using System;
using System.Linq;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;
using Branevia.Ballistic.Utils.Localization;
using com.branevia.ballistic.model.item.game.consumable;
using com.branevia.ballistic.model.settings.pricemodel;
using UnityEngine;


public class LockboxPrizeInfo
{
    public LockboxPrizeInfo()
    {
    }
    public ItemQuality Quality { get; set; }
    public LockboxPrizeType PrizeType { get; set; }
    public string PrizeName { get; set; }
    public PurchasePeriod Period { get; set; }
    public Texture2D PrizeBigTexture { get; set; }
    public GameItem Item { get; set; }
    public LockboxType LockboxType { get; set; }

    /// <summary>
    /// True only for Item-type prizes whose item is exactly Weapon, not a subclass. When Item is
    /// null, it is looked up by PrizeName and stored even if it is not a weapon. A failed lookup
    /// leaves Item null, so the next read looks it up again.
    /// </summary>
    public bool IsWeapon
    {
        get
        {
            if (this.PrizeType == LockboxPrizeType.Item)
            {
                if (this.Item != null)
                {
                    if (Item.GetType().Equals(typeof(com.branevia.ballistic.model.item.game.weapon.Weapon)))
                    {
                        return true;
                    }
                }
                else
                {
                    GameItem gameItem = GameItemContainer.Instance.GetGameItemByName(this.PrizeName);
                    if (gameItem != null)
                    {
                        this.Item = gameItem;
                        if (gameItem.GetType().Equals(typeof(com.branevia.ballistic.model.item.game.weapon.Weapon)))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }

    public string GetPrizeInfo()
    {
        // There are three cases. A weapon item fills "lockbox_weapon_prize" with duration, quality
        // and the uppercased name. Any other item fills "lockbox_other_prize" with its name and an
        // optional duration. With no Item, the name alone is used, plus a permanent tag for
        // permanent weapon sets.
        string s = "";
        if (this.Item != null)
        {
            if (this.IsWeapon)
            {
                string durationString = string.Empty;
                if (this.Period != null)
                {
                    // The period's localized string is used as a format, with Period.Duration as
                    // its argument. With no Period, the prize is labelled temporary.
                    durationString = string.Format(
                        NGUILocalization.Localize(PurchasePeriodUtils.GetPurchaseLocalizationString(this.Period))
                        , this.Period.Duration);
                }
                else
                {
                    durationString = NGUILocalization.Localize("lockbox_temporary_prize");
                }
                string qualityString = NGUILocalization.Localize(this.Quality.ToString().ToLower());
                string weaponNameString = NGUILocalization.Localize("item_" + PrizeName.ToString().ToLower() + "_name").ToUpper();
                s = string.Format(NGUILocalization.Localize("lockbox_weapon_prize"), durationString, qualityString, weaponNameString);
            }
            else
            {
                // Unlike the weapon branch, this name key is not lowercased.
                string prizeName = NGUILocalization.Localize("item_" + PrizeName + "_name");
                string durationString = string.Empty;
                // Credit prizes show no duration here, and the " - " separator is added only when
                // there is a duration.
                if (this.Period != null && !(this.Item is CreditPrize))
                {
                    durationString = " - " + string.Format(NGUILocalization.Localize(PurchasePeriodUtils.GetPurchaseLocalizationString(this.Period)), this.Period.Duration);
                }
                s = string.Format(NGUILocalization.Localize("lockbox_other_prize"), prizeName, durationString);
            }
        }
        else
        {
            // Item-type prizes use the item name key, and other prizes look up the lowercased
            // PrizeName itself. Either way the result is uppercased.
            string prizeName = NGUILocalization.Localize(this.PrizeName.ToString().ToLower()).ToUpper();
            if (this.PrizeType == LockboxPrizeType.Item)
            {
                prizeName = NGUILocalization.Localize("item_" + PrizeName.ToString().ToLower() + "_name").ToUpper();
            }

            if (this.Period != null && this.PrizeType == LockboxPrizeType.WeaponSet)
            {
                if (this.Period.Mode == PeriodMode.Permanent)
                {
                    string durationString = " - " + NGUILocalization.Localize("lockbox_permanent_prize");
                    prizeName = string.Format(NGUILocalization.Localize("lockbox_other_prize"), prizeName, durationString);
                }
            }
            s = prizeName;
        }

        return s;
    }

    public string WeaponCategory()
    {
        string s = string.Empty;
        // Uses is, so subclasses of Weapon count here, though they do not count in IsWeapon.
        if (this.Item is Weapon)
        {
            s = NGUILocalization.Localize(((Weapon)this.Item).Category.ToString().ToLower());
        }
        return s;
    }

    public string AvailableForClasses()
    {
        string s = NGUILocalization.Localize("menu_classes") + ": ";
        // Item must be set, since its type is read directly. Weapons usable by all heroes return
        // only the "all_classes" text, without the prefix; non-weapons return an empty string.
        if (this.Item.GetType().Equals(typeof(com.branevia.ballistic.model.item.game.weapon.Weapon)))
        {
            if (((Weapon)this.Item).IsAvailableForAllHeroes())
            {
                return NGUILocalization.Localize("all_classes");
            }
            s += LocalizationFacade.GetLocalizedHeroListForWeapon(this.Item as Weapon, false);
        }
        else
        {
            return string.Empty;
        }
        return s;
    }

    public string GetPrizeTextureUrl()
    {
        string url = this.PrizeName;
        // Names containing "credit" map to "credits" unless they also contain "boost". Otherwise
        // "bp" names map to "bp", and event tickets get the current event name appended after an
        // underscore. A weapon prize replaces all of this with its model-and-skin icon name.
        if (url.Contains("credit"))
        {
            if (!url.Contains("boost"))
            {
                url = "credits";
            }
        }
        else if (url.Contains("bp"))
        {
            url = "bp";
        }
        else if (url.Contains("event_tickets"))
        {
            url = url + "_" + SeasonManager.Instance.GetCurrentEventName();
        }
        if (this.IsWeapon)
        {
            url = "weapon_icon_" + this.Item.ItemModel + "_" + ((Weapon)this.Item).SkinName;
        }
        
        return "lockbox_prize_textures/" + url;
    }
}
