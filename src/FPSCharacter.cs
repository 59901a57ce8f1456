using System;
using System.Collections.Generic;
using UnityEngine;
using Ballistic.Appendages;
using com.branevia.ballistic.model.item.game.hero.skill;

/// <summary>
/// What the local soldier (LocalCharacter) and the other players' soldiers (NetworkCharacter) share:
/// who the character is (owner, team, game client, loadout), its replicated state, life and armor,
/// its hero skills, the animation helpers, second wind, camouflage, go-ballistic and the smart-link
/// marks other characters put on it.
/// </summary>
public class FPSCharacter : MonoBehaviour
{
	#region Constants
	/// <summary>
	/// Name of the camouflage copy of a renderer, and of the camouflage animation; "visible" undoes it.
	/// </summary>
	private const string INVISIBLE = "invisible";
	private const string VISIBLE = "visible";

	/// <summary>
	/// Highest hero level, for the hero's level-based properties.
	/// </summary>
	private const int MAX_HERO_LEVEL = 30;
	#endregion

	#region Nested types
	/// <summary>
	/// A smart-link mark put on this character by p_owner for a skill.
	/// </summary>
	private class SmartLinkMark
	{
		public FPSCharacter Owner;
		public HeroSkill Skill;
		public AimSmartLinkMarkComponent Marker;
	}
	#endregion

	#region Identity
	/// <summary>
	/// Game client id of the player this character is.
	/// </summary>
	[HideInInspector]
	public int ownerID;

	[HideInInspector]
	public Team team;

	[NonSerialized]
	public GameClient gameClient;

	/// <summary>
	/// The loadout the character spawned with (the game client's at spawn).
	/// </summary>
	[NonSerialized]
	public GameLoadout currentLoadout;

	/// <summary>
	/// The hero's properties and skills; rebuilt at every spawn from the loadout.
	/// </summary>
	[NonSerialized]
	public HeroPropertyController Skills;

	[NonSerialized]
	public PerkData SuperPerkData;

	/// <summary>
	/// Whether the character is an enemy of the local player.
	/// </summary>
	public bool IsEnemy
	{
		get { return GameController.gameController.gameMode.IsEnemy(GameController.localGameClient, gameClient); }
	}
	#endregion

	#region State
	/// <summary>
	/// The replicated state: sent for the local character, received for the others.
	/// </summary>
	[NonSerialized]
	public PlayerState state;

	[HideInInspector]
	public bool isDead;

	/// <summary>
	/// Life and armor, 0 to MaxEnergy and MaxArmor (1 is 100 life points).
	/// </summary>
	[HideInInspector]
	public float energy;
	[HideInInspector]
	public float armor;
	[HideInInspector]
	public float MaxEnergy = 1f;
	[HideInInspector]
	public float MaxArmor;

	/// <summary>
	/// Horizontal velocity, in units per second.
	/// </summary>
	[HideInInspector]
	public Vector3 movementVector;

	[HideInInspector]
	public bool isBallistic;

	protected bool m_isCamouflaged;

	public bool isCamouflaged
	{
		get { return m_isCamouflaged; }
	}

	/// <summary>
	/// Whether the character's body is seen by a camera.
	/// </summary>
	public bool IsVisible
	{
		get { return m_BodyRenderer != null && m_BodyRenderer.isVisible; }
	}
	#endregion

	#region Body and weapons
	[NonSerialized]
	public Animation animatedComponent;

	/// <summary>
	/// The bones the weapon and the dual-wield hand models hang from (found at the first spawn).
	/// </summary>
	[NonSerialized]
	public Transform weaponParent;
	[NonSerialized]
	public Transform rightHandParent;
	[NonSerialized]
	public Transform leftHandParent;

	/// <summary>
	/// The renderers of the weapon in hand, and their shaders as the weapon came (same order).
	/// </summary>
	[NonSerialized]
	public Renderer[] CurrentWeaponRenderers;
	protected Shader[] m_WeaponOriginalShader;

