/*
 * Shows a high-detail 3D hero model with its vanity appendages and keeps both in step with the
 * player's inventory. LoadHero builds the model's asset name, loads the shared bundle first if
 * needed, and then requests the model. The load callback drops stale results, and a coroutine
 * strips and prepares the instance before handing it to the view. Callers fill a per-location
 * wanted map of vanity items, and each frame Update compares it with what is attached, attaching
 * cached assets and removing what is no longer wanted. Full item sets from the hero's loadouts
 * drive set effects on the appendages.
 */
using com.branevia.ballistic.model.item;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.bundle;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.player;
using Branevia.Ballistic.Business.Notification;
using Branevia.Ballistic.Business.Item;
using com.branevia.platform;
using Ballistic.Appendages;
using Ballistic.Asset.Utils;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Soldier3dController : BallisticScreenController
{
    public enum RequestOrigin
    {
        None,
        Overview,
        OverviewSkins,
        ShopSkins
    }

    /// <summary>
    /// Target vanity item per location; Update moves the attached state toward it, while the next
    /// two maps record what is attached and the appendage objects made for it.
    /// </summary>
    private Dictionary<VanityLocation, VanityItem> m_wantedVanityItems = new Dictionary<VanityLocation, VanityItem>();
    private Dictionary<VanityLocation, VanityItem> m_currentVanityItems = new Dictionary<VanityLocation, VanityItem>();
    private Dictionary<VanityLocation, List<Appendage>> m_currentAppendages = new Dictionary<VanityLocation, List<Appendage>>();
    private Dictionary<PlayerLoadout, List<ItemSet>> m_fullSets = new Dictionary<PlayerLoadout, List<ItemSet>>();

    private GameObject m_currentHeroModel;
    private AppendageRoot m_currentAppendageRoot;
    private HeroSkin m_currentSkin;

    private string m_skinModel;

    /// <summary>
    /// Set once a non-null shared bundle has arrived; until then model loading waits for the bundle
    /// and Update does nothing.
    /// </summary>
    private bool m_sharedAssetLoaded;

    private PlayerHero m_playerHero;
    /// <summary>
    /// First non-empty list of full sets among the hero's loadouts, or null when there is none;
    /// used for set effects on appendages.
    /// </summary>
    private List<ItemSet> m_fullSetsToDisplay;

    protected override string Path
    {
        get
        {
            return "soldier_3d";
        }
    }

    protected new Soldier3dView m_view { get { return base.m_view as Soldier3dView; } }

    public void DisplayView(bool p_value)
    {
        if (p_value)
        {
            m_view.Show();
        }
        else
        {
            m_view.Hide();
        }
    }

    public override void OnViewEnabled()
    {
        base.OnViewEnabled();

        // Paired with the removal on disable; without that removal, each enable would add another
        // handler and refresh several times per update.
        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleOnPlayerProfileAndInventoryUpdate;

        ReloadAppendages();
        ReloadFullSets();
    }

    public override void OnViewDisabled()
    {
        base.OnViewDisabled();

        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleOnPlayerProfileAndInventoryUpdate;
    }

    private void HandleOnPlayerProfileAndInventoryUpdate()
    {
        ReloadAppendages();
        ReloadFullSets();
    }

    public void LoadHero(HeroSkin p_skin, RequestOrigin p_origin)
    {
        // Clears the current skin and model name and stops an unfinished setup coroutine; once the
        // name is replaced below, a model still loading for an earlier skin no longer matches and
        // is ignored.
        CancelLoading();

        m_currentSkin = p_skin;
        m_view.SetRequestOrigin(p_origin);

        m_view.DisableControls();

        if (m_currentHeroModel != null)
        {
            Destroy(m_currentHeroModel);
        }

        // The model name is the skin's model, prefixed with the lowercased hero class unless it
        // already starts with it, plus a high-detail suffix: for class Tank, models tank_red and
        // _red both become tank_red_high.
        string heroIdentifier = p_skin.HeroUniqueIdentifier.ToString().ToLower();
        if (m_currentSkin.ItemModel.StartsWith(heroIdentifier))
        {
            m_skinModel = m_currentSkin.ItemModel + "_high";
        }
        else
        {
            m_skinModel = heroIdentifier + m_currentSkin.ItemModel + "_high";
        }

        // The first load waits for the shared bundle, whose callback then loads the model.
        if (!m_sharedAssetLoaded)
        {
            AssetLoader.Instance.LoadSharedBundle(SharedAssetsWereLoaded);
        }
        else
        {
            LoadModel();
        }

        m_playerHero = PlayerItemUtils.GetPlayerHero(p_skin.HeroUniqueIdentifier);

        // Attached appendages are dropped, and the wanted map and full sets are rebuilt for this
        // hero's equipped items.
        ReloadAppendages();
        ResetVanityItems();
        ReloadFullSets();
    }

    /// <summary>
    /// Starts from the equipped items and replaces only this item's location, so other slots keep
    /// showing what is equipped; the asset request fills the cache that Update reads.
    /// </summary>
    public void LoadVanity(VanityItem p_vanity)
    {
        ResetVanityItems();

        m_wantedVanityItems[p_vanity.Location] = p_vanity;
            
        AssetLoader.Instance.LoadAsset(p_vanity.ItemModel, AssetType.WEAPON, null);
    }
    
    /// <summary>
    /// Also starts from the equipped items, so this location ends up empty even if an equipped item
    /// sits there.
    /// </summary>
    public void UnloadVanity(VanityItem p_vanity)
    {
        ResetVanityItems();

        m_wantedVanityItems.Remove(p_vanity.Location);
    }

    /// <summary>
    /// Each equipped vanity id is resolved through the player's inventory to its catalog item,
    /// which becomes the wanted item for its location; a later equipped item at the same location
    /// overwrites an earlier one.
    /// </summary>
    public void ResetVanityItems()
    {
        m_wantedVanityItems.Clear();
        
        if(m_playerHero != null)
        {
            foreach (string playerSkinId in m_playerHero.EquippedVanityItems.Values)
            {
                VanityItem equippedVanity = PlayerItemContainer.Instance.GetPlayerItem(playerSkinId).BaseGameItem as VanityItem;
                m_wantedVanityItems[equippedVanity.Location] = equippedVanity;

                AssetLoader.Instance.LoadAsset(equippedVanity.ItemModel, AssetType.WEAPON, null);
            }
        }
    }

    /// <summary>
    /// For example, if the first loadout has no full sets and the second has two, the second's list
    /// is the one used for effects.
    /// </summary>
    public void ReloadFullSets()
    {
        m_fullSets.Clear();
        m_fullSetsToDisplay = null;

        Dictionary<PlayerHero, List<PlayerLoadout>> heroesLoadouts = PlayerItemContainer.Instance.GetHeroesLoadouts();
        if (m_playerHero != null && heroesLoadouts.ContainsKey(m_playerHero))
        {
            foreach (PlayerLoadout playerLoadout in heroesLoadouts[m_playerHero])
            {
                List<ItemSet> fullSets = ItemSetFacade.DefaultInstance.GetFullSetsForHeroAndPlayerLoadout(m_playerHero, playerLoadout);
                m_fullSets[playerLoadout] = fullSets;
                    
                if(m_fullSetsToDisplay == null && fullSets.Count > 0)
                {
                    m_fullSetsToDisplay = fullSets;
                }
            }
        }
        
    }

    /// <summary>
    /// Detaches everything and forgets the attached state but keeps the wanted map, so the next
    /// Update sees every wanted item as missing and attaches it again.
    /// </summary>
    private void ReloadAppendages()
    {
        foreach (List<Appendage> vanity in m_currentAppendages.Values)
        {
            foreach (Appendage appendage in vanity)
            {
                m_view.RemoveAppendage(appendage);
            }
        }

        m_currentAppendages.Clear();
        m_currentVanityItems.Clear();
    }

    private void Update()
    {
        // Nothing is reconciled until shared assets are loaded and a model with an appendage root
        // exists.
        if (m_sharedAssetLoaded && m_currentAppendageRoot != null)
        {
            bool displayLoading = false;
            foreach (VanityLocation vanityLocation in System.Enum.GetValues(typeof(VanityLocation)))
            {
                VanityItem wantedVanity, currentVanity;
                m_wantedVanityItems.TryGetValue(vanityLocation, out wantedVanity);
                m_currentVanityItems.TryGetValue(vanityLocation, out currentVanity);

                // A location missing from a map reads as null, so no wanted item beside an
                // attached one means removal, and any other difference means attach or replace.
                if (wantedVanity != currentVanity)
                {
                    if (wantedVanity == null)
                    {
                        List<Appendage> appendages;
                        m_currentAppendages.TryGetValue(vanityLocation, out appendages);

                        if (appendages != null)
                        {
                            foreach (Appendage appendage in appendages)
                            {
                                m_view.RemoveAppendage(appendage);
                            }
                        }

                        m_currentAppendages.Remove(vanityLocation);
                        m_currentVanityItems.Remove(vanityLocation);
                    }
                    else
                    {
                        GameObject vanityAsset = AssetLoader.Instance.LoadPreCachedAsset(wantedVanity.ItemModel);
                        // The asset is not cached yet; the location stays unchanged and is retried
                        // next frame while the loading indicator shows.
                        if (vanityAsset == null)
                        {
                            displayLoading = true;
                        }
                        else
                        {
                            List<Appendage> appendages;
                            m_currentAppendages.TryGetValue(vanityLocation, out appendages);

                            if (appendages != null)
                            {
                                foreach (Appendage appendage in appendages)
                                {
                                    Destroy(appendage.gameObject);
                                }
                            }

                            m_currentAppendages[vanityLocation] = m_currentAppendageRoot.AttachAsset(wantedVanity.ItemModel);
                            m_view.PrepareAppendages(m_currentAppendages[vanityLocation]);

                            foreach (Appendage appendage in m_currentAppendages[vanityLocation])
                            {
                                GameObjectHelper.SetLayerRecursively(appendage.transform, LayerMask.NameToLayer("3DHUD"));

                                if(m_fullSetsToDisplay != null)
                                {
                                    ItemSetEffectRoot[] effects = appendage.GetComponentsInChildren<ItemSetEffectRoot>(true);
                                    foreach(ItemSetEffectRoot effect in effects)
                                    {
                                        effect.CheckEffects(m_fullSetsToDisplay);
                                    }
                                }
                            }

                            // Team color is requested again after each attach so the new
                            // appendages are colored like the model.
                            UpdateTeamColor();

                            m_currentVanityItems[vanityLocation] = wantedVanity;
                        }
                    }
                }
            }

            m_view.ShowLoading(displayLoading);
        }
    }

    private void UpdateTeamColor()
    {
        m_view.RequestTeamColorChange();
    }

	public void SetRequestOrigin(RequestOrigin p_origin)
	{
		m_view.SetRequestOrigin(p_origin);
	}

    /// <summary>
    /// A null bundle leaves the flag unset, so the next LoadHero asks for the shared bundle again,
    /// but the model is loaded either way.
    /// </summary>
    private void SharedAssetsWereLoaded(string p_name, AssetBundle p_bundle)
    {
        if (!m_sharedAssetLoaded && p_bundle != null)
        {
            m_sharedAssetLoaded = true;
            
            p_bundle.LoadAll();
        }
        
        LoadModel();
    }

    private void LoadModel()
    {
        if (m_skinModel != null)
        {
			Debug.Log(m_skinModel);
            AssetLoader.Instance.LoadAsset(m_skinModel, AssetType.WEAPON, HandleAssetLoaded);
        }
    }

    private void CancelLoading()
    {
        m_skinModel = null;
        m_currentSkin = null;

        StopAllCoroutines();
    }

    private void HandleAssetLoaded(Object p_asset)
    {
        // Assets that arrive for a model name other than the current one are dropped, which keeps
        // a slow earlier load from replacing the newer model.
        if (m_currentSkin == null || string.IsNullOrEmpty(m_skinModel) || !m_skinModel.Equals(p_asset.name))
        {
            return;
        }

        m_currentHeroModel = (GameObject)Instantiate(p_asset, Vector3.zero, Quaternion.identity);

        StartCoroutine(SetupSoldier());
    }

    /// <summary>
    /// Setup is spread over frames: the first yield lets the deferred Destroy calls finish before
    /// team colors are set and the model is shown, and controls are enabled two frames after the
    /// view receives the model.
    /// </summary>
    private IEnumerator SetupSoldier()
    {
        m_currentAppendageRoot = m_currentHeroModel.GetComponent<Ballistic.Appendages.AppendageRoot>();

        if (m_currentAppendageRoot == null)
        {
            m_currentAppendageRoot = m_currentHeroModel.AddComponent<Ballistic.Appendages.AppendageRoot>();
        }

        // The new root has nothing attached yet, so the attached state is cleared and the wanted
        // items are reset for Update to attach onto this model.
        ReloadAppendages();
        ResetVanityItems();

        QualityDependentObject[] qualityObjects = m_currentHeroModel.GetComponentsInChildren<QualityDependentObject>(true);
        for (int i = 0; i < qualityObjects.Length; ++i)
        {
            Destroy(qualityObjects[i]);
        }

        HitBox[] hitBoxes = m_currentHeroModel.GetComponentsInChildren<HitBox>(true);
        for (int i = 0; i < hitBoxes.Length; ++i)
        {
            Destroy(hitBoxes[i].gameObject);
        }

        SkinnedMeshRenderer[] renderers = m_currentHeroModel.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            string childName = renderers[i].gameObject.name;
            // Only the high-detail meshes stay; children named for low, medium or shadow variants
            // are removed.
            if (childName.EndsWith("_low") || childName.EndsWith("_medium") || childName.EndsWith("_shadow"))
            {
                Destroy(renderers[i].gameObject);
            }
        }

        yield return null;

        SoldierViewSkinController[] skinController = m_currentHeroModel.GetComponentsInChildren<SoldierViewSkinController>(true);

        for (int i = 0; i < skinController.Length; i++)
        {
            skinController[i].SetTeamColor(true);
        }

        m_currentHeroModel.SetActive(true);

        yield return null;

        if (m_currentSkin.HeroUniqueIdentifier == HeroClass.Tank)
        {
            m_currentHeroModel.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);
        }
        
        m_view.SetHeroModel(m_currentHeroModel);

        yield return null;
        yield return null;

        m_view.EnableControls();
    }
}
