using System.Collections.Generic;
using System.Linq;
using Ballistic.Asset.Utils;
using Branevia.Asset.Utils;
using Branevia.Ballistic.Presentation.View;
using com.branevia.platform.socialNetwork;
using UnityEngine;
using Xunit;

/// <summary>
/// Assets: asset bundles from the player's metadata/ folder through the versioned cache, remote
/// textures and images, in-match asset streaming and the end of the loading screen. The bundles are the
/// blank placeholder files shipped in src/Data/player/metadata (named by the MD5 of the asset name, listed in its
/// version.txt); the engine stand-in's bundle of an asset name hands over the prefab example's Scenes registered
/// under that name.
/// </summary>
public class AssetJobsTests
{
	#region Asset-bundle loading and cache

	[Fact]
	public void AMapBundleComesFromMetadataIntoTheVersionedCacheAndTheMapIsReported()
	{
		Host.Reset();
		string reported = null;

		AssetLoader.Instance.LoadMap("corporate_park", p_scene => reported = p_scene);

		// Each StepUntil assertion expects its condition to hold within the given number of steps,
		// here 10.
		Assert.True(Host.StepUntil(() => reported != null, 10));
		Assert.Equal("corporate_park", reported);
		string bundle = AssetLoader.GetInnerPathToAsset("corporate_park");
		// The inner path is the hash's first two characters as a folder, then the full hash:
		// "93222235…" gives "93/93222235…".
		Assert.Equal("93/93222235686d3f8f4091c78f753203bf", bundle);
		Assert.True(CacheLayer.Instance.IsBundleLoadedOrBeingLoadedAlready(bundle));
		Assert.True(CacheLayer.Instance.IsBundleCachedAlready(bundle));
		// The version table gives this bundle version 1, and the cache key is the download URL
		// under metadata/ with ".unity3d" appended, so version 0 of the same URL is absent.
		Assert.Equal(1, CacheLayer.Instance.AssetVersioning.RetrieveVersion(bundle));
		Assert.True(Caching.IsVersionCached(Application.dataPath + "/metadata/" + bundle + ".unity3d", 1));
		Assert.False(Caching.IsVersionCached(Application.dataPath + "/metadata/" + bundle + ".unity3d", 0));
	}

	[Fact]
	public void BundlesOfOneQueueComeOneAfterAnotherOnceTheVersionTableIsInAndALoadedBundleAnswersAtOnce()
	{
		Host.Reset();
		List<string> loaded = new List<string>();
		List<int> frames = new List<int>();
		CacheLayer.AssetBundleLoadedDelegate record = (p_name, p_bundle) => { loaded.Add(p_name); frames.Add(Time.frameCount); };
		string park = AssetLoader.GetInnerPathToAsset("corporate_park");
		string museum = AssetLoader.GetInnerPathToAsset("museum");
		string shared = AssetLoader.GetInnerPathToAsset("Shared_prefab");
		Assert.NotNull(AssetLoader.Instance);

		CacheLayer.Instance.LoadBundle(park, AssetLoader.MapLoadQueue, record);
		CacheLayer.Instance.LoadBundle(museum, AssetLoader.MapLoadQueue, record);
		CacheLayer.Instance.LoadBundle(shared, 0, record);
		// Right after queueing, the version table has not been read yet; loads wait for it.
		Assert.Null(CacheLayer.Instance.AssetVersioning);

		Assert.True(Host.StepUntil(() => loaded.Count == 3, 10));
		// The queue-0 bundle and the first map-queue bundle come on the same frame, and the second
		// map-queue bundle comes on a later frame: one queue serves its bundles in turn, while
		// other queues go on alongside it.
		Assert.Equal(new[] { shared, park, museum }, loaded);
		Assert.Equal(frames[0], frames[1]);
		Assert.True(frames[2] > frames[0]);
		Assert.Equal(25, CacheLayer.Instance.AssetVersioning.Bundles.Count);

		// A bundle that is already loaded answers within the call, so the count rises from 3 to 4
		// with no stepping.
		CacheLayer.Instance.LoadBundle(park, AssetLoader.MapLoadQueue, record);
		Assert.Equal(4, loaded.Count);

		// Unloading with false drops the loaded bundle but keeps its cached copy, so reloading it
		// is not answered at once (still 4) and arrives within 5 steps.
		CacheLayer.Instance.UnloadBundle(park, false);
		Assert.False(CacheLayer.Instance.IsBundleLoadedOrBeingLoadedAlready(park));
		Assert.True(CacheLayer.Instance.IsBundleCachedAlready(park));
		CacheLayer.Instance.LoadBundle(park, AssetLoader.MapLoadQueue, record);
		Assert.Equal(4, loaded.Count);
		Assert.True(Host.StepUntil(() => loaded.Count == 5, 5));
	}