	protected SkinnedMeshRenderer m_BodyRenderer;
	protected Dictionary<SkinnedMeshRenderer, Shader> m_BodyOriginalShader;

	/// <summary>
	/// The camouflage copy of the body ("invisible"), whose material and animations the weapons'
	/// camouflage copies take.
	/// </summary>
	protected SkinnedMeshRenderer m_InvisibleBodyRenderer;

	/// <summary>
	/// The renderers of the vanity items worn, and their shaders as they came (same order).
	/// </summary>
	protected Renderer[] m_VanityRenderers;
	protected Shader[] m_VanityOriginalShader;
	#endregion

	#region Second wind and smart link
	private float m_secondWindTimer;
	private float m_secondWindLife;

	/// <summary>
	/// Set on a character that smart-linked the local player.
	/// </summary>
	protected bool m_hasMarkedLocalChar;

	private readonly List<SmartLinkMark> m_smartLinkMarks = new List<SmartLinkMark>();
	#endregion

	#region Life cycle
	protected virtual void Awake()
	{
		state = new PlayerState();
	}

	protected virtual void OnDisable()
	{
	}

	/// <summary>
	/// Broadcast to the character once it is built for a spawn: the body and weapons take the
	/// team's colours.
	/// </summary>
	public virtual void Initialize()
	{
		UpdateTeamColor();
	}

	/// <summary>
	/// Brings the character to life for a spawn: full life and armor (the spawn's, or 1 and 0 for an
	/// offline spawn), the game client's loadout, a fresh state, and (online) the hero's skills of
	/// that loadout.
	/// </summary>
	public virtual void Spawn(SpawnEvent p_evt)
	{
		isDead = false;
		isBallistic = false;
		m_isCamouflaged = false;
		ResetSecondWind();

		if (gameClient != null)
		{
			currentLoadout = gameClient.currentLoadout;
		}

		MaxEnergy = p_evt != null ? p_evt.Health : 1f;
		MaxArmor = p_evt != null ? p_evt.Armor : 0f;
		energy = MaxEnergy;
		armor = MaxArmor;

		state.StateBitMask = 0;
		state.gameClientId = ownerID;
		state.position = transform.position;
		state.rotation = transform.rotation;
		state.currentLife = GetEnergyRatio();
		state.currentArmor = GetArmorRatio();

		if (!LocalCharacter.OFFLINE_MODE && currentLoadout != null && HeroDataFactory.Instance != null)
		{
			if (Skills != null)
			{
				Skills.DestroySkillController();
			}
			Skills = HeroDataFactory.Instance.BuildPropertyController(this, currentLoadout.HeroClassSelected, currentLoadout.HeroLevel, MAX_HERO_LEVEL);
			CreateSkillController();
		}
	}

	/// <summary>
	/// Gives Skills its SkillController, on a child object, and loads the skills of the hero class
	/// and of the loadout, and the loadout's special gear.
	/// </summary>
	public void CreateSkillController()
	{
		GameObject l_holder = new GameObject(name + "_skills");
		l_holder.transform.parent = transform;
		l_holder.transform.localPosition = Vector3.zero;

		SkillController l_controller = l_holder.AddComponent<SkillController>();
		l_controller.fpsChar = this;
		Skills.SetController(l_controller);

		if (currentLoadout == null)
		{
			return;
		}

		Skills.InstantiateClassSkills(currentLoadout.HeroClassSelected);
		HashSet<HeroSkill> l_skills = currentLoadout.GetSkills();
		if (l_skills != null)
		{
			foreach (HeroSkill l_skill in l_skills)
			{
				Skills.InstantiateSkill(l_skill);
			}
		}
		Skills.StartSpecialGear();
	}
	#endregion

	#region Life and armor
	public float GetEnergyRatio()
	{
		return MaxEnergy > 0f ? energy / MaxEnergy : 0f;
	}

