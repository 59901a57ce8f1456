/*
 * Shows one weapon at a time from a list, with next and previous browsing, a 2D preview, an
 * asynchronously loaded 3D model with an optional skin, and a buy action. DisplayWeapon updates
 * the view and starts a callback chain: the shared bundle loads first, then the weapon's
 * first-person asset, then an optional skin, ending in WeaponLoadingFinished. A coroutine waits
 * for the loading flag, then instantiates the model and passes it to the 3D view. On disable the
 * list and index are saved so Reopen can show the same weapon again.
 */
using Branevia.Ballistic.Presentation.Adapter;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using com.branevia.platform;
using com.branevia.platform.model;
using com.branevia.platform.model.response;

using Branevia.Ballistic.Presentation.Tools;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.settings;

using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item;

/// <summary>
/// Detailed weapon screen controller.
/// </summary>

public class DetailedWeaponController : BallisticScreenController {

	private Weapon3dView m_3dview;
	private Weapon2dPreviewComponent m_2dView;

	/// <summary>
	/// Set only while null, so later calls keep browsing this list until OnViewDisabled clears it.
	/// </summary>
	private List<IWeaponAdapter> m_currentList;
	private List<IWeaponAdapter> m_previousList;
	private int m_currentIndex;
	private int m_previousIndex;
	private string m_currentWeapon;
	private string m_currentSkin;
	private GameObject m_currentModel;
	private GameObject m_currentSkinPrefab;
	/// <summary>
	/// Set to -1 or 1 by the browse buttons, passed once to the view and then reset to 0, so direct
	/// calls show no direction.
	/// </summary>
	private int m_direction;
	private bool m_hasNext;
	private bool m_hasPrevious;
	private bool m_loadingDone;
	private Object m_asset;
	private Transform m_modelRef;
	/// <summary>
	/// Only the first finished load of a showing starts the hand-off coroutine; later models reach
	/// the 3D view through Finished3dCallOut.
	/// </summary>
	private bool m_alreadyShown3dWeapon;

	/// <summary>
	/// A one-item list leaves both browse buttons disabled.
	/// </summary>
	public void DisplayWeapon (IWeaponAdapter p_weapon)
	{
		List<IWeaponAdapter> list = new List<IWeaponAdapter>();
		list.Add(p_weapon);
		DisplayWeapon(list, 0);
	}
	
	public void Reopen(){
		DisplayWeapon(m_previousList, m_previousIndex);
	}
	
	public void DisplayWeapon (List<IWeaponAdapter> p_list, int p_index)
	{
		if(m_currentList == null){
			m_currentList = p_list;
		}
		float bonusXp = 0;
		// The XP bonus is read only when the weapon has one and weapon info settings exist;
		// otherwise it stays 0.
		if(p_list[p_index].IsBonusAvailable(WeaponBoost.Type.XPBonus)){
			if(SettingsContainer.Instance.GetSettingsOfType<WeaponInfoSettings>() != null && SettingsContainer.Instance.GetSettingsOfType<WeaponInfoSettings>().Count > 0){
				bonusXp = SettingsContainer.Instance.GetSettingsOfType<WeaponInfoSettings>()[0].GetWeaponBonusInfo(WeaponBoost.Type.XPBonus);
			}
		}
		
		m_currentIndex = p_index;
		// For a list of 3 at index 2, next is unavailable and previous is available.
		m_hasNext = p_index < m_currentList.Count - 1;
		m_hasPrevious = p_index > 0;
		m_view.EnableNextButton(false);
		m_view.EnablePreviousButton(false);
		m_view.DisplayWeapon(m_currentList[p_index], PlayerItemUtils.HasAnyHeroForWeapon(m_currentList[p_index].GetGameItem() as Weapon), bonusXp, m_direction);
	    m_direction = 0;
		m_view.Get2dView().SetBg(ColorMapper.Instance.GetItemColor(p_list[p_index].GetItemQuality()).QualityColor);
		m_view.ShowLoading();
		LoadWeapon(p_list[p_index].GetModel(), p_list[p_index].GetWeaponCategory(), p_list[p_index].GetSkin() );
	}

	protected override string Path {
		get {
			return "weapon_purchase";
		}
	}

	protected DetailedWeaponView m_view { 
		get{ return base.m_view as DetailedWeaponView; }
	}
	
	public void LoadWeapon (string p_weaponName,WeaponCategory p_weaponCategory, string p_skin)
	{
		if(!m_3dview){
			m_3dview = m_view.Get3dView();
		}
		if(!m_2dView){
			m_2dView = m_view.Get2dView();
		}
		
		m_currentWeapon = p_weaponName;
		m_currentSkin = p_skin;

		m_2dView.SetWeaponTexture(p_weaponName, p_skin);
		// Cleared so a running hand-off coroutine waits for the new asset instead of showing the
		// old one.
		m_loadingDone = false;
		LoadSharedAssets();
		m_view.EnableNextButton(m_hasNext);
		m_view.EnablePreviousButton(m_hasPrevious);
	}
	
	private void LoadSharedAssets(){
		SingletonBehaviour<Ballistic.Asset.Utils.AssetLoader>.Instance.LoadSharedBundle(SharedAssetsWereLoaded);
	}
	
