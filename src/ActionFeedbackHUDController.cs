/*
 * Turns match events and the local character's state into HUD feedback on the action-feedback
 * view. Awake subscribes to live and cached weapon-boost notifications and to the player-scored
 * signal, and OnDestroy removes the same three handlers, so the two lists must stay matched. Each
 * handler does nothing until a local character exists, then passes the team, names and a
 * percentage or score to the view. While the screen is visible, Update asks the game controller
 * once to fire any boosts cached earlier. It then refreshes the low-ammo, no-ammo and invincible
 * indicators every frame.
 */
using UnityEngine;

public class ActionFeedbackHUDController : BallisticScreenController
{
    /// <summary>
    /// Set after the first visible Update, so cached boosts are requested at most once per
    /// controller instance.
    /// </summary>
    private bool m_checkedForBoosts;

    protected override string Path { get { return "_hud_action_feedback"; } }
    /// <summary>
    /// Hides the base view field behind the concrete view type; the `as` cast gives null if the
    /// base view is of another type.
    /// </summary>
    protected new ActionFeedbackHUDView m_view { get { return base.m_view as ActionFeedbackHUDView; } }

    protected override void Awake()
    {
        base.Awake();
        NetworkManager.networkManager.gameController.onWeaponBoostNotification += OnWeaponBoostNotification;
        NetworkManager.networkManager.gameController.onCachedWeaponBoostNotification += OnCachedWeaponBoostNotification;
        Ballistic.Signalling.Signal<Ballistic.Signals.Match.OnPlayerScoredData>.AddListener(HandleOnPlayerScored);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        NetworkManager.networkManager.gameController.onWeaponBoostNotification -= OnWeaponBoostNotification;
        NetworkManager.networkManager.gameController.onCachedWeaponBoostNotification -= OnCachedWeaponBoostNotification;
        Ballistic.Signalling.Signal<Ballistic.Signals.Match.OnPlayerScoredData>.RemoveListener(HandleOnPlayerScored);
    }

    private void OnWeaponBoostNotification(WeaponBoost p_boost)
    {
        if (LocalCharacter.Instance)
        {
            // Stays empty when the owner is not in the clients table, so the notice is still
            // shown, just without a name.
            string ownerNickname = string.Empty;
            if (NetworkManager.networkManager.gameController.clients.ContainsKey(p_boost.OwnerId))
            {
                GameClient client = NetworkManager.networkManager.gameController.clients[p_boost.OwnerId];
                ownerNickname = client.nickname;
            }
            // The per-type bonus fraction from the first WeaponInfoSettings entry is scaled to
            // percent: a fraction of 0.05 becomes 5, and a BonusValue of 3 then shows as 15 after
            // rounding.
            float bonus = com.branevia.platform.SettingsContainer.Instance.GetSettingsOfType<com.branevia.ballistic.model.settings.WeaponInfoSettings>()[0].GetWeaponBonusInfo(p_boost.BonusType) * 100;
            // A live boost carries a single owner name, so the name quantity passed is 1, matching
            // the argument the cached path takes from GetNameQuantity.
            m_view.NotifyBoost(LocalCharacter.Instance.team, ownerNickname, Mathf.RoundToInt(p_boost.BonusValue * bonus), 1);
        }
    }

    private void OnCachedWeaponBoostNotification(CachedWeaponBoostInformation p_boosts)
    {
        if (LocalCharacter.Instance)
        {
            // Cached boosts are grouped by type, so each type yields one notice with its combined
            // names, summed count and number of names.
            System.Collections.Generic.List<WeaponBoost.Type> boostTypes = p_boosts.GetBoostTypes();
            for (int i = 0; i < boostTypes.Count; i++)
            {
                float bonus = com.branevia.platform.SettingsContainer.Instance.GetSettingsOfType<com.branevia.ballistic.model.settings.WeaponInfoSettings>()[0].GetWeaponBonusInfo(boostTypes[i]) * 100;
                m_view.NotifyBoost(LocalCharacter.Instance.team, p_boosts.GetNames(boostTypes[i]), Mathf.RoundToInt(p_boosts.GetCounts(boostTypes[i]) * bonus), p_boosts.GetNameQuantity(boostTypes[i]));
            }
            // The cache is cleared after display so the same boosts are not announced a second
            // time.
            NetworkManager.networkManager.gameController.ClearCachedBoostInformation();
        }
    }

    private void HandleOnPlayerScored(Ballistic.Signals.Match.OnPlayerScoredData p_data)
    {
        if (LocalCharacter.Instance != null)
        {
            m_view.NotifyScore(LocalCharacter.Instance.team, p_data.Event, p_data.Points, p_data.KillStreakAmount);
        }
    }

    private void Update()
    {
        if (!IsVisible)
        {
            return;
        }
        // Done on the first visible frame rather than in Awake, so cached boosts are requested
        // only once the HUD can show them.
        if (!m_checkedForBoosts)
        {
            if (NetworkManager.networkManager.gameController.HasCachedBoosts)
            {
                NetworkManager.networkManager.gameController.FireCachedBoostInformation();
            }
            m_checkedForBoosts = true;
        }

        if (LocalCharacter.Instance)
        {
            WeaponController weapon = LocalCharacter.Instance.currentWeapon;
            // Melee, explosive and melee-special weapons have no ammo display, so the else branch
            // hides both warnings for them.
            if (weapon != null && weapon.generalWeaponData.weaponType != com.branevia.ballistic.model.item.game.WeaponType.MeleeWeapon
                && weapon.generalWeaponData.weaponType != com.branevia.ballistic.model.item.game.WeaponType.Explosive
                && weapon.generalWeaponData.weaponCategory != com.branevia.ballistic.model.item.game.weapon.WeaponCategory.MeleeSpecial)
            {
                // While the character is dead, the ammo warnings keep whatever state they last
                // had.
                if (!LocalCharacter.Instance.isDead)
                {
                    // No-ammo needs both reserve and magazine at zero; an empty magazine with
                    // reserve left falls through to the low-ammo case.
                    if (weapon.shootController.TotalRemainingAmmo == 0 && weapon.shootController.MagazineRemainingAmmo == 0)
                    {
                        m_view.HideLowAmmo();
                        m_view.ShowNoAmmo();
                    }
                    else if (weapon.shootController.MagazineRemainingAmmo <= weapon.shootController.shootData.magazineSize * 0.2f)
                    {
                        // Low ammo means the magazine holds at most 20% of its size: with a
                        // 30-round magazine, 6 or fewer rounds trigger it.
                        m_view.ShowLowAmmo();
                        m_view.HideNoAmmo();
                    }
                    else
                    {
                        m_view.HideLowAmmo();
                        m_view.HideNoAmmo();
                    }
                }
            }
            else
            {
                m_view.HideLowAmmo();
                m_view.HideNoAmmo();
            }
            // The invincible indicator follows the timer every frame and is shown while any time
            // remains.
            if (LocalCharacter.Instance.invincibleTimer > 0)
            {
                m_view.ShowInvincible();
            }
            else
            {
                m_view.HideInvincible();
            }
        }
    }
}