	public float GetArmorRatio()
	{
		return MaxArmor > 0f ? armor / MaxArmor : 0f;
	}

	/// <summary>
	/// After a hit the server may promise a second wind: if no other hit comes within p_duration
	/// seconds, life comes back up to p_life. A duration of 0 or less (none sent) cancels it.
	/// </summary>
	public void SetSecondWind(float p_duration, float p_life)
	{
		if (p_duration <= 0f)
		{
			ResetSecondWind();
			return;
		}
		m_secondWindTimer = p_duration;
		m_secondWindLife = p_life;
	}

	/// <summary>
	/// Called every frame: counts the second wind down and restores the life when it is due.
	/// </summary>
	public void UpdateSecondWind()
	{
		if (m_secondWindTimer <= 0f)
		{
			return;
		}

		m_secondWindTimer -= Time.deltaTime;
		if (m_secondWindTimer <= 0f)
		{
			ResetSecondWind();
			if (!isDead)
			{
				energy = Mathf.Max(energy, Mathf.Min(m_secondWindLife, MaxEnergy));
				state.currentLife = GetEnergyRatio();
			}
		}
	}

	public void ResetSecondWind()
	{
		m_secondWindTimer = 0f;
	}

	public bool IsSecondWindActive()
	{
		return m_secondWindTimer > 0f;
	}
	#endregion

	#region Animations
	/// <summary>
	/// Makes sure the animation's clip is on animatedComponent, with its layer and speed.
	/// </summary>
	public void AddAnimation(AnimationInfo p_animationInfo)
	{
		if (p_animationInfo == null || p_animationInfo.clip == null || animatedComponent == null)
		{
			return;
		}

		if (animatedComponent[p_animationInfo.name] == null)
		{
			animatedComponent.AddClip(p_animationInfo.clip, p_animationInfo.name);
		}
		AnimationState l_state = animatedComponent[p_animationInfo.name];
		l_state.layer = p_animationInfo.layer;
		l_state.speed = p_animationInfo.speed;
	}

	/// <summary>
	/// As AddAnimation, on the given layer (the animation of a part of the body, from p_mixingTransform down).
	/// </summary>
	public void AddAnimation(AnimationInfo p_animationInfo, Transform p_mixingTransform, int p_layer)
	{
		AddAnimation(p_animationInfo);
		if (p_animationInfo != null && p_animationInfo.clip != null && animatedComponent != null)
		{
			animatedComponent[p_animationInfo.name].layer = p_layer;
		}
	}

	/// <summary>
	/// Cross-fades to the animation over its blend time.
	/// </summary>
	public void PlayAnimation(AnimationInfo p_animationInfo)
	{
		if (p_animationInfo == null || p_animationInfo.clip == null || animatedComponent == null)
		{
			return;
		}
		AddAnimation(p_animationInfo);
		animatedComponent.CrossFade(p_animationInfo.name, p_animationInfo.blendTime);
	}

	/// <summary>
	/// Plays the animation with the given weight on top of the others, which keep playing.
	/// </summary>
	public void PlayAnimation(AnimationInfo p_animationInfo, float p_weight, float p_blendTime)
	{
		if (p_animationInfo == null || p_animationInfo.clip == null || animatedComponent == null)
		{
			return;
		}
		AddAnimation(p_animationInfo);
		AnimationState l_state = animatedComponent[p_animationInfo.name];
		l_state.enabled = true;
		l_state.weight = p_weight;
	}

	public void StopAnimations()
	{
		if (animatedComponent != null)
		{
			animatedComponent.Stop();
		}
	}

	/// <summary>
	/// Changes the playing speed of the animation (1 is the clip's own).
	/// </summary>
	public void SetAnimationRunTimeSpeed(AnimationInfo p_animationInfo, float p_speed)
	{
		AddAnimation(p_animationInfo);
		if (p_animationInfo != null && p_animationInfo.clip != null && animatedComponent != null)
		{
			animatedComponent[p_animationInfo.name].speed = p_speed;
		}
	}

