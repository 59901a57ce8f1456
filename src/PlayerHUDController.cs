/*
 * Keeps the player HUD's ammo, grenade, health, armor, team and equipment readouts in step with
 * the local character. Ammo is polled every visible frame, while health, team and gear are pushed
 * on game events. A hit on this client refreshes health, and a resupply refreshes health and ammo.
 * This client's spawn starts a routine that waits for a living local character before filling in
 * health, team and gear. The capture-point and minimap sub-views are looked up once in
 * InitializeView and only receive the team.
 */
using System.Collections;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

public class PlayerHUDController : BallisticScreenController {
    private CPModeHUDView m_cpHUDView;
    private MinimapHUDView m_minimapHUDView;

    protected override string Path {
        get {
            return "_hud_player";
        }
    }

    protected PlayerHUDView m_view {
        get {
            return base.m_view as PlayerHUDView;
        }
    }
    
    #region Initialization

    protected override void InitializeView() {
        base.InitializeView();
        // Both lookups use as-casts, so a missing or differently typed view leaves the field null,
        // which UpdateTeam checks before use.
        m_cpHUDView = GetView("_hud_capture_point") as CPModeHUDView;
        m_minimapHUDView = GetView("_hud_minimap") as MinimapHUDView;
    }

    #endregion
    
    #region Update

    private void UpdateAmmo() {
        if (LocalCharacter.Instance) {
            // Magazine and reserve counts are left unset for melee and explosive weapons.
            if (LocalCharacter.Instance.currentWeapon != null && LocalCharacter.Instance.currentWeapon.generalWeaponData.weaponType != WeaponType.MeleeWeapon && LocalCharacter.Instance.currentWeapon.generalWeaponData.weaponType != WeaponType.Explosive) {
                m_view.SetAmmo(LocalCharacter.Instance.currentWeapon.shootController.MagazineRemainingAmmo);
                m_view.SetClip(LocalCharacter.Instance.currentWeapon.shootController.TotalRemainingAmmo);
            }

            if (LocalCharacter.Instance.GrenadeWeapon != null) {
                m_view.SetGrenades(LocalCharacter.Instance.GrenadeWeapon.shootController.MagazineRemainingAmmo);
            }

            if (LocalCharacter.Instance.currentWeapon != null) {
                // Ammo numbers are hidden only for the MeleeSpecial category; other melee weapons
                // keep them enabled.
                m_view.EnableAmmoNumbers(LocalCharacter.Instance.currentWeapon.generalWeaponData.weaponCategory != com.branevia.ballistic.model.item.game.weapon.WeaponCategory.MeleeSpecial);
            }
        }
    }
    
    private IEnumerator UpdateHealthRoutine(FPSCharacter p_character) {
        // Waiting until end of frame delays the read until this frame's other updates have run, so
        // values changed later in the same frame are picked up.
        yield return new WaitForEndOfFrame();
        UpdateHealthImmediate(p_character);
    }

    private void UpdateHealthImmediate(FPSCharacter p_character) {
        // Values are scaled by 100 and rounded, e.g. energy 0.754 gives 75 and MaxEnergy 1.0 gives
        // 100.
        var health = Mathf.RoundToInt(p_character.energy*100);
        var armor = Mathf.RoundToInt(p_character.armor*100);

        var maxHealth = Mathf.RoundToInt(p_character.MaxEnergy*100);
        var maxArmor = Mathf.RoundToInt(p_character.MaxArmor*100);

        // Without special armor the armor reading is forced to 0, while the maximum is still sent.
        if(!p_character.currentLoadout.HasSpecialArmor()) {
            armor = 0;
        }

        m_view.SetHealth(health, maxHealth);
        m_view.SetArmor(armor, maxArmor);
    }

    
    private void UpdateHealth(FPSCharacter p_character) {
        StartCoroutine(UpdateHealthRoutine(p_character));
    }

    private void UpdateHealth() {
        if (LocalCharacter.Instance) {
            UpdateHealth(LocalCharacter.Instance);
        }
    }

    private void UpdateGear(GameLoadout p_loadout) {
        // Gear stays NoGear in every case; armor and ammo each switch between two types based on
        // the loadout.
        var armorType = ArmorType.NoArmor;
        var ammoType = AmmoType.Common;
        var gearType = HeroGear.NoGear;

        if(p_loadout.HasSpecialArmor()) {
            armorType = ArmorType.MediumArmor;
        }

        if(p_loadout.HasSpecialAmmo()) {
            ammoType = AmmoType.FullMetalJacket;
        }
        
        m_view.SetEquipment(armorType, ammoType, gearType);

       // The armor panel is shown only when the local character's current loadout has special
       // armor, matching the zeroed armor in UpdateHealthImmediate.
       if (!LocalCharacter.Instance.currentLoadout.HasSpecialArmor())
            m_view.SetArmorInfoVisible(false);
        else m_view.SetArmorInfoVisible(true);
    }

    private void UpdateGear() {
        if (LocalCharacter.Instance) {
            UpdateGear(LocalCharacter.Instance.currentLoadout);
        }
    }

    private void UpdateTeam(Team p_team) {
        m_view.SetTeam(p_team);
        if (m_cpHUDView) {
            m_cpHUDView.SetTeam(p_team);
        }

        if (m_minimapHUDView) {
            m_minimapHUDView.SetTeam(p_team);
        }
        
    }

    private void UpdateTeam() {
        if(LocalCharacter.Instance) {
            UpdateTeam(LocalCharacter.Instance.team);
        }
    }
    
    #endregion

    #region Event Handlers

    protected override void Awake() {
        base.Awake();

        NetworkManager.networkManager.gameController.onUserHit += OnUserHit;
        NetworkManager.networkManager.gameController.onSpawn += OnSpawn;
        NetworkManager.networkManager.gameController.onResupplyResponse += OnResupplyResponse;
    }

    private void OnUserHit(UserHitEvent p_userHitEvent) {
        if (p_userHitEvent.victimGameClient.isMe) {
            UpdateHealth();
        }
    }

    private void OnSpawn(SpawnEvent p_userSpawnEvent) {
        if (p_userSpawnEvent.Sender.isMe) {
            StartCoroutine(DelayedHudInitializationRoutine());
        }
    }

    private void OnResupplyResponse(com.branevia.ballistic.network.response.ResupplyResponse p_obj) {
        UpdateHealth();
        UpdateAmmo();
    }
        
    #endregion

    #region Unity Flow

    private IEnumerator DelayedHudInitializationRoutine() {
        yield return new WaitForEndOfFrame();
        // Polls once per frame until a local character exists and is alive, so HUD data is not
        // read from a dead or missing character.
        while( LocalCharacter.Instance == null || LocalCharacter.Instance.isDead) {
            yield return null;
        }
        UpdateHealth();
        UpdateTeam();
        UpdateGear();
    }

    private void Update() {
        if (LocalCharacter.Instance == null || !IsVisible) {
            return;
        }

        UpdateAmmo();

        // During second wind, health is refreshed synchronously every frame instead of waiting for
        // a hit event.
        if (LocalCharacter.Instance.IsSecondWindActive()) {
            UpdateHealthImmediate(LocalCharacter.Instance);
        }
    }
    
    #endregion

}
