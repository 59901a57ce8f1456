/*
 * On-screen tool for loading a weapon model and its skin from asset bundles by name. Start makes
 * one child root for first-person models and one for third-person models, and reads an optional
 * "weapon,skin" list. Update asks for the shared bundle until its callback records that it loaded,
 * and only then does OnGUI offer controls. LoadWeapon and LoadSkin each start two asynchronous
 * loads; their callbacks build or skin the models and clear the matching flags, and OnGUI shows a
 * waiting label while any flag is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Branevia.Asset.Utils;
using Ballistic.Asset.Utils;

public class WeaponDebugLoader : MonoBehaviour
{
	public TextAsset WeaponsList;
	
	/// <summary>
	/// Set by LoadWeapon. The callbacks and LoadSkin use it to build child and asset names, so
	/// LoadSkin must come after LoadWeapon.
	/// </summary>
	private string m_currentWeapon;
	private GameObject m_currentModelFirst;
	private GameObject m_currentModelThird;
	private bool m_sharedAssetsLoaded = false;
	private string m_weaponToLoad;
	private string m_skinToLoad;
	private bool m_autoLoadSkin = true;
	
	/// <summary>
	/// Parallel lists: the same index holds a weapon and its skin.
	/// </summary>
	private List<string> m_weaponsList = new List<string>();
	private List<string> m_skinsList = new List<string>();

	/// <summary>
	/// -1 before any choice, so the first "next" lands on index 0.
	/// </summary>
	private int m_currentWeaponIndex;
	
	/// <summary>
	/// A weapon callback that finds no matching child returns before clearing its flag, which
	/// leaves the GUI on the loading label.
	/// </summary>
	private bool m_loading
	{
		get
		{
			return m_loadingWeaponFirst ||
				m_loadingWeaponThird ||
				m_loadingSkinFirst ||
				m_loadingSkinThird;
		}
	}
	
	private bool m_loadingWeaponFirst;
	private bool m_loadingWeaponThird;
	private bool m_loadingSkinFirst;
	private bool m_loadingSkinThird;
	private Transform m_firstRoot;
	private Transform m_thirdRoot;
	
	private void Start()
	{					
		m_weaponToLoad = "carver18_ass";
		m_skinToLoad = "default";
		
		// Both roots sit at this object's origin. Each model is then offset from its root: +0.3 up
		// for first person, -0.3 for third person.
		m_firstRoot = new GameObject("first").transform;
		m_firstRoot.parent = transform;
		m_firstRoot.localPosition = Vector3.zero;
		m_firstRoot.localScale = Vector3.one;
		
		m_thirdRoot = new GameObject("third").transform;
		m_thirdRoot.parent = transform;
		m_thirdRoot.localPosition = Vector3.zero;
		m_thirdRoot.localScale = Vector3.one;		
		
		if(WeaponsList)
		{
			string weaponsString = WeaponsList.text;
			// Splits on any common line ending. Distinct drops repeated lines, so each pair is
			// added once. Lines with fewer than two comma fields, such as blank ones, are skipped,
			// and extra fields are ignored.
			string[] lines = weaponsString.Split(new string[] { "\r\n", "\n\r", "\n" }, StringSplitOptions.None);
			foreach (string line in lines.Distinct())
			{
				string[] split = line.Split(new char[]{ ',' });
				if(split.Length < 2) {continue;}
				m_weaponsList.Add(split[0]);
				m_skinsList.Add(split[1]);
			}
			
			m_currentWeaponIndex = -1;
		}
	}
	
	private void NextWeaponFromList()
	{
		// Wraps around: with 3 entries, index 2 goes to 0.
		SetListIndex((m_currentWeaponIndex + 1) % m_weaponsList.Count);
	}
	
	private void PrevWeaponFromList()
	{
		// Adding Count keeps the left side non-negative: index 0 with 3 entries gives 2. From the
		// starting -1 it gives (−2+3)%3 = 1.
		SetListIndex((m_currentWeaponIndex - 1 + m_weaponsList.Count) % m_weaponsList.Count);
	}
	
	private void SetListIndex(int p_index)
	{				
		m_currentWeaponIndex = p_index;
		m_weaponToLoad = m_weaponsList[m_currentWeaponIndex];
		m_skinToLoad = m_skinsList[m_currentWeaponIndex];
	}
	
	public void LoadWeapon(string p_weaponName)
	{				
		// Unused assets are unloaded only when the weapon name changes; reloading the same name
		// skips this.
		if(p_weaponName != m_currentWeapon)
		{
			Resources.UnloadUnusedAssets();
		}
		
		m_currentWeapon = p_weaponName;
		
		if(m_currentModelFirst != null)
		{
			Destroy(m_currentModelFirst);
		}
		
		if(m_currentModelThird != null)
		{
			Destroy(m_currentModelThird);
		}		
		
		// The flags are raised before the requests, so a callback that ran inside LoadAsset would
		// still clear them afterwards.
		m_loadingWeaponFirst = true;
		m_loadingWeaponThird = true;
	
		// For weapon "carver18_ass", the requests are "carver18_ass_1st" and "carver18_ass_3rd".
		AssetLoader.Instance.LoadAsset(m_currentWeapon + "_1st", AssetType.WEAPON, FinishedLoadingWeaponFirst);
		AssetLoader.Instance.LoadAsset(m_currentWeapon + "_3rd", AssetType.WEAPON, FinishedLoadingWeaponThird); 
	}
	
	public void LoadSkin(string p_skinName)
	{		
		m_loadingSkinFirst = true;
		m_loadingSkinThird = true;
		// For skin "default", the first-person request is "carver18_ass_skin_default_1st".
		AssetLoader.Instance.LoadAsset(m_currentWeapon + "_skin_" + p_skinName + "_1st", AssetType.WEAPON, FinishedLoadingSkinFirst);
		AssetLoader.Instance.LoadAsset(m_currentWeapon + "_skin_" + p_skinName + "_3rd", AssetType.WEAPON, FinishedLoadingSkinThird); 
	}
	
	private void SharedAssetsWereLoaded(string p_name, AssetBundle p_bundle)
	{		
		// Only the first non-null bundle is loaded in full; until then, Update asks again every
		// frame.
		if(p_bundle != null && !m_sharedAssetsLoaded)
		{
			m_sharedAssetsLoaded = true;
			p_bundle.LoadAll();
		}
	}
	
	private void FinishedLoadingWeaponFirst(UnityEngine.Object p_asset)
	{
		Debug.Log("FinishedLoadingWeaponFirst " + p_asset.name);
		// Looks for a child named exactly after the weapon; if none, it looks for "<weapon>_A",
		// the first half of a two-piece weapon.
		Transform result = ((GameObject) p_asset).transform.FindChild(m_currentWeapon);
		bool hasChildA = false;
		if(result == null)
		{
			result = ((GameObject) p_asset).transform.FindChild(m_currentWeapon + "_A");
			if(result != null)
			{
				hasChildA = true;
			}
		}
		
		if(result == null) {return;}
		
		m_currentModelFirst = ((Transform) Instantiate(result, Vector3.zero, Quaternion.identity)).gameObject;
		m_currentModelFirst.transform.name = p_asset.name;
		m_currentModelFirst.transform.parent = m_firstRoot;
		m_currentModelFirst.transform.localPosition = new Vector3(0f, 0.3f, 0f);
		m_currentModelFirst.transform.localRotation = Quaternion.identity;
		
		if(hasChildA)
		{
			m_currentModelFirst.transform.name = m_currentWeapon + "_A";
			// The B piece is cloned under the A clone, 0.1 along x.
			Transform result_b = ((GameObject) p_asset).transform.FindChild(m_currentWeapon + "_B");
			GameObject weaponPiece_b = ((Transform) Instantiate(result_b, Vector3.zero, Quaternion.identity)).gameObject;
			weaponPiece_b.transform.name = m_currentWeapon + "_B";
			weaponPiece_b.transform.parent = m_currentModelFirst.transform;
			weaponPiece_b.transform.localPosition = new Vector3(0.1f, 0f, 0f);
			weaponPiece_b.transform.localRotation = Quaternion.identity;
		}

		// Strips the suffix: "carver18_ass_1st" becomes "carver18_ass". A two-piece model is
		// already named "<weapon>_A" and is left as is.
		if(m_currentModelFirst.transform.name.EndsWith("_1st"))
		{
			 m_currentModelFirst.transform.name = m_currentModelFirst.transform.name.Remove(m_currentModelFirst.transform.name.LastIndexOf("_"));
		}
		
		m_loadingWeaponFirst = false;
	}
	
	private void FinishedLoadingWeaponThird(UnityEngine.Object p_asset)
	{
		Debug.Log("FinishedLoadingWeaponThird " + p_asset.name);
		Transform result = ((GameObject) p_asset).transform.FindChild(m_currentWeapon + "_3rd");
		if(result == null) {return;}

		
		m_currentModelThird = ((Transform) Instantiate(result, Vector3.zero, Quaternion.identity)).gameObject;
		// Appending "_3rd" and then cutting at the last "_" restores the asset name:
		// "carver18_ass_3rd" becomes "carver18_ass_3rd_3rd" and then "carver18_ass_3rd" again.
		m_currentModelThird.transform.name = p_asset.name + "_3rd";
		m_currentModelThird.transform.parent = m_thirdRoot;
		m_currentModelThird.transform.localPosition = new Vector3(0f, -0.3f, 0f);
		m_currentModelThird.transform.localRotation = Quaternion.identity;
		
		// Direct children ending in "_B" move 0.1 along x, matching the first-person piece layout.
		foreach(Transform piece in m_currentModelThird.transform)
		{
			if(piece.name.EndsWith("_B"))
			{
				piece.transform.localPosition = new Vector3(0.1f, 0f, 0f);
			}
		}
		
		if(m_currentModelThird.transform.name.EndsWith("_3rd"))
		{
			 m_currentModelThird.transform.name = m_currentModelThird.transform.name.Remove(m_currentModelThird.transform.name.LastIndexOf("_"));
		}
		
		m_loadingWeaponThird = false;
	}
	
	private void FinishedLoadingSkinFirst(UnityEngine.Object p_asset)
	{
		// Reads m_currentModelFirst, so the first-person weapon callback must already have run.
		WeaponSkinDefinition skinDef = ((GameObject) p_asset).GetComponent<WeaponSkinDefinition>();
		skinDef.Apply(m_currentModelFirst.transform.parent, true, false, null); //hack
		skinDef.Apply(m_currentModelFirst.transform, true, false, null); //hack
		
		m_loadingSkinFirst = false;
	}
	
	private void FinishedLoadingSkinThird(UnityEngine.Object p_asset)
	{
		WeaponSkinDefinition skinDef = ((GameObject) p_asset).GetComponent<WeaponSkinDefinition>();
		skinDef.Apply(m_currentModelThird.transform.parent, false, false, null); //hack
		m_loadingSkinThird = false;
	}

	private void ClearCache()
	{
		// Resetting the flag makes Update request the shared bundle again, and the GUI goes back
		// to the shared-loading label.
		CacheLayer.Instance.ClearBundles();
		AssetLoader.Instance.ClearAssetLoader();
		m_sharedAssetsLoaded = false;
	}

	private void Update()
	{
		if(!m_sharedAssetsLoaded)
		{
			AssetLoader.Instance.LoadSharedBundle(SharedAssetsWereLoaded);
		}
	}
	
	private void OnGUI()
	{
		GUILayout.BeginArea(new Rect(10, 10, Screen.width - 20, 30));
		GUILayout.BeginHorizontal();
		
		if(!m_sharedAssetsLoaded)
		{
			GUILayout.Label("Loading shared assets");		
		}
		else if(m_loading)
		{
			GUILayout.Label("Loading weapon");
		}
		else
		{
			GUILayout.Label("Weapon:");
			m_weaponToLoad = GUILayout.TextField(m_weaponToLoad);
			GUILayout.Label("Skin:");
			m_skinToLoad = GUILayout.TextField(m_skinToLoad);
			// An empty weapon name is ignored. When "Load skin" is on, the skin load starts right
			// after the weapon load.
			if(GUILayout.Button("LOAD", GUILayout.Width(50)) && !string.IsNullOrEmpty(m_weaponToLoad))
			{
				LoadWeapon(m_weaponToLoad);
				
				if(m_autoLoadSkin)
				{
					LoadSkin(m_skinToLoad);
				}
			}
		
			if(GUILayout.Button("CLEAR CACHE", GUILayout.Width(110)))
			{				
				ClearCache();
			}
			
			if(m_weaponsList.Count > 0)
			{
				if(GUILayout.Button("AUTO LOAD NEXT"))
				{
					NextWeaponFromList();
					
					LoadWeapon(m_weaponToLoad);				
					if(m_autoLoadSkin)
					{
						LoadSkin(m_skinToLoad);
					}
				}
				
				if(GUILayout.Button("AUTO LOAD PREV"))
				{
					PrevWeaponFromList();
					
					LoadWeapon(m_weaponToLoad);				
					if(m_autoLoadSkin)
					{
						LoadSkin(m_skinToLoad);
					}
				}
				
				if(GUILayout.Button("JUMP LIST TO INPUT WEAPON"))
				{
					// Selects the first entry whose weapon and skin both match the text fields; if
					// none matches, nothing loads.
					for(int index=0; index<m_weaponsList.Count; ++index)
					{
						if(m_weaponsList[index] == m_weaponToLoad &&
							m_skinsList[index] == m_skinToLoad)
						{
							SetListIndex(index);
							
							LoadWeapon(m_weaponToLoad);				
							if(m_autoLoadSkin)
							{
								LoadSkin(m_skinToLoad);
							}
							
							break;
						}
					}
				}
			}
			
			m_autoLoadSkin = GUILayout.Toggle(m_autoLoadSkin, "Load skin");
		}
		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
