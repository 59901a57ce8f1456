/*
 * Keeps the minimap HUD in step with the world. Awake reads up to ten floor tiles under "_minimap"
 * to give the view textures, rotations, sizes, origins and floor heights. Spawn and death events
 * maintain the tracked character list and the per-enemy state. Each frame, Update places the local
 * player on a fractional floor index, refreshes every tracked character's marker through
 * UpdateCharacter's visibility rules, and fires a skill event saying whether any enemy can see the
 * player. A coroutine pulses a flag that briefly reveals enemies while map boost is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MinimapHUDController : BallisticScreenController {


    /// <summary>
    /// Per-enemy memory kept between frames. TimeSinceShooting starts at 99, well above the 0.7 s
    /// shot-reveal window, so a fresh spawn is not treated as having just fired.
    /// </summary>
    class EnemyState
    {
        public bool Visible;
        public float TimeSinceShooting;

        public EnemyState()
        {
            Visible = false;
            TimeSinceShooting = 99;
        }
    }

    /// <summary>
    /// With map boost active, enemies are revealed for 0.7 s after each 3 s wait. The 0.7 s value
    /// is also how long an enemy stays visible after an unsuppressed shot.
    /// </summary>
    const float m_mapBoostInterval = 3f;
    const float m_mapBoostOnTime = 0.7f;

    /// <summary>
    /// Y of each accepted floor tile in tile-name order. The floor lookups treat it as ascending.
    /// </summary>
    List<float> m_heights;
    List<Vector3> m_pointsPositions;

    /// <summary>
    /// Characters of both teams, added on spawn and removed on death or once destroyed.
    /// </summary>
    List<GameObject> m_characters;

    bool m_mapBoostPulsing;
    Dictionary<NetworkCharacter, EnemyState> m_enemiesState;

    public MinimapHUDController() : base() {

    }

    protected override string Path {
        get {
            return "_hud_minimap";
        }
    }

    protected MinimapHUDView m_view {
        get {
            return base.m_view as MinimapHUDView;
        }
    }

    IEnumerator UpdateMapBoostRoutine()
    {
        // While boost is inactive, this checks every frame. Once boost is active, a pulse begins
        // only after a full 3 s wait, giving a 3.7 s cycle, and a pulse already waiting still
        // completes if boost ends.
        while (true)
        {
            if (LocalCharacter.Instance != null && LocalCharacter.Instance.Skills.IsMapBoostActive())
            {
                yield return new WaitForSeconds(m_mapBoostInterval);
                m_mapBoostPulsing = true;
                yield return new WaitForSeconds(m_mapBoostOnTime);
                m_mapBoostPulsing = false;
            }
            yield return null;
        }
    }

    void OnEnable()
    {
        m_mapBoostPulsing = false;
        StartCoroutine(UpdateMapBoostRoutine());
    }

    void OnCapturePointChanged(EnvironmentAwarenessSystem.CapturePointInfo p_info)
    {
        m_view.SetCapturePoint(p_info.Name, p_info.Position, p_info.Owner);
    }

    void UpdateCharacter(GameObject p_charObj, bool p_isDead = false)
    {
        if (LocalCharacter.Instance == null)
            return;
        NetworkCharacter characterInfo = p_charObj.GetComponent<NetworkCharacter>();
        bool sameTeam = characterInfo.team == LocalCharacter.Instance.team;

        bool visibility;
        float distCap = 90;
        float timeCap = m_mapBoostOnTime;

        // Teammates, radar-marked enemies, and anyone during a boost pulse are shown.
        if (sameTeam || characterInfo.state.GetState(PlayerState.State.IsMarkedOnRadar) || m_mapBoostPulsing)
        {
            visibility = true;
            // A pulse alone does not reveal an enemy with InvisibleOnMap, but a radar mark does.
            if (!sameTeam && m_mapBoostPulsing && !characterInfo.state.GetState(PlayerState.State.IsMarkedOnRadar) && characterInfo.Skills.HasAbility(SkillEnums.PlayerAbility.InvisibleOnMap))
            {
                visibility = false;
            }
        }
        else
        {
            // The character must have been registered by OnPlayerSpawned, because the dictionary
            // indexer throws for unknown keys.
            EnemyState enemyState = m_enemiesState[characterInfo];
            // Shots from suppressed weapons do not reset the timer.
            if (characterInfo.state.GetState(PlayerState.State.IsShooting) && !characterInfo.networkWeaponController.generalData.isSupressed)
            {
                enemyState.TimeSinceShooting = 0;
            }
            else
            {
                enemyState.TimeSinceShooting += Time.deltaTime;
            }

            // A recent shot reveals the enemy before any of the hiding abilities are checked.
            if (enemyState.TimeSinceShooting < timeCap)
            {
                visibility = true;
            }
            else if (characterInfo.Skills.HasAbility(SkillEnums.PlayerAbility.InvisibleOnMap))
            {
                visibility = false;
            }
            else if (characterInfo.state.GetState(PlayerState.State.IsInvisible))
            {
                visibility = false;
            }
            else if (characterInfo.isCamouflaged)
            {
                visibility = false;
            }
            else if (EnvironmentAwarenessSystem.IsCharacterVisibleFromPoint(characterInfo, LocalCharacter.Instance.transform, distCap))
            {
                visibility = true;
            }
            else
            {
                int id = 0;
                for (; id < m_characters.Count; id++)
                {
                    if (m_characters[id].GetComponent<FPSCharacter>().team == LocalCharacter.Instance.team)
                    {
                        if (EnvironmentAwarenessSystem.IsCharacterVisibleFromPoint(characterInfo, m_characters[id].transform, distCap))
                        {
                            enemyState.Visible = true;
                            break;
                        }
                    }
                }
                // If the loop ran to the end, no teammate within 90 units can see the enemy. The
                // result is kept in EnemyState and overwritten each time this branch runs.
                if (id == m_characters.Count)
                {
                    enemyState.Visible = false;
                }
                visibility = enemyState.Visible;
            }
        }
		
        int level = 0;
        // Finds the first floor higher than the character and steps back one; if none is higher,
        // the clamp picks the top floor. For heights [0, 10, 20] and y 14, the loop stops at index
        // 2, giving level 1.
        if (visibility)
        {
            level = 0;
            for (; level < m_heights.Count; level++)
            {
                if (m_heights[level] > characterInfo.transform.position.y)
                {
                    level--;
                    break;
                }
            }
            level = Mathf.Clamp(level, 0, m_heights.Count -  1);
        }

        level = Mathf.Clamp(level, 0, m_heights.Count - 1);
        float levelLerp = level;
        // Adds the fraction of the way to the next floor, so y 14 gives 1 + 4/10 = 1.4. Below the
        // lowest floor the fraction is negative, and hidden characters keep level 0 with a
        // fraction from floor 0.
        if (level < m_heights.Count - 1)
        {
            float num = characterInfo.transform.position.y - m_heights[level];
            float den = m_heights[level + 1] - m_heights[level];
            levelLerp = level + (num / den);
        }

        m_view.SetCharacter(p_charObj, levelLerp, visibility, sameTeam, characterInfo.state.GetState(PlayerState.State.IsShooting), p_isDead);
    }

    void OnPlayerDied(NetworkCharacter p_char)
    {
        // The character is removed from the list first, then drawn once more flagged dead. Its
        // EnemyState entry stays.
        m_characters.Remove(p_char.gameObject);
        UpdateCharacter(p_char.gameObject, true);
    }

    void OnPlayerSpawned(NetworkCharacter p_char)
    {
        m_characters.Add(p_char.gameObject);
        // Each respawn replaces the state, resetting the shot timer and remembered visibility.
        m_enemiesState[p_char] = new EnemyState();
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        EnvironmentAwarenessSystem.OnCapturePointChanged -= OnCapturePointChanged;
        NetworkCharacter.OnPlayerSpawned -= OnPlayerSpawned;
        NetworkCharacter.OnPlayerDied -= OnPlayerDied;
    }

    IEnumerator StartDelayedRoutine()
    {
        // Polls once per frame until both the game controller and its game mode exist.
        while (GameController.gameController == null)
        {
            yield return null;
        }
        while (GameController.gameController.gameMode == null)
        {
            yield return null;
        }
        m_view.SetGameMode(GameController.gameController.gameMode.gameMode);
    }

    protected override void Awake()
    {
        base.Awake();
        m_characters = new List<GameObject>();
        m_enemiesState = new Dictionary<NetworkCharacter, EnemyState>();
		m_heights = new List<float>();

        NetworkCharacter.OnPlayerSpawned += OnPlayerSpawned;
        NetworkCharacter.OnPlayerDied += OnPlayerDied;
        EnvironmentAwarenessSystem.OnCapturePointChanged += OnCapturePointChanged;

        m_view.Init();
        StartCoroutine(StartDelayedRoutine());

        List<Texture> _levels = new List<Texture>();
		List<float> _rots = new List<float>();

        GameObject minimap = GameObject.Find("_minimap");
        int i = 0;
        // Tries tiles named "0" to "9" and skips any without a renderer, material or texture. i
        // counts only accepted tiles, so the view arrays stay packed.
        for (int num = 0; num < 10; num++)
        {
            Transform tile = minimap.transform.Find(num.ToString());
            if (tile == null)
                continue;
            MeshRenderer map = tile.GetComponent<MeshRenderer>();
            if (map == null)
                continue;
			if (map.material == null)
				continue;
			if (map.material.mainTexture == null)
				continue;
            _levels.Add(map.material.mainTexture);
			// A yaw within 1 degree of 90 or 270 is kept; any other yaw is recorded as 0.
			if ((Mathf.Abs(tile.transform.eulerAngles.y - 90.0f) < 1) || (Mathf.Abs(tile.transform.eulerAngles.y - 270.0f) < 1))
			{
				_rots.Add(tile.transform.eulerAngles.y);
			}
			else
			{
				_rots.Add(0);
			}
            // World size of one texture repeat. For example, 200 units of bounds with a tiling of
            // 2 gives 100.
            m_view.MapSizeInWorld[i] = new Vector3(map.bounds.size.x / map.material.mainTextureScale.x, map.bounds.size.z / map.material.mainTextureScale.y, 1);
            m_view.WorldOrigin[i] = map.transform.position;
            m_heights.Add(tile.position.y);
            i++;
        }
        m_view.InitLevels(_levels.ToArray(), _rots.ToArray());
    }

    void Update() {
        if (LocalCharacter.Instance != null && m_view != null)
        {
            m_view.SetPlayer(LocalCharacter.Instance.transform.position, LocalCharacter.Instance.transform.forward);
            m_view.SetClass(LocalCharacter.Instance.currentLoadout.HeroClassSelected);
            
            int level = 0;
            level = 0;
            for (; level < m_heights.Count; level++)
            {
                if (m_heights[level] > LocalCharacter.Instance.transform.position.y)
                {
                    level--;
                    break;
                }
            }
            level = Mathf.Clamp(level, 0, m_heights.Count -  1);
            // On the top floor the integer level is used with no fraction toward a higher floor.
            if (level == m_heights.Count - 1)
            {
                m_view.SetLevel(level);
            }
            else
            {
                float num = LocalCharacter.Instance.transform.position.y - m_heights[level];
                float den = m_heights[level + 1] - m_heights[level];
                m_view.SetLevel(level + (num / den));
            }


            // check if there are invalid objects
            for (int i = 0; i < m_characters.Count; i++)
            {
                // Unity's null check catches destroyed objects. The index steps back so the
                // element shifted into slot i is not skipped.
                if (m_characters[i] == null)
                {
                    m_view.RemoveCharacter(m_characters[i]);
                    m_characters.RemoveAt(i);
                    i--;
                }
            }
            for (int i = 0; i < m_characters.Count; i++)
            {
                UpdateCharacter(m_characters[i], false);
            }
            bool spotted = false;
            // A separate 70-unit range decides whether the local player is spotted, and the loop
            // stops at the first enemy that can see them.
            float distCap = 70;

            for (int i = 0; i < m_characters.Count; i++)
            {
                FPSCharacter characterState = m_characters[i].GetComponent<FPSCharacter>();
                if (characterState.team != LocalCharacter.Instance.team)
                {
                    if (EnvironmentAwarenessSystem.IsCharacterVisibleFromPoint(LocalCharacter.Instance, m_characters[i].transform, distCap))
                    {
                        spotted = true;
                        break;
                    }
                }
            }

            // Exactly one of the two events fires every frame while a local character exists.
            if (spotted)
            {
                LocalCharacter.Instance.Skills.FireEvent(SkillEnums.PlayerEvent.OnGetSpottedByEnemy);
            }
            else
            {
                LocalCharacter.Instance.Skills.FireEvent(SkillEnums.PlayerEvent.OnNotSpottedByAnyEnemy);
            }
        }
    }
}
