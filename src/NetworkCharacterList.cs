/*
 * Keeps a singleton registry of connected FPSCharacters, indexed by ownerID, together with their
 * last known positions. It turns their closeness to the local character into skill events. After
 * Initiate supplies the local character, a coroutine runs every TimeBetweenUpdates seconds. Each
 * pass refreshes positions and lets each active NearbyChecker re-test every player. It then counts
 * the living and dead friends and enemies within NearbyDistance of the local character. For each
 * count that changed, it fires an increase or decrease event on the local character's Skills.
 * AddPlayer and RemovePlayer keep the registry and all registered checkers in step. Terminate,
 * which also runs on level load, stops the loop and clears everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero.skill;

public class NetworkCharacterList : MonoBehaviour
{
    #region Variables
    public static NetworkCharacterList Instance;
    private List<FPSCharacter> m_allPlayers;
    /// <summary>
    /// Updated only for characters whose component is enabled, so a disabled character keeps the
    /// position it had when last enabled.
    /// </summary>
    private Dictionary<FPSCharacter, Vector3> m_lastKnownPositions;
    private HashSet<FPSCharacter> m_nearbyEnemyList;
    private HashSet<FPSCharacter> m_nearbyFriendlyList;

    /// <summary>
    /// Keyed by FPSCharacter.ownerID, which GetCharacterFromSessionId looks up.
    /// </summary>
    private Dictionary<int, FPSCharacter> m_networkCharIds;

    private FPSCharacter m_localChar;
    private bool m_running;
    /// <summary>
    /// Counts from the last finished pass, compared against each new pass to decide which events to
    /// fire.
    /// </summary>
    private int m_numFriendlyAlive;
    private int m_numEnemyAlive;
    private int m_numFriendlyDead;
    private int m_numEnemyDead;

    private List<NearbyChecker> m_nearbyCheckers;
    public float TimeBetweenUpdates = 1f;
    /// <summary>
    /// Distance in world units, compared squared against the local character's position.
    /// </summary>
    public float NearbyDistance = 2;
    #endregion Variables

    #region Unity Functions
    private void Awake()
    {
        // The first instance to wake becomes Instance. A later one destroys only this component,
        // not its GameObject, and still runs ResetList on its own fields.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this);
        }

        ResetList();
    }

    private void OnLevelWasLoaded(int p_level)
    {
        // Stops the loop on every level load, so Initiate must be called again with the new local
        // character.
        Terminate();
    }

    #endregion Unity Functions

    #region List Management Functions
    private void ResetList()
    {
        m_allPlayers = new List<FPSCharacter>();
        m_lastKnownPositions = new Dictionary<FPSCharacter, Vector3>();
        m_nearbyEnemyList = new HashSet<FPSCharacter>();
        m_nearbyFriendlyList = new HashSet<FPSCharacter>();
        m_networkCharIds = new Dictionary<int, FPSCharacter>();
        m_nearbyCheckers = new List<NearbyChecker>();
        m_numFriendlyAlive = 0;
        m_numEnemyAlive = 0;
        m_numFriendlyDead = 0;
        m_numEnemyDead = 0;
    }

    public void RegisterNearbyChecker(NearbyChecker p_checker)
    {
        // Seeds the checker with the players already registered; later AddPlayer and RemovePlayer
        // calls reach it through the checker list.
        p_checker.CopyCharacterList(m_allPlayers);
        m_nearbyCheckers.Add(p_checker);
    }

    public NearbyChecker RegisterNearbyChecker(Transform p_source, float p_distance, bool p_checkEnemies, bool p_checkAllies)
    {
        NearbyChecker checker = new NearbyChecker(p_source, p_distance, p_checkEnemies, p_checkAllies);
        checker.CopyCharacterList(m_allPlayers);
        m_nearbyCheckers.Add(checker);
        return checker;
    }

    public void ActivateNearbyChecker(NearbyChecker p_checker, bool p_active)
    {
        if (m_nearbyCheckers.Contains(p_checker))
        {
            // Only registered checkers can be toggled; an unknown one is logged and left
            // unchanged.
            m_nearbyCheckers[m_nearbyCheckers.IndexOf(p_checker)].Activate(p_active);
        }
        else
        {
            Debug.LogWarning("[ActivateNearbyChecker] NearbyChecker not registered!");
        }
    }

    public void RemoveNearbyChecker(NearbyChecker p_checker)
    {
        if (m_nearbyCheckers.Contains(p_checker))
        {
            m_nearbyCheckers.Remove(p_checker);
        }
        else
        {
            Debug.LogWarning("[RemoveNearbyChecker] NearbyChecker not registered!");
        }
    }
    #endregion List Management Functions

    #region Update Cycle
    IEnumerator ListUpdateRoutine()
    {
        // The loop ends when m_running is false, though Terminate also stops it at once with
        // StopAllCoroutines.
        while (m_running)
        {
            //Set up to refresh nearby count
            int numFriendlyAlive = 0;
            int numEnemyAlive = 0;
            int numFriendlyDead = 0;
            int numEnemyDead    = 0;

            for (int i = 0; i < m_allPlayers.Count; i++)
            {
                // Position is refreshed before the nearby test, so the test uses this pass's
                // position where the character is enabled.
                UpdatePosition(m_allPlayers[i]);

                if (CalculateNearby(m_allPlayers[i]))
                {
                    // Needs m_localChar, so this routine only works after Initiate. Team equality
                    // decides friend or enemy, and the dead flag picks which count to raise.
                    if (m_allPlayers[i].team == m_localChar.team)
                    {
                        m_nearbyFriendlyList.Add(m_allPlayers[i]);

                        if (m_allPlayers[i].isDead)
                        {
                            numFriendlyDead++;
                        }
                        else
                        {
                            numFriendlyAlive++;
                        }
                    }
                    else
                    {
                        m_nearbyEnemyList.Add(m_allPlayers[i]);

                        if (m_allPlayers[i].isDead)
                        {
                            numEnemyDead++;
                        }
                        else { 
                            numEnemyAlive++;
                        }
                    }
                }
                else
                {
                    // Characters that are no longer near leave the nearby set for their side.
                    if (m_allPlayers[i].team == m_localChar.team)
                    {
                        m_nearbyFriendlyList.Remove(m_allPlayers[i]);
                    }
                    else
                    {
                        m_nearbyEnemyList.Remove(m_allPlayers[i]);
                    }
                }
            }

            // Events fire once per pass, after all players are counted, so one pass yields at most
            // one event per count.
            CheckEventsAndUpdate(numFriendlyAlive, numEnemyAlive, numFriendlyDead, numEnemyDead);

            yield return new WaitForSeconds(TimeBetweenUpdates);
        }
        
    }

    private void CheckEventsAndUpdate(int numFriendlyAlive, int numEnemyAlive, int numFriendlyDead, int numEnemyDead)
    {
        // Each count fires one event per change, whatever the size of the change. For example, if
        // 3 living enemies were near last pass and 1 is now, OnAliveEnemyNearbyDecrease fires once
        // and 1 is stored. The four counts are checked in a fixed order: dead friendly, alive
        // friendly, alive enemy, dead enemy.
        if (numFriendlyDead != m_numFriendlyDead)
        {
            if (numFriendlyDead > m_numFriendlyDead)
            {
                m_localChar.Skills.FireEvent(SkillEnums.PlayerEvent.OnDeadFriendlyNearbyIncrease);
            }
            else
            {
                m_localChar.Skills.FireEvent(SkillEnums.PlayerEvent.OnDeadFriendlyNearbyDecrease);
            }
            m_numFriendlyDead = numFriendlyDead;
        }

        if (numFriendlyAlive != m_numFriendlyAlive)
        {
            if (numFriendlyAlive > m_numFriendlyAlive)
            {
                m_localChar.Skills.FireEvent(SkillEnums.PlayerEvent.OnAliveFriendlyNearbyIncrease);
            }
            else
            {
                m_localChar.Skills.FireEvent(SkillEnums.PlayerEvent.OnAliveFriendlyNearbyDecrease);
            }
            m_numFriendlyAlive = numFriendlyAlive;
        }

        if (numEnemyAlive != m_numEnemyAlive)
        {
            if (numEnemyAlive > m_numEnemyAlive)
            {
                m_localChar.Skills.FireEvent(SkillEnums.PlayerEvent.OnAliveEnemyNearbyIncrease);
            }
            else
            {
                m_localChar.Skills.FireEvent(SkillEnums.PlayerEvent.OnAliveEnemyNearbyDecrease);
            }
            m_numEnemyAlive = numEnemyAlive;
        }

        if (numEnemyDead != m_numEnemyDead)
        {
            if (numEnemyDead > m_numEnemyDead)
            {
                m_localChar.Skills.FireEvent(SkillEnums.PlayerEvent.OnDeadEnemyNearbyIncrease);
            }
            else
            {
                m_localChar.Skills.FireEvent(SkillEnums.PlayerEvent.OnDeadEnemyNearbyDecrease);
            }
            m_numEnemyDead = numEnemyDead;
        }

    }


    private void UpdatePosition(FPSCharacter p_char)
    {
        if(p_char == null)
        {
            return;
        }
        if (p_char.enabled)
        {
            m_lastKnownPositions[p_char] = p_char.state.position;
        }
    }

    private bool CalculateNearby(FPSCharacter p_char)
    {
        // Every active checker re-tests this character on each pass, before and regardless of the
        // local-distance result below.
        for (int num = 0; num < m_nearbyCheckers.Count; num++)
        { 
            if (m_nearbyCheckers[num].Active)
            {
                m_nearbyCheckers[num].UpdateCharacter(p_char);
            }
        }

        // A character with no recorded position counts as not near.
        if (!m_lastKnownPositions.ContainsKey(p_char))
        {
            Debug.LogWarning("[NetworkCharacterList.CalculateNearby] char not in m_lastKnownPositions dictionary!");
            return false;
        }

        // Strict less-than on squared distance. With NearbyDistance 2 the limit is 4, so an offset
        // of (1,1,1) with sqrMagnitude 3 is near, while (2,0,0) at exactly 4 is not.
        if ((m_localChar.state.position - m_lastKnownPositions[p_char]).sqrMagnitude < NearbyDistance * NearbyDistance)
        {
            return true;
        }
        return false;
    }

    #endregion Update Cycle

    #region Public API
    public void Initiate(FPSCharacter p_localChar)
    {
        // Must come before any pass, since every team comparison in the loop reads m_localChar.
        m_localChar = p_localChar;
        m_running = true;
        StartCoroutine(ListUpdateRoutine());
    }

    public void Terminate()
    {
        // Stops the loop, empties every collection including registered checkers, and zeroes the
        // counts.
        StopAllCoroutines();
        ResetList();
        m_localChar = null;
        m_running = false;
    }

    public void AddPlayer(FPSCharacter p_char)
    {
        // A duplicate add is ignored for the list and logged. The position and ID maps are still
        // overwritten and the checkers still get AddCharacter, which logs its own duplicate
        // warning.
        if (!m_allPlayers.Contains(p_char))
        {
            m_allPlayers.Add(p_char);
        }
        else
        {
            Debug.LogWarning("[NetworkCharacterList.AddPlayer] m_allPlayers already contains player! Ignoring Add.");
        }
        if (m_lastKnownPositions.ContainsKey(p_char))
        {
            m_lastKnownPositions[p_char] = p_char.state.position;
            Debug.LogWarning("[NetworkCharacterList.AddPlayer] m_lastKnownPosition already contains player! Overwriting value.");
        }
        else
        {
            m_lastKnownPositions.Add(p_char, p_char.state.position);
        }
        // A second character with the same ownerID replaces the first in this map only.
        if (m_networkCharIds.ContainsKey(p_char.ownerID))
        {
            m_networkCharIds[p_char.ownerID] = p_char;
            Debug.LogWarning("[NetworkCharacterList.AddPlayer] m_networkCharIds already contains ID! Overwriting value.");
        }
        else
        {
            m_networkCharIds.Add(p_char.ownerID, p_char);
        }
        AddToNearbyCheckers(p_char);
    }                     

    public void RemovePlayer(FPSCharacter p_char)
    {
        // Names of the collections that lacked the player are collected into one error message.
        // Removal from the other collections and from the checkers still happens.
        string error = string.Empty;

        if (m_allPlayers.Contains(p_char))
        {
            m_allPlayers.Remove(p_char);
        }
        else 
        {
            error += "m_allPlayers, ";
        }
        if (m_lastKnownPositions.ContainsKey(p_char))
        {
            m_lastKnownPositions.Remove(p_char);
        }
        else
        {
            error += "m_lastKnownPositions, ";
        }
        if (m_networkCharIds.ContainsKey(p_char.ownerID))
        {
            m_networkCharIds.Remove(p_char.ownerID);
        }
        else
        {
            error += "m_networkCharIds , ";
        }
        if (error != string.Empty)
        {
            Debug.LogError("[NetworkCharacterList.RemovePlayer] key wasn't present on " + error);
        }

        RemoveFromNearbyCheckers(p_char);
    }

    private void RemoveFromNearbyCheckers(FPSCharacter p_char)
    {
        for (int num = 0; num < m_nearbyCheckers.Count; num++)
        {
            m_nearbyCheckers[num].RemoveCharacter(p_char);
        }

    }

    private void AddToNearbyCheckers(FPSCharacter p_char)
    {
        for (int num = 0; num < m_nearbyCheckers.Count; num++)
        {
            m_nearbyCheckers[num].AddCharacter(p_char);
        }
    }

    public FPSCharacter GetCharacterFromSessionId(int id)
    {
        // Returns null for an unknown ownerID instead of throwing.
        if (!m_networkCharIds.ContainsKey(id))
        {
            return null;
        }
        return m_networkCharIds[id];
    }

    public void UnRevealAllEnemies(HeroSkill p_skill, bool p_force)
    {
        foreach (FPSCharacter p_char in m_allPlayers)
        {
            // An enemy here is any registered player whose team differs from the local
            // character's. The mark owner passed is LocalCharacter.Instance.
            if (p_char.team != m_localChar.team)
            {
                p_char.RemoveMarkingFromCharacter(p_skill, LocalCharacter.Instance, p_force);
            }
        }
    }

    public void RevealEnemy(HeroSkill p_skill, NetworkCharacter p_char, bool shouldReveal, bool p_useTimer = false)
    {
        // Characters on the local team are skipped, so only enemies get a local mark.
        if (p_char.team != m_localChar.team)
        {
            p_char.SetMarkedLocally(p_skill, shouldReveal, p_useTimer);
        }
    }

    public void RevealSpecificEnemies(List<NetworkCharacter> p_chars, bool shouldReveal)
    {
        foreach (NetworkCharacter p_char in p_chars)
        {
            if (p_char.team != m_localChar.team)
            {
                p_char.Reveal(shouldReveal);
            }
        }
    }

    /// <summary>
    /// These getters return the counts from the last finished pass, so they can lag real positions
    /// by up to TimeBetweenUpdates seconds.
    /// </summary>
    public int FriendlyAliveNearby()
    {
        return m_numFriendlyAlive;
    }

    public int FriendlyDeadNearby()
    {
        return m_numFriendlyDead;
    }

    public int EnemyAliveNearby()
    {
        return m_numEnemyAlive;
    }

    public int EnemyDeadNearby()
    {
        return m_numEnemyDead;
    }

    public List<FPSCharacter> GetAllConnectedCharacters()
    {
        // Returns the live list, not a copy; changing it changes the registry the loop iterates.
        return m_allPlayers;
    }

    public FPSCharacter GetCharacterByNickname(string p_string)
    {
        for (int num = 0; num < m_allPlayers.Count; num++)
        {
            // Case-sensitive exact match; the first registered player with that nickname wins.
            if (m_allPlayers[num].gameClient.nickname.Equals(p_string))
            {
                return m_allPlayers[num];
            }
        }
        return null;
    }
    #endregion Public API

    #region Class Subtypes
    [System.Serializable]
    public class Character
    {
        public FPSCharacter FPSChar;
        public bool Nearby;

        public Character(FPSCharacter p_char, bool p_nearby = false)
        {
            FPSChar = p_char;
            Nearby = false;
        }
    }
    [System.Serializable]
    public class NearbyChecker
    {
        public bool CheckEnemies;
        public bool CheckAllies;
        public bool Active;
        public Transform Source;
        public float NearbyDistance;
        public float SquareNearbyDistance;

        public List<Character> Characters;
        public Dictionary<FPSCharacter, Character> CharacterDictionary;

        public NearbyChecker(Transform p_source,float p_distance,bool p_checkEnemies,bool p_checkAllies)
        {
            CheckEnemies = p_checkEnemies;
            CheckAllies = p_checkAllies;
            Source = p_source;
            NearbyDistance = p_distance;
            // Cached square of the radius, used for the squared-distance comparison; SetDistance
            // keeps the two fields in step.
            SquareNearbyDistance = p_distance * p_distance;
            Characters = new List<Character>();
            CharacterDictionary = new Dictionary<FPSCharacter, Character>();
            Active = true;
        }

        public void Activate(bool p_active)
        {
            Active = p_active;
        }

        public void SetDistance(float p_distance)
        {
            NearbyDistance = p_distance;
            SquareNearbyDistance = p_distance * p_distance;
        }

        public void CopyCharacterList(List<FPSCharacter> p_chars)
        {
            for (int num = 0; num < p_chars.Count; num++)
            { 
                AddCharacter(p_chars[num]);
            }
        }

        public void AddCharacter(FPSCharacter p_char)
        {
            // The dictionary stops duplicates; a repeat add only logs a warning.
            if (!CharacterDictionary.ContainsKey(p_char))
            {
                Character charAux = new Character(p_char);
                Characters.Add(charAux);
                CharacterDictionary.Add(p_char,charAux);
            }
            else
            {
                Debug.LogWarning("[NearbyChecker.AddCharacter] FPSCharacter already registered!");
            }
        }

        public void RemoveCharacter(FPSCharacter p_char)
        {
            if (CharacterDictionary.ContainsKey(p_char))
            {
                Character currentChar = CharacterDictionary[p_char];
                CharacterDictionary.Remove(p_char);
                // Removes the same Character object from both collections, so they stay in step.
                Characters.Remove(currentChar);
            }
            else
            {
                Debug.LogWarning("[NearbyChecker.RemoveCharacter] FPSCharacter not registered!");
            }
        }

        public void UpdateCharacter(FPSCharacter p_char)
        {
            if (CharacterDictionary.ContainsKey(p_char))
            {
                Character currentChar = CharacterDictionary[p_char];
                // Reads the singleton's local character, so this needs Initiate to have run. A
                // character on a side this checker does not watch is set to not near.
                bool isAlly = p_char.team == NetworkCharacterList.Instance.m_localChar.team;
                // Uses live transform positions of the source and the character, not the
                // registry's last known positions.
                if ((isAlly ? CheckAllies : CheckEnemies) && (Source.position - currentChar.FPSChar.transform.position).sqrMagnitude < SquareNearbyDistance)
                {
                    currentChar.Nearby = true;
                }
                else
                {
                    currentChar.Nearby = false;
                }
            }
            else
            {
                Debug.LogWarning("[NearbyChecker.UpdateCharacter] FPSCharacter not registered!");
            }
        }

        public int GetNumberOfCharactersNear()
        {
            int num = 0;
            for (int i = 0; i < Characters.Count; i++)
            {
                if (Characters[i].Nearby)
                {
                    num++;
                }
            }
            return num;
        }
    }
    #endregion Class Subtypes
}
