/*
 * Shows a 3D model of the weapon currently selected in the arsenal screen. Loading runs as a chain
 * of asset callbacks, each started from the previous one: the shared bundle first, then the weapon
 * asset, then the skin asset when a skin applies. The weapon's name, category and quality are set
 * on the view at once, but the model is handed over only when the chain finishes.
 */
using com.branevia.ballistic.model.item.game.weapon;
using UnityEngine;
using com.branevia.ballistic.factory;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero;

public class Weapon3dController : BallisticScreenController {

	protected override string Path {
		get {
			return "weapon_3d";
		}
	}
	protected Weapon3dView m_view {
		get {
			return base.m_view as Weapon3dView;
		}
	}

	private string m_currentWeapon;
	private GameObject m_currentModel;
	private ArsenalWeaponWindow.WeaponItem m_currentWeaponItem;
	private string m_skinName;

	public override void OnViewEnabled ()
	{
		base.OnViewEnabled ();
		m_currentWeaponItem = ((ArsenalScreenView)BallisticScreenController.GetView("overview_arsenal",null)).CurrentWindow.GetCurrentWeaponItem();		
		m_skinName = m_currentWeaponItem.weapon.SkinName;
		LoadWeapon(m_currentWeaponItem.weapon.ItemName, m_currentWeaponItem.weapon.ItemModel, m_currentWeaponItem.weapon.Category);
	}

	private void LoadWeapon(string p_weaponName, string p_weaponModel, WeaponCategory p_weaponCategory)
	{
		m_currentWeapon = p_weaponModel;
		LoadSharedAssets();

		m_view.SetWeapon(p_weaponName, p_weaponCategory, m_currentWeaponItem.weapon.Quality);
	}

	private void LoadSharedAssets()
	{
		SingletonBehaviour<Ballistic.Asset.Utils.AssetLoader>.Instance.LoadSharedBundle(SharedAssetsWereLoaded);
	}

	private void SharedAssetsWereLoaded(string p_name, AssetBundle p_bundle)
	{	
		if(p_bundle != null)
			p_bundle.LoadAll();
			
		SingletonBehaviour<Ballistic.Asset.Utils.AssetLoader>.Instance.LoadAsset(m_currentWeapon + "_1st", AssetType.WEAPON, FinishedLoadingWeapon);
	}

	private void FinishedLoadingSkin(Object p_asset)
	{
		WeaponSkinDefinition skin = Instantiate((p_asset as GameObject).GetComponent<WeaponSkinDefinition>()) as WeaponSkinDefinition;		
		skin.ApplyFor3dView(m_currentModel.transform);
		m_currentModel.gameObject.SetActive(true);
		m_view.SetModel(m_currentModel);
	}

	private void FinishedLoadingWeapon(Object p_asset)
	{			
		// The model child is named after the asset without its _1st suffix, or with _A added: an
		// asset gun_1st looks for gun, then gun_A. If neither exists, loading stops and the view
		// gets no model.
		var name = p_asset.name.Remove(p_asset.name.LastIndexOf("_1st"));
		Transform model = (p_asset as GameObject).transform.FindChild(name);

		if(model == null)
			model = (p_asset as GameObject).transform.FindChild(name + "_A");

		if(model == null)
		{
			Debug.LogWarning("[Weapon3dController] Could not find 3d model");
			return;
		}
		
		m_currentModel = (Instantiate(model, Vector3.zero, Quaternion.identity) as Transform).gameObject;
		m_currentModel.transform.name = p_asset.name;

		// A weapon that has a default skin but no skin name uses the default skin.
		if((p_asset as GameObject).GetComponent<WeaponController>().HasDefaultSkin && string.IsNullOrEmpty(m_skinName)) 
		{
			m_skinName = "default";
		}

		if(!string.IsNullOrEmpty(m_skinName))
		{
			// The model stays hidden until FinishedLoadingSkin has applied the skin and activated
			// it.
			m_currentModel.gameObject.SetActive(false);			
			SingletonBehaviour<Ballistic.Asset.Utils.AssetLoader>.Instance.LoadAsset(m_currentWeapon + "_skin_" + m_skinName + "_1st", AssetType.WEAPON, FinishedLoadingSkin);
		}else
			m_view.SetModel(m_currentModel);
	}
}