	/// <summary>
	/// Seconds the animation lasts at its current playing speed: a 2 s clip at speed 2 lasts 1 s.
	/// </summary>
	public float GetAnimationRunTimeDuration(AnimationInfo p_animationInfo)
	{
		if (p_animationInfo == null || p_animationInfo.clip == null)
		{
			return 0f;
		}

		float l_speed = p_animationInfo.speed;
		if (animatedComponent != null && animatedComponent[p_animationInfo.name] != null)
		{
			l_speed = animatedComponent[p_animationInfo.name].speed;
		}
		return l_speed != 0f ? p_animationInfo.clip.length / Mathf.Abs(l_speed) : 0f;
	}
	#endregion

	#region Looks
	/// <summary>
	/// Attaches the loadout's vanity items to the body or arms p_root (at its AppendageRoot), on
	/// p_root's layer, and keeps their renderers and shaders.
	/// </summary>
	protected void AppendAppendages(GameObject p_root)
	{
		m_VanityRenderers = new Renderer[0];
		m_VanityOriginalShader = new Shader[0];
		if (currentLoadout == null || currentLoadout.vanityItems == null)
		{
			return;
		}

		AppendageRoot[] l_roots = p_root.GetComponentsInChildren<AppendageRoot>(true);
		if (l_roots.Length == 0)
		{
			return;
		}

		List<Renderer> l_renderers = new List<Renderer>();
		foreach (string l_vanityItem in currentLoadout.vanityItems)
		{
			List<Appendage> l_appendages = l_roots[0].AttachAsset(l_vanityItem);
			if (l_appendages == null)
			{
				continue;
			}
			foreach (Appendage l_appendage in l_appendages)
			{
				GameObjectHelper.SetLayerRecursively(l_appendage.transform, p_root.layer);
				l_renderers.AddRange(l_appendage.GetComponentsInChildren<Renderer>(true));
			}
		}

		m_VanityRenderers = l_renderers.ToArray();
		m_VanityOriginalShader = new Shader[m_VanityRenderers.Length];
		for (int i = 0; i < m_VanityRenderers.Length; i++)
		{
			m_VanityOriginalShader[i] = m_VanityRenderers[i].material.shader;
		}
	}

	/// <summary>
	/// Gives the renderer p_original a camouflage copy ("invisible", with the material and the
	/// camouflage animations of the body's copy), so the weapon fades with the body.
	/// </summary>
	protected void CreateCloneForInvisibilityAnimation(Transform p_original)
	{
		Renderer l_template = InvisibleTemplate;
		if (l_template == null || p_original.Find(INVISIBLE) != null)
		{
			return;
		}

		MeshFilter l_filter = p_original.GetComponent<MeshFilter>();
		if (l_filter == null)
		{
			return;
		}

		GameObject l_clone = new GameObject(INVISIBLE);
		l_clone.layer = p_original.gameObject.layer;
		l_clone.transform.parent = p_original;
		l_clone.transform.localPosition = Vector3.zero;
		l_clone.transform.localRotation = Quaternion.identity;
		l_clone.transform.localScale = Vector3.one;
		l_clone.AddComponent<MeshFilter>().sharedMesh = l_filter.sharedMesh;
		l_clone.AddComponent<MeshRenderer>().sharedMaterial = l_template.sharedMaterial;

		Animation l_source = l_template.GetComponent<Animation>();
		if (l_source != null)
		{
			Animation l_animation = l_clone.AddComponent<Animation>();
			foreach (AnimationState l_state in l_source)
			{
				l_animation.AddClip(l_state.clip, l_state.name);
			}
		}
	}

