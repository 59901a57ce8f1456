/*
 * Loads the custom lockbox models for the current event, once, after the season reports an event
 * as active. Update polls until then and calls Initialize a single time, which reads the event's
 * lockbox item ids and starts a chain over them. For each id, the shared asset bundle is loaded
 * first (only once), then the item's model asset. Each loaded model is instantiated, parented
 * under the popup controller and registered with it. The loaded counter then picks the next index,
 * and after the last one the component destroys itself. Setup must supply the controller before
 * any model finishes loading.
 */
using UnityEngine;
using System.Collections.Generic;
using Ballistic.Asset.Utils;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.platform;

public class DynamicLockboxLoadComponent : MonoBehaviour
{
	private LockboxPopupController m_controller;
	private bool m_sharedAssetLoaded;
	private GameObject m_loadedGameObject;
	private string m_itemModel;
	private LockboxGameItem m_itemToLoad;
    private List<string> m_lbIds;
    /// <summary>
    /// Count of lockboxes handled so far, including those skipped for having no custom model; it
    /// doubles as the index of the next id to load.
    /// </summary>
    private int m_lockboxesLoaded;
    private int m_numberOfLbsToLoad;
    /// <summary>
    /// Set before loading starts so that Update stops polling and the chain is started at most
    /// once.
    /// </summary>
    private bool m_initialized;

	public void Setup(LockboxPopupController p_controller)
	{
		m_controller = p_controller;
	}

    private void Initialize()
    {
        m_lbIds = SeasonManager.Instance.GetEventLockboxItemIds();
        m_numberOfLbsToLoad = m_lbIds.Count;
        m_initialized = true;
    
        LoadLockbox();
    }

    private void Update()
    {
        if(m_initialized)
        {
            return;
        }
        if(SeasonManager.Instance.EventActive())
        {
            Initialize();
        }
    }

	private void LoadLockbox(int p_index = 0)
	{
        m_itemToLoad = GameItemContainer.Instance.GetGameItem(m_lbIds[p_index]) as LockboxGameItem;
		m_itemModel = m_itemToLoad.ItemModel;

		// The shared bundle is requested only until it has loaded once; later items go straight to
		// their model.
		if (!m_sharedAssetLoaded)
		{
			AssetLoader.Instance.LoadSharedBundle(SharedAssetsWereLoaded);
		}
		else
		{
			LoadModel();
		}
	}

	private void SharedAssetsWereLoaded(string p_name, AssetBundle p_bundle)
	{
		if (!m_sharedAssetLoaded && p_bundle != null)
		{
			m_sharedAssetLoaded = true;
			p_bundle.LoadAll();
		}
		// Continues to the model even when the bundle came back null, so one failed bundle load
		// does not stall the chain.
		LoadModel();
	}

	private void LoadModel()
	{
		// Items without a custom model still advance the counter, so the chain moves on instead of
		// waiting for a callback that never comes.
		if (m_itemModel != null && m_itemToLoad.HasCustomModel)
		{
            Debug.Log(m_itemModel);
			AssetLoader.Instance.LoadAsset(m_itemModel, AssetType.WEAPON, HandleAssetLoaded);
		}
		else
		{
            m_lockboxesLoaded++;
            LoadMoreLockboxes();
		}
	}

	private void HandleAssetLoaded(Object p_asset)
	{
		// Ignores callbacks whose asset name differs from the model currently awaited, so they do
		// not advance the counter or register a wrong object.
		if (string.IsNullOrEmpty(m_itemModel) || !m_itemModel.Equals(p_asset.name))
		{
			return;
		}
        m_loadedGameObject = (GameObject)Instantiate(p_asset, Vector3.zero, Quaternion.identity);
        m_lockboxesLoaded++;
        ConfigureLoadedLB();
        LoadMoreLockboxes();

	}

    private void ConfigureLoadedLB()
    {
        m_loadedGameObject.transform.parent = m_controller.transform;
        // Kept inactive under the controller, which decides when to show it.
        m_loadedGameObject.SetActive(false);
        m_controller.SetDynamicLockbox(m_loadedGameObject.GetComponent<DynamicLockboxConfigComponent>());
    }

    private void LoadMoreLockboxes()
    {
        // For example, with 3 ids, loading continues at index 1 and then 2, and the component is
        // removed after the third.
        if(m_lockboxesLoaded < m_numberOfLbsToLoad)
        {
            LoadLockbox(m_lockboxesLoaded);
        }
        else
        {
            Debug.Log("[DynamicLockboxLoadComponent.LoadMoreLockboxes] All dynamic Lockboxes loaded. Destroying component!");
            Destroy(this);
        }
    }
}