	[Fact]
	public void ABundleAskedForOnTwoQueuesAtOnceAnswersBothAndEachQueueGoesOn()
	{
		Host.Reset();
		List<string> loaded = new List<string>();
		CacheLayer.AssetBundleLoadedDelegate record = (p_name, p_bundle) => loaded.Add(p_name);
		string shared = AssetLoader.GetInnerPathToAsset("Shared_prefab");
		string museum = AssetLoader.GetInnerPathToAsset("museum");
		Assert.NotNull(AssetLoader.Instance);

		// The shared bundle for the 3D soldier (queue 0) and for a pre-cacher (the weapon queue), then a map on that queue.
		CacheLayer.Instance.LoadBundle(shared, 0, record);
		// The same bundle asked for on two queues fires both callbacks, and the weapon queue's
		// next bundle still follows them.
		CacheLayer.Instance.LoadBundle(shared, AssetLoader.WeaponLoadQueue, record);
		CacheLayer.Instance.LoadBundle(museum, AssetLoader.WeaponLoadQueue, record);

		Assert.True(Host.StepUntil(() => loaded.Count == 3, 10));
		Assert.Equal(new[] { shared, shared, museum }, loaded);
	}

	[Fact]
	public void ABundleThatCannotBeDownloadedIsDroppedAndTheNextOfItsQueueStillComes()
	{
		Host.Reset();
		List<string> loaded = new List<string>();
		CacheLayer.AssetBundleLoadedDelegate record = (p_name, p_bundle) => loaded.Add(p_name);
		string missing = AssetLoader.GetInnerPathToAsset("no_such_map");
		string museum = AssetLoader.GetInnerPathToAsset("museum");
		Assert.NotNull(AssetLoader.Instance);

		// An asset name with no shipped bundle is never answered, is not left marked as loading,
		// and does not block the bundle after it in the same queue.
		CacheLayer.Instance.LoadBundle(missing, AssetLoader.MapLoadQueue, record);
		CacheLayer.Instance.LoadBundle(museum, AssetLoader.MapLoadQueue, record);

		Assert.True(Host.StepUntil(() => loaded.Count == 1, 10));
		Assert.Equal(new[] { museum }, loaded);
		Assert.False(CacheLayer.Instance.IsBundleLoadedOrBeingLoadedAlready(missing));
	}

	[Fact]
	public void GearComesFromTheBundleOfItsPrefabNameAndOneInactiveInstanceAnswersEveryRequest()
	{
		Host.Reset();
		Scenes.RegisterPrefabs();
		List<Object> delivered = new List<Object>();

		// The array request delivers two assets and the single request one more, so three
		// deliveries are expected; the rifle appears twice as the same instance.
		AssetLoader.Instance.LoadAsset(new[] { "ar_standard_1st", "pistol_standard_1st" }, AssetType.WEAPON, delivered.Add);
		AssetLoader.Instance.LoadAsset("ar_standard_1st", AssetType.WEAPON, delivered.Add);

		Assert.True(Host.StepUntil(() => delivered.Count == 3, 20));
		GameObject rifle = AssetLoader.Instance.LoadPreCachedAsset("ar_standard_1st");
		Assert.Equal("ar_standard_1st", rifle.name);
		// Pre-cached instances are kept inactive.
		Assert.False(rifle.activeSelf);
		Assert.Equal(Scenes.SoldierGear.RIFLE_MAGAZINE, rifle.GetComponent<ShootController>().shootData.magazineSize);
		Assert.Equal(2, delivered.FindAll(p_asset => p_asset == rifle).Count);
		Assert.Equal("pistol_standard_1st", AssetLoader.Instance.LoadPreCachedAsset("pistol_standard_1st").name);

		// Asked again, the cached instance answers at once.
		AssetLoader.Instance.LoadAsset("ar_standard_1st", AssetType.WEAPON, delivered.Add);
		// The fourth delivery is checked without stepping: the cached instance is handed over
		// within the call.
		Assert.Same(rifle, delivered[3]);
	}