	private Renderer InvisibleTemplate
	{
		get
		{
			if (m_InvisibleBodyRenderer != null)
			{
				return m_InvisibleBodyRenderer;
			}
			if (m_BodyRenderer == null)
			{
				return null;
			}
			Transform l_invisible = m_BodyRenderer.transform.Find(INVISIBLE);
			return l_invisible != null ? l_invisible.GetComponent<Renderer>() : null;
		}
	}

	/// <summary>
	/// Gives the team's colours to every TeamBasedColorMaterial of the character.
	/// </summary>
	public void UpdateTeamColor()
	{
		foreach (TeamBasedColorMaterial l_material in GetComponentsInChildren<TeamBasedColorMaterial>(true))
		{
			l_material.SetTeam(team);
		}
	}
	#endregion

	#region Camouflage and go ballistic
	public void ActivateCamouflage()
	{
		state.SetState(PlayerState.State.IsInvisible, true);
		OnCamouflageActivate();
	}

	public void DeactivateCamouflage()
	{
		state.SetState(PlayerState.State.IsInvisible, false);
		OnCamouflageDeactivate();
	}

	/// <summary>
	/// Fades the character out (the "invisible" animations of its parts); false when it already was.
	/// </summary>
	protected virtual bool OnCamouflageActivate()
	{
		if (m_isCamouflaged)
		{
			return false;
		}
		m_isCamouflaged = true;
		PlayOnAnimations(INVISIBLE);
		return true;
	}

	/// <summary>
	/// Fades the character back in (the "visible" animations); false when it was not camouflaged.
	/// </summary>
	protected virtual bool OnCamouflageDeactivate()
	{
		if (!m_isCamouflaged)
		{
			return false;
		}
		m_isCamouflaged = false;
		PlayOnAnimations(VISIBLE);
		return true;
	}

	private void PlayOnAnimations(string p_clip)
	{
		foreach (Animation l_animation in GetComponentsInChildren<Animation>(true))
		{
			if (l_animation.GetClip(p_clip) != null)
			{
				l_animation.Play(p_clip);
			}
		}
	}

	public virtual void EnterGoBallistic()
	{
		isBallistic = true;
	}

	public virtual void EndGoBallistic()
	{
		isBallistic = false;
	}
	#endregion

	#region Smart link
	/// <summary>
	/// Marks (p_isMarked) or starts unmarking this character for p_owner's skill. The mark lives in
	/// an AimSmartLinkMarkComponent, one per owner and skill; unmarking starts its timer, or ends
	/// the mark at once when it has none.
	/// </summary>
	public void SetMarkedBySmartLink(HeroSkill p_skill, FPSCharacter p_owner, bool p_isMarked, bool p_useTimer, AimSmartLinkMarkComponent.MarkingType p_type)
	{
		SmartLinkMark l_mark = FindMark(p_owner, p_skill);
		if (p_isMarked)
		{
			if (l_mark == null)
			{
				l_mark = new SmartLinkMark();
				l_mark.Owner = p_owner;
				l_mark.Skill = p_skill;
				l_mark.Marker = gameObject.AddComponent<AimSmartLinkMarkComponent>();
				m_smartLinkMarks.Add(l_mark);
			}
			l_mark.Marker.SetMarked(p_skill, this, p_owner, p_useTimer, p_type);
		}
		else if (l_mark != null)
		{
			l_mark.Marker.StartTimer();
		}
	}

	/// <summary>
	/// Called by a mark when it ends.
	/// </summary>
	public void RemoveSmartLinkMark(FPSCharacter p_owner, HeroSkill p_skill)
	{
		SmartLinkMark l_mark = FindMark(p_owner, p_skill);
		if (l_mark != null)
		{
			m_smartLinkMarks.Remove(l_mark);
		}
	}

