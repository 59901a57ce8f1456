/*
 * Creates one PlayerSpawner per spawn event and tracks the combined loading progress of names
 * registered from spawners. Update polls the asset cache for each registered name. Once all are
 * found, it clears both lists so progress reads as complete.
 */
using System;
using System.Collections.Generic;
using Ballistic.Asset.Utils;
using UnityEngine;
using com.branevia.ballistic.gameplay.spawn;
using Ballistic.Signalling;

public class SpawnSystem : SingletonBehaviour<SpawnSystem>
{
    public GameObject LocalCharacterContainer;
    public GameObject EnemyCharacterContainer;
    
    private List<string> m_AssetsLoading;
    private List<string> m_LoadedAssets;
    
    private SpawnSystem()
        : base()
    {
        m_AssetsLoading = new List<string>();
        m_LoadedAssets = new List<string>();
    }

    #region Properties
    
    public float AssetLoadPercentage
    {
        // Example: 3 of 4 names cached gives 0.75. With nothing registered, it reports 1.
        get { return m_AssetsLoading.Count > 0 ? (float)m_LoadedAssets.Count / (float)m_AssetsLoading.Count : 1f; }
    }

    #endregion

    /// <summary>
    /// Clears progress from any earlier activation before the base class runs.
    /// </summary>
    protected override void OnEnable()
    {
        m_AssetsLoading.Clear();
        m_LoadedAssets.Clear();

        base.OnEnable();
    }

    public void Update()
    {
        if(m_AssetsLoading.Count <= 0)
            return;

        foreach(string l_asset in m_AssetsLoading)
        {
            if(AssetLoader.Instance.LoadPreCachedAsset(l_asset) != null)
            {
                if(!m_LoadedAssets.Contains(l_asset))
                {
                    m_LoadedAssets.Add(l_asset);
                }
            }
        }

        if(m_LoadedAssets.Count >= m_AssetsLoading.Count)
        {
            m_AssetsLoading.Clear();
            m_LoadedAssets.Clear();
        }
    }

    /// <summary>
    /// Call this after SpawnPlayer returns, since the spawner's asset list is filled by its Spawn
    /// call. Names already registered are not added twice.
    /// </summary>
    public void AddPlayerSpawnerToLoadingList(PlayerSpawner p_spawner)
    {
        foreach(string l_asset in p_spawner.AssetsToLoad)
        {
            if(!m_AssetsLoading.Contains(l_asset))
            {
                m_AssetsLoading.Add(l_asset);
            }
        }
    }

    public PlayerSpawner SpawnPlayer(SpawnEvent p_spawnEvent)
    {
        GameObject spawnerObject = new GameObject("PlayerSpawner [" + p_spawnEvent.Sender.nickname + "]");
        PlayerSpawner l_playerSpawner = spawnerObject.AddComponent<PlayerSpawner>();
        // The local player's character comes from LocalCharacterContainer, and every other
        // player's from EnemyCharacterContainer.
        if (p_spawnEvent.Sender.isMe)
            l_playerSpawner.Spawn(p_spawnEvent, p_spawnEvent.Sender, LocalCharacterContainer);
        else
            l_playerSpawner.Spawn(p_spawnEvent, p_spawnEvent.Sender, EnemyCharacterContainer);
        return l_playerSpawner;
    }
}
