/*
 * Feeds the in-world HUD overlays: character name plates, capture points, spawn blockers, resupply
 * stations, incoming-grenade icons, hit numbers and damage direction. Spawn and death events
 * maintain a list of character objects, and Update redraws every entry each frame, working out
 * visibility, tag, highlight and party flags against the local player. Spawn blockers and stations
 * are looked up after the local player's own spawn, and the key-binding handler is attached at
 * that point. Capture-point, grenade and hit events are passed straight to the view.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using com.branevia.ballistic.model;
using com.branevia.ballistic.model.item.game.weapon;
using Ballistic.Signalling;
using Ballistic.Signals.Weapons;

public class GameWorldHUDController : BallisticScreenController
{
	/// <summary>
	/// Character objects added on spawn, removed on death or when Update finds them destroyed.
	/// </summary>
	private List<UnityEngine.GameObject> m_characters;
	/// <summary>
	/// Empty until the local player's first spawn is handled: Update runs once the local character
	/// is there, before the spawn's routine has looked the stations up.
	/// </summary>
	private List<ResupplyStation> m_stations = new List<ResupplyStation>();

    protected override string Path
    {
        get
        {
            return "_hud_3dworld_feedback";
        }
    }

    protected GameWorldHUDView m_view
    {
		get
		{
			return base.m_view as GameWorldHUDView;
		}
    }

    #region Initialize.

    protected override void Awake()
    {
        base.Awake();

		m_characters = new List<UnityEngine.GameObject>();

		EnvironmentAwarenessSystem.OnCapturePointChanged += OnCapturePointChanged;

		NetworkCharacter.OnPlayerSpawned += OnPlayerSpawned;
		NetworkCharacter.OnPlayerDied += OnPlayerDied;

		NetworkManager.networkManager.gameController.onUserHit += this.OnUserHit;
		NetworkManager.networkManager.gameController.onSpawn += this.OnSpawn;
        Signal<OnProjectileEnterPlayerRangeData>.AddListener( HandleOnProjectileEnterPlayerRange );

		// The view and local character may not exist yet during Awake, so the camera hookup waits
		// in a coroutine.
		this.StartCoroutine( this.DelayedInitializationRoutine() );
    }

    protected override void Start()
    {
        base.Start();
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

		EnvironmentAwarenessSystem.OnCapturePointChanged -= OnCapturePointChanged;

		OptionControls.onKeyBindingChanged -= OnKeyBindingChanged;

		NetworkCharacter.OnPlayerSpawned -= OnPlayerSpawned;
		NetworkCharacter.OnPlayerDied -= OnPlayerDied;

        Signal<OnProjectileEnterPlayerRangeData>.RemoveListener( HandleOnProjectileEnterPlayerRange );
	}
	#endregion

	private void OnKeyBindingChanged ()
	{
		//Update resupply hints for new key bindings
		foreach (ResupplyStation station in m_stations)
		{
			// Passes true as the last argument, where Update passes false; the station is
			// highlighted only while the local player is inside and ReadyAmount is exactly 1.
			m_view.SetResupplyStation (station,
				station.transform,
				station.ReadyAmount,
				station.IsInsideArea && station.ReadyAmount == 1f,
				true);
		}
	}

    private void OnSpawn(SpawnEvent p_userSpawnEvent)
    {
        // A coroutine is used because the local character may not exist yet when the spawn event
        // arrives.
        StartCoroutine(UpdateBlockersRoutine(p_userSpawnEvent.SenderId));
    }

    private IEnumerator UpdateBlockersRoutine(int p_spawnedId)
    {
        // Waits at least one frame, then until the local character exists.
        yield return null;
        while (LocalCharacter.Instance == null)
        {
            yield return null;
        }

        // Only the local player's own spawn continues, and other players' spawns end here.
        if (p_spawnedId != LocalCharacter.Instance.gameClient.gameClientId)
        {
            yield break;
        }

        // This runs on every own spawn, so old blocker overlays are cleared before the current set
        // is drawn; the last argument marks blockers of the local team.
        m_view.ClearBlockerOverlays();
        SpawnBlocker[] blockers = FindObjectsOfType<SpawnBlocker>();
        for (int i = 0; i < blockers.Length; i++)
        {
            m_view.SetBlocker( blockers[i].HUDPivot.position,
                                blockers[i].Team,
                                blockers[i].Team == LocalCharacter.Instance.team);
        }

		m_stations = new List<ResupplyStation>(FindObjectsOfType<ResupplyStation>());
		//Update resupply hints for new key bindings
		OptionControls.onKeyBindingChanged -= OnKeyBindingChanged;
		OptionControls.onKeyBindingChanged += OnKeyBindingChanged;
    }
    private void HandleOnProjectileEnterPlayerRange( OnProjectileEnterPlayerRangeData p_data )
    {
        // The second argument is true only for a projectile launched by a teammate other than the
        // local player.
        m_view.SetGrenadeIcon( p_data.ProjectileTransform, p_data.LauncherTeam == LocalCharacter.Instance.team && p_data.LauncherIsLocalCharacter == false);
    }

	void Update()
	{
		if (LocalCharacter.Instance != null && m_view != null)
		{
			FPSCharacter _player = EnvironmentAwarenessSystem.GetCharacterTargetedByLocalPlayer();

			for (int i = 0; i < m_characters.Count; i++)
			{
				// Unity's == null is also true for destroyed objects. Stepping i back keeps the
				// element shifted into slot i from being skipped: after removing index 2 of 5, the
				// old index 3 is checked next at index 2.
				if (m_characters[i] == null)
				{
					m_view.RemovePlayerOverlay(m_characters[i]);
					m_characters.RemoveAt(i);
					i--;
					continue;
				}

				FPSCharacter _char = m_characters[i].GetComponent<FPSCharacter>();

                // Characters whose client data has not arrived yet are skipped this frame and
                // tried again on the next.
                if (_char == null || _char.gameClient == null || _char.gameClient.currentLoadout == null || _char.gameClient.lastStateReceived == null)
                {
                    continue;
                }

                bool _visible = EnvironmentAwarenessSystem.IsCharacterVisibleFromPoint(_char, LocalCharacter.Instance.transform, 90);
                
                // Invisible or camouflaged characters are hidden even when in line of sight.
                if (_char.state.GetState(PlayerState.State.IsInvisible) || _char.isCamouflaged)
                {
                    _visible = false;
                }

                bool _tagged = false;

                // Marked or revealed characters get a tag only when they are enemies.
                if (_char.state.GetState(PlayerState.State.IsMarked) || ((NetworkCharacter)_char).IsRevealed())
                {
                    //If it's an enemy -> Display tag
                    if (_char.team != LocalCharacter.Instance.team)
                    {
                        _tagged = true;
                    }
                }
                
				bool _highlight = false;

				if (_player == _char)
				{
					_highlight = true;
				}

                bool _colorFriendly = false;

                // Party members on the local team are always shown, overriding the checks above,
                // and use the friendly color.
                if( _char.gameClient.isOnMyParty && _char.team == LocalCharacter.Instance.team )
                {
                    _visible = true;
                    _colorFriendly = true;
                }

				m_view.SetPlayerOverlay( _char.gameObject,
					_char.transform.position,
					_char.gameClient.nickname,
					_char.gameClient.currentLoadout.HeroClassSelected,
					_char.team, 
					_visible,
					(_char.team == LocalCharacter.Instance.team),
					_char.gameClient.lastStateReceived.currentLife,
					_char.gameClient.lastStateReceived.currentArmor,
					_tagged,
                    _highlight,
                    _colorFriendly);
			}

			foreach (ResupplyStation _station in m_stations)
			{
				m_view.SetResupplyStation(_station,
					_station.transform,
				 	_station.ReadyAmount, 
					_station.IsInsideArea && _station.ReadyAmount == 1f,
					false);
			}
		}
	}

	private IEnumerator DelayedInitializationRoutine()
	{
		// Waits for the view, then for the local character, before handing over its camera.
		while (m_view == null)
		{
			yield return null;
		}

		while (LocalCharacter.Instance == null)
		{
			yield return null;
		}

		m_view.GameWorldCamera = LocalCharacter.Instance.StageCamera;
	}

	#region Event handling.

	private void OnCapturePointChanged( EnvironmentAwarenessSystem.CapturePointInfo p_info )
	{
		m_view.SetCapturePoint(p_info.Name, p_info.Position, p_info.Owner, p_info.Contestant, p_info.ClaimAmount);
	}

	private void OnPlayerDied( NetworkCharacter p_char )
	{
		// The list entry is removed before the view check, so the list stays in step even when no
		// view exists.
		m_characters.Remove(((NetworkCharacter)p_char).gameObject);

		if (m_view != null)
		{
			m_view.RemovePlayerOverlay(((NetworkCharacter)p_char).gameObject);

			if (LocalCharacter.Instance != null)
			{
				// A death marker is shown only for teammates, and only while the local player is
				// alive.
				if (p_char.team == LocalCharacter.Instance.team &&
					!LocalCharacter.Instance.isDead)
				{
					//Player from the same team died
					m_view.SetPlayerDeath(p_char.transform.position, p_char.team);
				}
			}
		}
	}

	private void OnPlayerSpawned( NetworkCharacter p_char )
	{
		m_characters.Add(((NetworkCharacter)p_char).gameObject);
	}

	private void OnUserHit( UserHitEvent p_hit )
	{
		if (LocalCharacter.Instance != null)
		{
			FPSCharacter _char = NetworkCharacterList.Instance.GetCharacterFromSessionId(p_hit.victimGameClientId);

			// Hit numbers appear only when the local player hit another character that was found
			// and is not kamikazing.
			if (p_hit.victimGameClientId != LocalCharacter.Instance.gameClient.gameClientId &&
				_char != null &&
				!_char.state.GetState(PlayerState.State.IsKamikazing) && 
				p_hit.SenderId == LocalCharacter.Instance.gameClient.gameClientId)
			{
				//The local player hit someone

				if (p_hit.headshot)
				{
					//Display the headshot
					m_view.SetHitParticle(_char.gameObject, Mathf.CeilToInt(p_hit.damage), false, true);
				}
				
				// Deltas are scaled by 100 and rounded up, so a DeltaArmor of 0.123 shows 13 and
				// any positive delta shows at least 1.
				int _armorDelta = Mathf.CeilToInt(100 * p_hit.DeltaArmor);
				int _lifeDelta = Mathf.CeilToInt(100 * p_hit.DeltaLife);

				if (_armorDelta > 0)
				{
					//Display the armor damage
					m_view.SetHitParticle(_char.gameObject, _armorDelta, true, false);
				}

				if (_lifeDelta > 0)
				{
					//Display the life damage
					m_view.SetHitParticle(_char.gameObject, _lifeDelta, false, false);
				}
			}

			// Damage-direction feedback is shown only for non-fall hits that leave the local
			// player alive.
			if (p_hit.victimGameClient == LocalCharacter.Instance.gameClient && 
				p_hit.weaponCategory != WeaponCategory.Fall && p_hit.VictimRemainingLife > 0)
			{
				//The local player was hit (make sure it's not fall damage)
				m_view.maybeSetDamageFeedback( p_hit.shooterPosition );
			}
		}
	}

	#endregion
}
