using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

/// <summary>
/// Another player's soldier as the spawn system makes it on this client (area H), through its own spawn: the map's enemy
/// character container (SpawnSystem.EnemyCharacterContainer: the character, its receiving StateSync, its capsule and
/// audio source) and the player's third-person gear (its body: bones with a chest hit box, a ragdoll, the body mesh;
/// the loadout's weapons and skins) built as their prefabs hold them and handed to the asset loader (the stand-in's
/// bundles hold no prefab). The spawner that waits for that gear then makes the soldier and spawns it
/// (NetworkCharacter.Spawn, which has no integrity check).
/// </summary>
internal static class RemoteSoldier
{
	/// <summary>
	/// Another player joining the match and spawning with the first loadout; its soldier once the spawn system made it
	/// (LocalSoldier.Map first). The map's container and that gear are in place before the spawn reaches the spawner.
	/// </summary>
	public static NetworkCharacter Join(InMatch p_match, string p_gukey, out OtherPlayer p_player)
	{
		if (SpawnSystem.Instance.EnemyCharacterContainer == null)
		{
			SpawnSystem.Instance.EnemyCharacterContainer = Container();
			LocalSoldier.Loaded(BodyPrefab(LocalSoldier.BODY));
			LocalSoldier.Weapons(LocalSoldier.THIRD_PERSON);
		}
		p_player = p_match.Join(p_gukey, true);
		int l_id = p_match.Network.gameController.GetClientByGukey(p_gukey).gameClientId;
		if (!Host.StepUntil(() => GameController.gameController.activePlayers.ContainsKey(l_id), 10))
		{
			throw new System.TimeoutException("no soldier for " + p_gukey);
		}
		return (NetworkCharacter)GameController.gameController.activePlayers[l_id];
	}

	/// <summary>
	/// The enemy character container: the character (the shader its weapons take), its receiving StateSync, capsule and
	/// audio source.
	/// </summary>
	private static GameObject Container()
	{
		GameObject l_root = LocalSoldier.Asset("EnemyCharacterContainer");
		CapsuleCollider l_capsule = l_root.AddComponent<CapsuleCollider>();
		l_capsule.height = 1.8f;
		l_capsule.radius = 0.4f;
		l_capsule.center = new Vector3(0f, 0.9f, 0f);
		l_root.AddComponent<AudioSource>();
		l_root.AddComponent<StateSync>().isSender = false;
		NetworkCharacter l_character = l_root.AddComponent<NetworkCharacter>();
		l_character.KamikazeAnimationInfo = new AnimationInfo();
		l_character.ThirdPersonWeaponShaderName = "Ballistic/Weapon3rdPerson";
		return l_root;
	}

	/// <summary>
	/// A body: its animation and ragdoll on the root, the body mesh (its material with the hit falloff colour), the
	/// spine with a chest hit box (a rigidbody, as the ragdoll's bones have), the head, and the hands with the gun bone.
	/// </summary>
	private static GameObject BodyPrefab(string p_name)
	{
		GameObject l_root = LocalSoldier.Asset(p_name + "_prefab");
		l_root.AddComponent<Animation>();
		l_root.AddComponent<RagdollComponent>();
		Material l_skin = new Material(Shader.Find("Character"));
		l_skin.SetColor("_FalloffColor", Color.black);
		Bone(l_root, "body", Vector3.zero).AddComponent<SkinnedMeshRenderer>().sharedMaterial = l_skin;
		GameObject l_spine = Bone(l_root, "Bip001 Spine", new Vector3(0f, 1f, 0f));
		l_spine.AddComponent<Rigidbody>();
		GameObject l_chest = Bone(l_spine, "chest_hitbox", new Vector3(0f, 0.3f, 0f));
		l_chest.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1.6f, 0.5f);
		l_chest.AddComponent<HitBox>().bodyElement = BodyElement.CHEST;
		Bone(l_spine, "Bip001 Head", new Vector3(0f, 0.7f, 0f));
		Bone(Bone(l_spine, "BipR Hand", new Vector3(0.3f, 0.2f, 0.3f)), "gun", Vector3.zero);
		Bone(l_spine, "BipL Hand", new Vector3(-0.3f, 0.2f, 0.3f));
		return l_root;
	}

	private static GameObject Bone(GameObject p_parent, string p_name, Vector3 p_position)
	{
		GameObject l_bone = new GameObject(p_name);
		l_bone.transform.parent = p_parent.transform;
		l_bone.transform.localPosition = p_position;
		return l_bone;
	}
}