	/// <summary>
	/// Ends p_owner's marks of the skill (any skill for HeroSkill.None): at once when forced, else
	/// through their timers.
	/// </summary>
	public void RemoveMarkingFromCharacter(HeroSkill p_skill, FPSCharacter p_owner, bool p_force)
	{
		foreach (SmartLinkMark l_mark in m_smartLinkMarks.ToArray())
		{
			if (l_mark.Owner != p_owner || (p_skill != HeroSkill.None && l_mark.Skill != p_skill))
			{
				continue;
			}

			if (p_force)
			{
				m_smartLinkMarks.Remove(l_mark);
				l_mark.Marker.DestroyMarker();
			}
			else
			{
				l_mark.Marker.StartTimer();
			}
		}

		if (p_force && m_smartLinkMarks.Count == 0)
		{
			SetMarked(false);
			SetMarkedMap(false);
			Reveal(false);
		}
	}

	/// <summary>
	/// Renews the marks this character put on the others for the skill: their timers start again
	/// (with p_useTimer), or they stay until the link is finished.
	/// </summary>
	public void RefreshSmartLink(HeroSkill p_skill, bool p_useTimer)
	{
		foreach (FPSCharacter l_character in AllCharacters())
		{
			SmartLinkMark l_mark = l_character.FindMark(this, p_skill);
			if (l_mark == null)
			{
				continue;
			}
			l_mark.Marker.SetMarked(p_skill, l_character, this, p_useTimer);
			if (p_useTimer)
			{
				l_mark.Marker.StartTimer();
			}
		}
	}

	/// <summary>
	/// Ends at once every mark this character put on the others for the skill (any skill for
	/// HeroSkill.None).
	/// </summary>
	public void FinishSmartLink(HeroSkill p_skill)
	{
		foreach (FPSCharacter l_character in AllCharacters())
		{
			l_character.RemoveMarkingFromCharacter(p_skill, this, true);
		}
		m_hasMarkedLocalChar = false;
	}

	/// <summary>
	/// Notes that this character smart-linked the local player.
	/// </summary>
	public void SetMarkedLocalChar()
	{
		m_hasMarkedLocalChar = true;
	}

	/// <summary>
	/// Drops every mark on this character (at death).
	/// </summary>
	public void ResetMarked()
	{
		foreach (SmartLinkMark l_mark in m_smartLinkMarks)
		{
			l_mark.Marker.DestroyMarker();
		}
		m_smartLinkMarks.Clear();
		SetMarked(false);
		SetMarkedMap(false);
	}

	/// <summary>
	/// Shown marked on screen.
	/// </summary>
	public void SetMarked(bool p_isMarked)
	{
		state.SetState(PlayerState.State.IsMarked, p_isMarked);
	}

	/// <summary>
	/// Shown marked on the radar.
	/// </summary>
	public void SetMarkedMap(bool p_isMarked)
	{
		state.SetState(PlayerState.State.IsMarkedOnRadar, p_isMarked);
	}

	/// <summary>
	/// Revealed to the local player alone; only the other players' characters show it.
	/// </summary>
	public virtual void Reveal(bool p_shouldReveal)
	{
	}

	private SmartLinkMark FindMark(FPSCharacter p_owner, HeroSkill p_skill)
	{
		foreach (SmartLinkMark l_mark in m_smartLinkMarks)
		{
			if (l_mark.Owner == p_owner && l_mark.Skill == p_skill)
			{
				return l_mark;
			}
		}
		return null;
	}

	/// <summary>
	/// The local character and the other connected characters.
	/// </summary>
	private static List<FPSCharacter> AllCharacters()
	{
		List<FPSCharacter> l_characters = new List<FPSCharacter>();
		if (NetworkCharacterList.Instance != null)
		{
			l_characters.AddRange(NetworkCharacterList.Instance.GetAllConnectedCharacters());
		}
		if (LocalCharacter.Instance != null && !l_characters.Contains(LocalCharacter.Instance))
		{
			l_characters.Add(LocalCharacter.Instance);
		}
		return l_characters;
	}
	#endregion
}
