/*
 * Prepares one player's character and spawns it once every asset it needs is cached. Spawn
 * collects asset names from the player's loadout: first-person variants for the local player,
 * third-person ones for everyone else. It then loads the shared bundle, and that bundle's callback
 * requests the collected assets. Update polls the cache each frame. It then loads
 * secondary-function meshes for remote players and default skins for unskinned weapons, and
 * finally creates or reuses the character and destroys this spawner. The spawner also destroys
 * itself when its player dies or leaves, or when the game ends.
 */
using Ballistic.Asset.Utils;
using com.branevia.ballistic.gameplay.spawn;
using System.Collections.Generic;
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    /// <summary>
    /// Asset names for this player. Spawn replaces the list, and Update may append
    /// secondary-function names to it.
    /// </summary>
    public List<string> AssetsToLoad;

    /// <summary>
    /// Set once every name in AssetsToLoad is cached. Later steps can clear it to resume polling.
    /// </summary>
    private bool m_assetsReady = false;

    private SpawnEvent    m_SpawnEvent;
    private Team          m_PlayerTeam;
    private GameClient    m_GameClient;
    private GameObject    m_CharacterContainer;
    /// <summary>
    /// Default-skin asset names. It stays null until built, so it is built only once.
    /// </summary>
    private List<string>  m_skinsToLoad;

    /// <summary>
    /// These subscriptions are removed in OnDisable, which also runs when this object is destroyed.
    /// </summary>
    void Awake()
    {
        NetworkManager.networkManager.gameController.onUserListChanged += UserDiedOrDisconnectedBeforeSpawn;
        NetworkManager.networkManager.gameController.onDie             += UserDiedOrDisconnectedBeforeSpawn;
        GameController.gameController.gameMode.onGameEnd               += GameEnd;
    }

    void GameEnd(GameModeEndEvent p_evt)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Must run before the first Update, since Update reads the client, event and asset list stored
    /// here.
    /// </summary>
    public void Spawn(SpawnEvent p_spawnEvent, GameClient p_gameClient, GameObject p_characterContainer)
    {
        m_SpawnEvent = p_spawnEvent;
        m_GameClient = p_gameClient;
        m_PlayerTeam = p_gameClient.team;
        m_CharacterContainer = p_characterContainer;

        AssetsToLoad = new List<string>();

        // team model
        switch (m_PlayerTeam)
        {
            // Only MFA and SMOKE add a character model: arms for the local player, the full body
            // for others.
            case Team.MFA:
            {
                if (m_GameClient.isMe)
                    AssetsToLoad.Add(m_GameClient.currentLoadout.mfaArms);
                else
                    AssetsToLoad.Add(m_GameClient.currentLoadout.mfaBody);
            }
            break;

            case Team.SMOKE:
            {
                if (m_GameClient.isMe)
                    AssetsToLoad.Add(m_GameClient.currentLoadout.smokeArms);
                else
                    AssetsToLoad.Add(m_GameClient.currentLoadout.smokeBody);
            }
            break;
        }

        List<string> weaponList = new List<string>();
        weaponList.AddRange(m_GameClient.currentLoadout.mainWeapons);
        weaponList.AddRange(m_GameClient.currentLoadout.meleeWeapons);

        // Skins are gathered in the same main-then-melee order as weapons, so index i pairs each
        // weapon with its skin. The skin list must be at least as long as the weapon list.
        List<string> weaponSkinList = new List<string>();
        weaponSkinList.AddRange(m_GameClient.currentLoadout.mainWeaponSkins);
        weaponSkinList.AddRange(m_GameClient.currentLoadout.meleeWeaponSkins);

        // weapon
        for (int i = 0; i < weaponList.Count; i++)
        {
            string l_weapon = weaponList[i];
            string l_weaponSkin = weaponSkinList[i];

            if (m_GameClient.isMe)
                AssetsToLoad.Add(l_weapon + "_1st");
            else
                AssetsToLoad.Add(l_weapon + "_3rd");

            // Example: remote weapon X with skin Y adds "X_3rd" and "X_skin_Y_3rd". With no skin,
            // only "X_3rd" is added here.
            if (string.IsNullOrEmpty(l_weaponSkin))
                continue;

            // A weapon with no skin selected gets its default skin in Update, and only when the
            // weapon has one.
            string skinAssetName = l_weapon + "_skin_" + l_weaponSkin;
            if (m_GameClient.isMe)
                AssetsToLoad.Add(skinAssetName + "_1st");
            else
                AssetsToLoad.Add(skinAssetName + "_3rd");
        }

        //grenade
        foreach (string l_grenade in m_GameClient.currentLoadout.grenades)
        {
            // Grenades always load their default skin alongside the model.
            string l_grenadeSkin = l_grenade + "_skin_default";
            if (m_GameClient.isMe)
            {
                AssetsToLoad.Add(l_grenade + "_1st");
                AssetsToLoad.Add(l_grenadeSkin + "_1st");
            }
            else
            {
                AssetsToLoad.Add(l_grenade + "_3rd");
                AssetsToLoad.Add(l_grenadeSkin + "_3rd");
            }
        }

        // kamikaze
        if (m_GameClient.currentLoadout.HasSkill(com.branevia.ballistic.model.item.game.hero.skill.HeroSkill.Kamikaze))
        {
            if (m_GameClient.isMe)
                AssetsToLoad.Add("kamikazeGrenade_1st");
            else
                AssetsToLoad.Add("kamikazeGrenade_3rd");
        }

        // vanity items
        foreach (string l_vanityItem in m_GameClient.currentLoadout.vanityItems)
        {
            // Vanity item names are used as given, with no perspective suffix.
            AssetsToLoad.Add(l_vanityItem);
        }

        // load shared bundle first
        // then load character models and weapons
        AssetLoader.Instance.LoadSharedBundle(SharedAssetsWereLoaded);
    }

    /// <summary>
    /// Callback of LoadSharedBundle. A null bundle is skipped, and the player's assets are
    /// requested either way, all as WEAPON type.
    /// </summary>
    void SharedAssetsWereLoaded(string p_name, AssetBundle p_bundle)
    {
        if(p_bundle != null)
            p_bundle.LoadAll();

        AssetLoader.Instance.LoadAsset(AssetsToLoad.ToArray(), AssetType.WEAPON);
    }

    void Update()
    {
        // wait for all assets to be loaded before instantiating
        if (!m_assetsReady)
        {
            foreach (string asset in AssetsToLoad)
            {
                // The flag is set before each check and cleared at the first missing asset, so it
                // ends true only when every listed name is cached.
                m_assetsReady = true;
                if (AssetLoader.Instance.LoadPreCachedAsset(asset) == null)
                {
                    m_assetsReady = false;
                    break;
                }
            }
        }

        // load alternative weapon functions for third person mesh
        if (m_assetsReady && !m_GameClient.isMe)
        {
            // Remote players only. A main weapon whose third-person controller reports a secondary
            // function also needs its "_secondfunction_3rd" asset. A missing one is appended and
            // requested, and readiness is cleared so the whole list is polled again next frame.
            for (int i = 0; i < m_GameClient.currentLoadout.mainWeapons.Length; i++)
            {
                string weaponName = m_GameClient.currentLoadout.mainWeapons[i];
                string assetNameWeapon = weaponName + "_3rd";

                WeaponController controller = AssetLoader.Instance.LoadPreCachedAsset(assetNameWeapon).GetComponent<WeaponController>();
                if (controller.HasSecondaryFunction)
                {
                    string secondaryAssetName = weaponName + "_secondfunction_3rd";
                    GameObject asset = AssetLoader.Instance.LoadPreCachedAsset(secondaryAssetName);
                    if (asset == null)
                    {
                        AssetsToLoad.Add(secondaryAssetName);
                        AssetLoader.Instance.LoadAsset(secondaryAssetName, AssetType.WEAPON);
                        m_assetsReady = false;
                    }
                }
            }
        }

        // load weapon skins
        if(m_assetsReady)
        {
            // compose the list of skins to load using the default skin to replace the skin with no skin selected
            if(m_skinsToLoad == null)
            {
                // This runs after the main assets are cached, because it reads HasDefaultSkin from
                // each weapon's loaded controller.
                m_skinsToLoad = new List<string>();

                List<string> weaponList = new List<string>();
                weaponList.AddRange(m_GameClient.currentLoadout.mainWeapons);
                weaponList.AddRange(m_GameClient.currentLoadout.meleeWeapons);

                List<string> weaponSkinList = new List<string>();
                weaponSkinList.AddRange(m_GameClient.currentLoadout.mainWeaponSkins);
                weaponSkinList.AddRange(m_GameClient.currentLoadout.meleeWeaponSkins);

                for(int i = 0; i < weaponList.Count; i++)
                {
                    string l_weapon = weaponList[i];
                    string l_weaponSkin = weaponSkinList[i];

                    if(string.IsNullOrEmpty(l_weaponSkin))
                    {
                        string l_weaponAsset = l_weapon;
                        
                        if(m_GameClient.isMe)
                            l_weaponAsset += "_1st";
                        else
                            l_weaponAsset += "_3rd";
                        
                        GameObject l_weaponObject = AssetLoader.Instance.LoadPreCachedAsset(l_weaponAsset);
                        WeaponController l_weaponController = l_weaponObject.GetComponent<WeaponController>();
                        
                        if(l_weaponController.HasDefaultSkin)
                        {
                            if(m_GameClient.isMe)
                                m_skinsToLoad.Add(l_weapon + "_skin_default_1st");
                            else
                                m_skinsToLoad.Add(l_weapon + "_skin_default_3rd");
                        }
                    }
                }

                // Nothing is requested when no weapon needs a default skin.
                if(m_skinsToLoad.Count > 0)
                    AssetLoader.Instance.LoadAsset(m_skinsToLoad.ToArray(), AssetType.WEAPON);
            }

            // An empty skin list counts as ready, so spawning can go ahead in the same frame the
            // list is built.
            bool skinsReady = true;
            foreach(string skin in m_skinsToLoad)
            {
                if(AssetLoader.Instance.LoadPreCachedAsset(skin) == null)
                {
                    skinsReady = false;
                    break;
                }
            }

            // Remote characters are placed at this fixed far-away point rather than at the spawn
            // location.
            Vector3 hiddenPosition = new Vector3(1000, -10000, 0f);

            if (skinsReady)
            {
                FPSCharacter spawnedPlayer = null;
                SpawnLocation spawnLocation = GameController.gameController.gameMode.GetSpawnLocationById(m_SpawnEvent.Sender.team, m_SpawnEvent.SpawnLocationId);
                // A character already registered for this client is reused and moved. Otherwise a
                // new one is instantiated from the container and registered.
                if (!GameController.gameController.activePlayers.ContainsKey(m_GameClient.gameClientId))
                {
                    Vector3 spawnPosition = spawnLocation.SpawnPosition;
                    if (!m_GameClient.isMe)
                        spawnPosition = hiddenPosition;

                    spawnedPlayer = ((GameObject)Instantiate(m_CharacterContainer, spawnPosition, spawnLocation.SpawnRotation)).GetComponent<FPSCharacter>();
                    spawnedPlayer.team = m_PlayerTeam;
                    spawnedPlayer.ownerID = m_SpawnEvent.SenderId;
                    spawnedPlayer.gameClient = m_GameClient;

                    GameController.gameController.IncludeOnActivePlayersTable(spawnedPlayer);
                }
                else
                {
                    // On reuse, only position, rotation, team and client are updated, and ownerID
                    // keeps its earlier value. Remote players also get their state position set to
                    // the hidden point.
                    spawnedPlayer = GameController.gameController.activePlayers[m_GameClient.gameClientId];
                    if (!m_GameClient.isMe)
                    {
                        spawnedPlayer.transform.position = hiddenPosition;
                        spawnedPlayer.state.position = hiddenPosition;
                    }
                    else
                    {
                        spawnedPlayer.transform.position = spawnLocation.SpawnPosition;
                    }
                    spawnedPlayer.transform.rotation = spawnLocation.SpawnRotation;
                    spawnedPlayer.team = m_PlayerTeam;
                    spawnedPlayer.gameClient = m_GameClient;
                }

                // The character is deactivated before its Spawn call receives the event. This
                // spawner is then destroyed, ending its polling.
                spawnedPlayer.gameObject.SetActive(false);
                spawnedPlayer.Spawn(m_SpawnEvent);

                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// One handler serves both user-list changes and deaths. It ignores events without a sender id
    /// or from other clients; otherwise it cancels the pending spawn by destroying this object.
    /// </summary>
    void UserDiedOrDisconnectedBeforeSpawn(INetworkEvent p_event)
    {
        GameClientNetworkEvent hasSenderId = p_event as GameClientNetworkEvent;
        if (hasSenderId == null)
            return;

        if (hasSenderId.SenderId != m_GameClient.gameClientId)
            return;

        Destroy(gameObject);
    }

    void OnDisable()
    {
        NetworkManager.networkManager.gameController.onUserListChanged -= UserDiedOrDisconnectedBeforeSpawn;
        NetworkManager.networkManager.gameController.onDie             -= UserDiedOrDisconnectedBeforeSpawn;

        // The game-end unsubscribe is skipped when the controller or its game mode is already
        // null.
        if(GameController.gameController != null && GameController.gameController.gameMode != null)
            GameController.gameController.gameMode.onGameEnd               -= GameEnd;
    }
}