	#endregion

	#region Remote textures and images

	[Fact]
	public void AMapThumbnailIsDownloadedFromTheAssetFolderAndHandedToItsNGUITexture()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		DynamicIconComponent icon = Host.Place<DynamicIconComponent>("map_slot/icon");
		UITexture texture = icon.transform.Find("m_icon").GetComponent<UITexture>();
		GameObject loading = icon.transform.Find("m_loading").gameObject;
		GameObject container = icon.transform.Find("m_container").gameObject;

		// While the thumbnail loads, the texture and container are hidden and the loading
		// indicator is shown; once mainTexture is set, all three flip.
		icon.SetMapThumbnail(GameMap.CORPORATE_PARK);
		Assert.False(texture.gameObject.activeSelf);
		Assert.True(loading.activeSelf);
		Assert.False(container.activeSelf);

		Assert.True(Host.StepUntil(() => texture.mainTexture != null, 10));
		Assert.True(texture.gameObject.activeSelf);
		Assert.True(container.activeSelf);
		Assert.False(loading.activeSelf);
	}

	[Fact]
	public void TexturesAreAskedForOnceThenServedFromTheCacheAndMissingArtStaysMissing()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		List<Texture2D> received = new List<Texture2D>();
		System.Action<string, Texture2D> receive = (p_name, p_texture) => received.Add(p_texture);

		TextureLoader.Instance.GetTexture("maploading/corporate_park", TextureLoader.ImageFileFormat.Jpg, receive);
		TextureLoader.Instance.GetTexture("maploading/corporate_park", TextureLoader.ImageFileFormat.Jpg, receive);
		TextureLoader.Instance.GetTexture("maploading/no_such_map", TextureLoader.ImageFileFormat.Jpg, receive);
		// No texture request is answered within its call the first time, not even the missing one.
		Assert.Empty(received);

		Assert.True(Host.StepUntil(() => received.Count == 3, 10));
		Assert.NotNull(received[0]);
		// Two requests for one name get the same Texture2D; a name with no art gets null.
		Assert.Same(received[0], received[1]);
		Assert.Null(received[2]);

		TextureLoader.Instance.GetTexture("maploading/corporate_park", TextureLoader.ImageFileFormat.Jpg, receive);
		TextureLoader.Instance.GetTexture("maploading/no_such_map", TextureLoader.ImageFileFormat.Jpg, receive);
		// Asked again, both the found and the missing name answer within the call: 5 results with
		// no stepping, the missing one still null.
		Assert.Equal(5, received.Count);
		Assert.Same(received[0], received[3]);
		Assert.Null(received[4]);
	}

	[Fact]
	public void AnIconWhoseArtIsMissingShowsItsFailsafeTextureElseTheArtOfItsFailsafeAddress()
	{
		Host.Reset();
		PlatformLaunch.Launch();
		DynamicIconComponent icon = Host.Place<DynamicIconComponent>("weapon_slot/icon");
		UITexture texture = icon.transform.Find("m_icon").GetComponent<UITexture>();
		Texture2D failsafe = new Texture2D(4, 4, TextureFormat.ARGB32, false);

		// With only a failsafe address set, a texture reaches the icon, and it cannot be the
		// failsafe Texture2D, which has not been given to the icon yet.
		icon.SetFailsafeUrl("map_icons_small/museum");
		icon.SetWeaponTexture("ar_standard", "default");
		Assert.True(Host.StepUntil(() => texture.mainTexture != null, 20));
		Assert.NotSame(failsafe, texture.mainTexture);

		// Once a failsafe texture is set, it is what the icon shows.
		icon.SetFailsafe(failsafe);
		icon.SetVanityTexture("vanguard_helmet");
		Assert.True(Host.StepUntil(() => texture.mainTexture == failsafe, 20));
	}

	[Fact]
	public void APlayersPictureComesFromThePlatformAsAnImageAndAnUnknownPlayerGetsNone()
	{
		using (new BootSession(false))
		{
			Dictionary<string, object> pictures = new Dictionary<string, object>();

			// Results are keyed by gukey, so a count of 2 means both requests were answered: a
			// Texture2D for the launch player, null for "nobody".
			Singleton<FriendImageLoader>.Instance.LoadImage(PlatformLaunch.PlayerGukey, (p_gukey, p_picture) => pictures[p_gukey] = p_picture);
			Singleton<FriendImageLoader>.Instance.LoadImage("nobody", (p_gukey, p_picture) => pictures[p_gukey] = p_picture);

			Assert.True(Host.StepUntil(() => pictures.Count == 2, 20));
			Assert.IsType<Texture2D>(pictures[PlatformLaunch.PlayerGukey]);
			Assert.Null(pictures["nobody"]);
		}
	}

	#endregion

	#region In-match asset streaming and loading end

	[Fact]
	public void OnceTheMapsTexturesAreMadeTheLoadingEndsAndASpawnedPlayersGearIsCountedAsItStreams()
	{
		using (BootSession session = new BootSession())
		{
			// A new player's first match: matchmaking loads its map.
			Assert.True(session.BootToHome());
			MatchmakingScene.PlayFirstMatch("Rookie_1");
			// Matchmaking and loading the first match's map take many frames, hence the limit of
			// 3000.
			Assert.True(Host.StepUntil(() => Application.loadedLevelName == BootSession.FIRST_MATCH_MAP && QCApplication.Instance.GameScreens != null, 3000));
			SubstancePrecache precache = Object.FindObjectOfType<SubstancePrecache>();
			LoadTextures textures = precache.LoadTextures;

			// The map's substance textures are made: the match loading screen ends and the first match's intro shows.
			Assert.True(Host.StepUntil(() => precache == null, 30));
			Assert.Equal(1f, textures.LoadPercentage);
			Assert.False(QCApplication.Instance.UI.MapLoading.IsVisible);
			Assert.True(QCApplication.Instance.UI.OnBoarding.FirstMatch.IsVisible);
			Assert.Equal(1f, SpawnSystem.Instance.AssetLoadPercentage);

			// Past the intro (its Continue), the player picks the Vanguard's card on the spawn screen and presses Spawn: the
			// arms and gear of its loadout are streamed from their bundles, the share loaded going up to all of it.
			using (ErrorLog errors = new ErrorLog())
			{
				Transform ui = GameObject.Find("UI_Game").transform;
				// The intro's continue button is clicked and two frames pass before the spawn view
				// is used.
				Player.Click(ui.Find(OnBoardingUI.ViewPath.FirstMatchView + "/continue"));
				Host.Step(2);
				SpawnView view = ui.Find(BallisticUI.ViewPath.SpawnView).GetComponent<SpawnView>();
				Player.Click(view, "m_heroes/" + LocalSoldier.HERO + "/unlocked");
				Player.Click(view, "m_respawnButton");
				Assert.True(Host.StepUntil(() => Object.FindObjectOfType<PlayerSpawner>() != null, 30));
				PlayerSpawner spawner = Object.FindObjectOfType<PlayerSpawner>();
				string[] gear =
				{
					"vanguard_default_arms", "ar_standard_1st", "ar_standard_skin_default_1st", "pistol_standard_1st", "pistol_standard_skin_default_1st",
					"knife_standard_1st", "knife_standard_skin_default_1st", "grenade_standard_1st", "grenade_standard_skin_default_1st"
				};
				// These are the loadout's arms and gear, in the order the spawner lists them.
				Assert.Equal(gear, spawner.AssetsToLoad);
				// The share loaded first drops below 1 as streaming starts, then returns to 1 only
				// after every gear item can be had pre-cached and one more frame has passed.
				Assert.True(Host.StepUntil(() => SpawnSystem.Instance.AssetLoadPercentage < 1f, 10));
				Assert.True(Host.StepUntil(() => gear.All(p_asset => AssetLoader.Instance.LoadPreCachedAsset(p_asset) != null), 60));
				Host.Step();
				Assert.Equal(1f, SpawnSystem.Instance.AssetLoadPercentage);
				Assert.True(CacheLayer.Instance.IsBundleLoadedOrBeingLoadedAlready(AssetLoader.GetInnerPathToAsset("Shared_prefab")));
				// The spawner (held here: the soldier's spawn runs the integrity check) would now place the soldier.
				Assert.Null(Object.FindObjectOfType<LocalCharacter>());
				// ErrorLog gathers errors logged inside its block, so the spawn flow must have
				// logged none.
				errors.AssertNone();
			}
		}
	}

	#endregion
}