	private void SharedAssetsWereLoaded(string p_name, AssetBundle p_bundle){
		if (p_bundle != null)
			p_bundle.LoadAll();
		
		m_loadingDone = false;

		SingletonBehaviour<Ballistic.Asset.Utils.AssetLoader>.Instance
			.LoadAsset(m_currentWeapon + "_1st", AssetType.WEAPON, FinishedLoadingWeapon);
	}
	
	private void FinishedLoadingWeapon(Object p_asset){
		// Drops a result for a weapon that is no longer current, such as one finishing after a
		// quick browse.
		if (p_asset.name != m_currentWeapon + "_1st")
			return;

		
		// Strips the suffix and looks for a child with the base name, then with "_A" appended;
		// "gun_1st" gives "gun" or "gun_A". If neither exists, loading stops and the flag stays
		// false.
		string originalAssetName = p_asset.name.Remove(p_asset.name.LastIndexOf ("_1st"));

		Transform modelRef = ((GameObject)p_asset).transform.FindChild(originalAssetName);
		if(!modelRef) {
			modelRef = ((GameObject)p_asset).transform.FindChild(originalAssetName + "_A");
		}
		if(!modelRef) {
			Debug.LogWarning("[Weapon3dController] Could not find 3d model");
			return;
		}
		
		m_asset = p_asset;
		m_modelRef = modelRef;

		// A weapon with a default skin and no skin requested uses "default"; the skin asset name
		// is the base name plus "_skin_", the skin and "_1st".
		if(((p_asset as GameObject).GetComponent<WeaponController>().HasDefaultSkin) && string.IsNullOrEmpty(m_currentSkin)){
			m_currentSkin = "default";
		}
		if(string.IsNullOrEmpty(m_currentSkin)){
			m_currentSkinPrefab = null;
			WeaponLoadingFinished();
		}else{
			SingletonBehaviour<Ballistic.Asset.Utils.AssetLoader>.Instance
				.LoadAsset(originalAssetName + "_skin_" + m_currentSkin + "_1st", AssetType.WEAPON, FinishedLoadingSkin);
		}
	}

	private void FinishedLoadingSkin(Object p_asset){
		// A non-GameObject result leaves the prefab null, and the model is then shown without a
		// skin.
		m_currentSkinPrefab = p_asset as GameObject;
		WeaponLoadingFinished();
	}
	
	private void WeaponLoadingFinished(){
		m_view.EnablePreviousButton(m_hasPrevious);

		m_loadingDone = true;
		if(!m_alreadyShown3dWeapon){
			m_alreadyShown3dWeapon = true;
			StopCoroutine(GiveWeaponToView());
			StartCoroutine(GiveWeaponToView());
		}
	}
	
	/// <summary>
	/// Waits a frame, then until loading is done, then instantiates the stored model child, names
	/// it after the asset and applies a copy of the skin definition. Only after that does it hide
	/// the spinner, hand the model to the 3D view and re-enable next.
	/// </summary>
	private IEnumerator GiveWeaponToView(){
		yield return null;
		while(!m_loadingDone){
			yield return null;
		}
		m_currentModel = ((Transform)GameObject.Instantiate(m_modelRef, Vector3.zero, Quaternion.identity)).gameObject;
		m_currentModel.transform.name = m_asset.name;
		if(m_currentSkinPrefab != null){
			WeaponSkinDefinition tempSkin = GameObject.Instantiate(m_currentSkinPrefab.GetComponent<WeaponSkinDefinition>()) as WeaponSkinDefinition;
			tempSkin.ApplyFor3dView(m_currentModel.transform);
		}

		m_view.HideLoading();
		m_3dview.SetModel(m_currentModel);
		m_view.EnableNextButton(m_hasNext);
	}
	
	public override void OnViewDisabled ()
	{
		base.OnViewDisabled ();
		// Saved for Reopen; the shown flag is reset so the next showing starts the hand-off again.
		m_previousIndex = m_currentIndex;
		m_previousList  = m_currentList;
		m_currentList = null;
		m_currentIndex = 0;
		m_alreadyShown3dWeapon = false;
	}

	public void PreviousOnClick ()
	{
		// Keeping the index in range depends on this button being enabled only when m_hasPrevious
		// is true.
		m_currentIndex--;
		m_direction = -1;
		DisplayWeapon(m_currentList, m_currentIndex);
	}

	public void NextOnClick ()
	{
		m_currentIndex++;
		m_direction = 1;
		DisplayWeapon(m_currentList, m_currentIndex);
	}

	public void Finished3dCallIn ()
	{
	}
	public void Finished3dCallOut ()
	{
		// Runs the model hand-off again so the current model is given to the 3D view.
		StopCoroutine(GiveWeaponToView());
		StartCoroutine(GiveWeaponToView());
	}
	public void OnBuyClick ()
	{
		IWeaponAdapter weaponAdapter = m_currentList[m_currentIndex];
		// Lockbox weapons open the lockbox purchase, while other weapons open the modal purchase;
		// the screen hides either way.
		if(weaponAdapter is ILockboxWeaponAdapter){
			QCApplication.Instance.UI.LockboxPopup.Buy((weaponAdapter as ILockboxWeaponAdapter).GetLockbox());
		}else{
			QCApplication.Instance.UI.Modal.Purchase.DisplayWeapon(
				weaponAdapter.GetWeapon(), 1, true, false, false, this);
		}
		m_view.Hide();
	}
}
