/*
 * Callback signatures for loading items, item info, weapons, weapon info and maps. The item and
 * weapon families each have a bundle-loaded callback that carries the AssetBundle, a progress
 * callback with a float, a failure callback with an error string, and a loaded callback with the
 * resulting GameObject, all keyed by name. Maps have only failure and progress callbacks, and
 * these take no name.
 */
using UnityEngine;

public delegate void OnItemBundleLoaded(string itemName, AssetBundle assetBundle);

public delegate void OnItemInfoBundleLoaded(string itemName, AssetBundle assetBundle);

public delegate void OnItemInfoLoadFail(string itemName, string error);

public delegate void OnItemInfoLoadProgress(string itemName, float progress);

public delegate void OnItemInfoLoaded(string itemName, GameObject itemInfoContainer);

public delegate void OnItemLoadFail(string itemName, string error);

public delegate void OnItemLoadProgress(string itemName, float progress);

public delegate void OnItemLoaded(string itemName, GameObject gameObject);

public delegate void OnMapLoadFail(string error);

public delegate void OnMapLoadProgress(float progress);

/// <summary>
/// Here the first parameter is called weaponId, while the other weapon callbacks call it
/// weaponName.
/// </summary>
public delegate void OnWeaponBundleLoaded(string weaponId, AssetBundle assetBundle);

public delegate void OnWeaponInfoBundleLoaded(string weaponName, AssetBundle assetBundle);

public delegate void OnWeaponInfoLoadFail(string weaponName, string error);

public delegate void OnWeaponInfoLoadProgress(string weaponName, float progress);

public delegate void OnWeaponInfoLoaded(string weaponName, GameObject weaponInfoContainer);

public delegate void OnWeaponLoadFail(string weaponName, string error);

public delegate void OnWeaponLoadProgress(string weaponName, float progress);

public delegate void OnWeaponLoaded(string weaponName, GameObject gameObject);
