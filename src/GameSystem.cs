/*
 * Root game singleton that defines the surface tag kinds used as lookup keys by the particle and
 * sound tables. It enables input at start. On quit it shows the cursor, unloads unused assets and
 * clears cached bundles.
 */
using UnityEngine;
using System;
using Branevia;
using Branevia.Asset.Utils;

public class GameSystem : SingletonBehaviour<GameSystem>
{
	/// <summary>
	/// Members are matched by name against collider tag strings, so renaming one breaks those
	/// lookups.
	/// </summary>
	public enum TagType
	{
		concrete, 
		dirt, 
		furniture, 
		glass, 
		hollowmetal, 
		metalarmor, 
		plant, 
		plastic, 
		sandbag, 
		wood, 
		grate, 
		water,
		smokeSpawnBlock, 
		mfaSpawnBlock}

	;
	public GameObject GameControllerPrefab;
	public ClientVersion Version;

	public float SpeedMultiplier = 1f;

	void Start()
	{
		OptionControls.EnableInput();
		OfflineTesting ();
	}

	private void OnApplicationQuit()
	{
		Screen.showCursor = true;
		Resources.UnloadUnusedAssets();
		SingletonBehaviour<CacheLayer>.Instance.ClearBundles();
	}

	private void OfflineTesting()
	{
		if (!LocalCharacter.OFFLINE_MODE)
		{
			return;
		}
	}

	public void CreateGameLogic()
	{
		Instantiate(GameControllerPrefab);
	}
}
