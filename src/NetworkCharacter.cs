/*
 * Drives the third-person avatar of another player from networked state and game-controller
 * events. Spawn builds the body from the loadout, attaches the third-person weapon through
 * SetupWeapon, and records the original body and weapon shaders so camouflage can swap them out
 * and restore them. It also subscribes to grenade, weapon-change, death and hit events, which
 * OnDisable unsubscribes. Each frame, Update reads the synced state to switch camouflage and
 * kamikaze on or off, fades the hit and invincibility tints on the body's _FalloffColor, and
 * copies damage-reduction values into Skills. While the player is alive, Update also copies the
 * synced position and rotation and applies the weapon skin once. A weapon change destroys the
 * current weapon and loads its replacement asynchronously, and the load callback rebuilds the
 * renderer and shader lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ballistic.Asset.Utils;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.game.weapon;

/// <summary>
/// The per-player handlers (Die, OnUserHit, GrenadeLaunched, WeaponChanged) are attached to the
/// shared game controller, so each first compares the event's sender or victim id with ownerID and
/// ignores events that belong to other players.
/// </summary>
public class NetworkCharacter : FPSCharacter
{
	/// <summary>
	/// Raised at the very end of Spawn, after the body, weapon, layer, shaders and invincibility
	/// tint are set up, so listeners receive a fully built avatar.
	/// </summary>
	public static event Action<NetworkCharacter> OnPlayerSpawned;
	/// <summary>
	/// Raised at the very end of Die, after the weapon has been destroyed, the collider disabled
	/// and reveal state cleared.
	/// </summary>
	public static event Action<NetworkCharacter> OnPlayerDied;

	public ThirdPersonAnimationBase thirdPersonAnimation;
	public NetworkWeaponController networkWeaponController;
	public GameObject DeadBodyTrigger;
	/// <summary>
	/// Update forces this to zero once m_AfterSpawnDamageReductionTimer has counted down to zero or
	/// below, so any value set here only lasts while that timer is positive.
	/// </summary>
	public float AfterSpawnDamageReduction;
	public RagdollComponent Ragdoll;
	public Rigidbody LastBodyPartHit;
	public Renderer EnemyIndicationArrow;

	/// <summary>
    /// Initial color of the shine that dictates when the player has been hit.
    /// </summary>
    public Color m_InitialHitColor = Color.red;

    /// <summary>
    /// How long should it take for the shine to fade after a hit.
    /// </summary>
    public float m_hitFadeDuration = 0.4f;

    // Choose which third person weapon shader you want to use by default
    public string ThirdPersonWeaponShaderName;

    /// <summary>
    /// When true, SetThirdPersonWeaponAnimationOverrides layers the weapon's per-class animation
    /// list for the selected hero class on top of the weapon's general third-person animations.
    /// </summary>
    public bool UseClassOverridesFor3rdAnimation;

    private bool bodyLoaded;

	private StateSync stateSync;
	
	/// <summary>
	/// Set by WeaponChanged from the accepted event; events ignored because the player is dead or
	/// kamikazing leave it unchanged.
	/// </summary>
	[HideInInspector]
	public int LastWeaponChangeTimestamp;
	
	/// <summary>
	/// Assigned in Spawn; UpdateTransform reads it every frame, so Spawn must run before the first
	/// live Update.
	/// </summary>
	public Transform _thisTransform;
	private double m_CurrentTimeStamp;
	private float m_Interpolator;
	private float m_stepsTimer;
	
	private GameObject bodyInstance;
	private GameObject m_DeadBodyInstance;
	
	/// <summary>
	/// Decremented by Time.deltaTime in Update while positive; at zero or below, Update clears
	/// AfterSpawnDamageReduction.
	/// </summary>
	private float m_AfterSpawnDamageReductionTimer;
	
	/// <summary>
	/// When not assigned in the inspector, Spawn finds this by the bone name "Bip001 Head";
	/// InitializeHeadItem parents head gear to it.
	/// </summary>
	public Transform m_HeadBone = null;
	/// <summary>
	/// m_hitColor is the peak tint of the latest hit, m_fadeTime the seconds left in its fade, and
	/// m_defaultColor the body's original _FalloffColor read in Spawn, which every fade ends on.
	/// </summary>
	private Color m_hitColor = Color.red;
	private Color m_defaultColor;
	private float m_fadeTime;
	private bool isHitFeedbackActive = false;
	private CapsuleCollider m_capsuleCollider;
	
	public TextParticleController DamageParticles;

	public AnimationInfo KamikazeAnimationInfo;
	/// <summary>
	/// Local copy of the synced kamikaze flag, so that CheckKamikaze only acts when the flag
	/// changes; m_isInvincible makes UpdateHitFeedback leave the body colour to the invincibility
	/// routine.
	/// </summary>
	private bool m_isKamikazing = false;
	private bool m_isInvincible = false;
    private bool m_isRevealed = false;
    /// <summary>
    /// Count of outstanding reveal requests kept by SetRevealed; the character is revealed while it
    /// is above zero, and ForceUnreveal resets it.
    /// </summary>
    private int m_revealCount = 0;
	
	private ShadowCamouflageComponent m_shadowCammo;
	
	public NetworkCharacter()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
        // Paired with the unsubscription in OnDestroy, so a destroyed character is not called back
        // when the quality preset changes.
        QCApplication.Instance.Options.onQualityLevelChanged += this.OnQualityLevelChanged;
	}

    /// <summary>
    /// A quality change can replace materials, so camouflage is dropped by clearing the flag,
    /// playing each "visible" clip and showing the Shadow class body again; the next
    /// CheckCamouflagePerk in Update reapplies camouflage if the synced state is still invisible.
    /// </summary>
    private void OnQualityLevelChanged(OptionPresetLevel p_newPreset)
    {
        // Force revert any effect of a previous camouflage (e.g. transparent visuals).
        m_isCamouflaged = false;
        // Passing true includes inactive children, so objects hidden at the moment of the change
        // are also reset to their visible animation.
        Animation[] l_allAnimations = this.gameObject.GetComponentsInChildren<Animation>(true);

        for (int i = 0; i < l_allAnimations.Length; i++)
        {
            if (l_allAnimations[i].GetClip("visible") != null)
            {
                l_allAnimations[i].Play("visible");
            }
        }

        if (currentLoadout.HeroClassSelected == HeroClass.Shadow)
        {
            DoShadowThirdPersonCammo(false);
        }
    }

    private void OnDestroy()
    {
        // Skips unsubscribing when no valid QCApplication instance or options object remains,
        // which avoids a null dereference during teardown.
        if (QCApplication.IsValidInstance && QCApplication.Instance.Options != null)
        {
            QCApplication.Instance.Options.onQualityLevelChanged -= this.OnQualityLevelChanged;
        }
    }
	
	void Start()
	{
		// Registers the character in the shared NetworkCharacterList as soon as it starts, before
		// any Spawn.
		NetworkCharacterList.Instance.AddPlayer(this);
	}
	
	void Update()
	{
		// Counts the grace period down by frame time; after it ends, the reduction value is forced
		// to zero on every frame.
		if(m_AfterSpawnDamageReductionTimer > 0.0f)
		{
			m_AfterSpawnDamageReductionTimer -= Time.deltaTime;
		}
		else
		{
			AfterSpawnDamageReduction = 0f;
		}

        // These four steps run even while the player is dead, so camouflage, kamikaze and tint can
        // still switch back; the steps below only run for a living player.
        CheckCamouflagePerk();
        CheckKamikaze();
		UpdateHitFeedback();
		UpdateDamageReduction();

		//don't go to update unless you are alive
		if (isDead)
			return;

		UpdateTransform();
		UpdateSecondWind();
		// Called every frame, but ApplyWeaponSkin returns at once after the current weapon's skin
		// has been applied, so the real work happens only once per weapon instance.
		ApplyWeaponSkin();
	}
	
	private void UpdateDamageReduction()
	{
		// Copies the five synced damage-reduction values from state.Skills into the local Skills
		// object every frame, so local calculations follow the owner's current modifiers.
		Skills.SetDamageReduction(SkillEnums.ModifierType.DamageReduction, state.Skills.DamageReduction);
		Skills.SetDamageReduction(SkillEnums.ModifierType.ExplosiveDamageReduction, state.Skills.ExplosiveDamageReduction);
		Skills.SetDamageReduction(SkillEnums.ModifierType.FrontalDamageReduction, state.Skills.FrontalDamageReduction);
		Skills.SetDamageReduction(SkillEnums.ModifierType.HeadDamageReduction, state.Skills.HeadDamageReduction);
		Skills.SetDamageReduction(SkillEnums.ModifierType.ChestDamageReduction, state.Skills.ChestDamageReduction);
	}
	
	/// <summary>
	/// Called every frame; whether each call actually changes anything depends on the boolean
	/// returned by the base-class activate and deactivate methods.
	/// </summary>
	private void CheckCamouflagePerk()
	{
		if (state.GetState(PlayerState.State.IsInvisible))
		{
			OnCamouflageActivate();
		}
		else
		{
			OnCamouflageDeactivate();
		}
	}
	
	/// <summary>
	/// Rebuilds the whole avatar for a new life, in this order: collider, cached components, body,
	/// weapon, event subscriptions, shader tables, hit colours, layer, ragdoll, animation overrides
	/// and finally the invincibility tint.
	/// </summary>
	public override void Spawn(SpawnEvent p_evt)
	{
        base.Spawn(p_evt);
		
		// The collider is switched off in Die, so it is looked up if needed and switched back on
		// here.
		if(m_capsuleCollider == null)
		{
			m_capsuleCollider = GetComponent<CapsuleCollider>();
		}
		if(m_capsuleCollider != null)
		{
			m_capsuleCollider.enabled = true;
		}
		
		// stateSync and _thisTransform must be set before Update calls UpdateTransform, which
		// reads both.
		_thisTransform = transform;
		thirdPersonAnimation = GetComponent<ThirdPersonAnimationBase>();

		stateSync = GetComponent<StateSync>();
		
		StopAnimations();
		
	    // Adds an AudioSource when none is attached, so later sound playback on this object has a
	    // source.
	    if (audio == null)
	    {
	        gameObject.AddComponent<AudioSource>();
	    }

        // Compares the player's stored loadout with the loadout currently reported by the game
        // client.
        bool sameLoadout = currentLoadout.Equals(gameClient.currentLoadout);

        InitializeAvatar(sameLoadout);
			
		gameObject.SetActive(true);
		bodyInstance.SetActive(true);
			
		// ElementAt(0) throws when no child has the requested name, so the body prefab must
		// contain "gun", "BipR Hand" and "BipL Hand" transforms.
		if(weaponParent == null)
		{
			Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
			IEnumerable<Transform> transformsByName = transforms.Where(t => t.name == "gun");
			weaponParent = transformsByName.ElementAt(0);
				
			IEnumerable<Transform> handTransformsByName = transforms.Where(t => t.name == "BipR Hand");
			rightHandParent = handTransformsByName.ElementAt(0);
				
			IEnumerable<Transform> lHandiTransformsByName = transforms.Where(t => t.name == "BipL Hand");
			leftHandParent = lHandiTransformsByName.ElementAt(0);
		}
		
		// Same lookup for the head bone; ElementAt(0) throws if "Bip001 Head" is absent.
		if (m_HeadBone == null)
		{
			Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
			IEnumerable<Transform> transformsByName = transforms.Where(t => t.name == "Bip001 Head");
			m_HeadBone = transformsByName.ElementAt(0);
		}

		// Resets the weapon mount's local pose to fixed values on every spawn, overriding whatever
		// pose the body prefab gave it.
		weaponParent.localPosition = new Vector3(-0.2f, -0.034f, -0.07f);
		weaponParent.localEulerAngles = new Vector3(0, 276.8f, 96.62f);	

        string l_weaponName = gameClient.weaponName;

        // With an empty weapon name no weapon is created, and the weapon renderer and shader
        // arrays keep whatever values they had before.
        if (String.IsNullOrEmpty(l_weaponName) == false)
        {
            this.networkWeaponController = SetupWeapon(l_weaponName, gameClient.weaponLevel).GetComponent<NetworkWeaponController>();   

            this.CurrentWeaponRenderers = this.networkWeaponController.gameObject.GetComponentsInChildren<Renderer>();

            // SetupWeapon renames the instance from "X_3rd(Clone)" to "X_root", so removing
            // everything from the last underscore gives back "X", the base name of the "X_LOD_A"
            // and "X_LOD_B" meshes that were moved onto the hands.
            if (this.networkWeaponController.generalData.weaponCategory == WeaponCategory.DualWield)
            {
                string l_generalWeaponName = this.networkWeaponController.name.Remove(this.networkWeaponController.name.LastIndexOf("_"));
                Transform l_rightHand = this.rightHandParent.transform.FindChild(l_generalWeaponName + "_LOD_A");

                if (l_rightHand != null)
                {
                    // The hand meshes were reparented away from the weapon root, so the renderers
                    // collected from the root are replaced by the right-hand renderers, and the
                    // left-hand renderers are then appended.
                    CurrentWeaponRenderers = l_rightHand.GetComponentsInChildren<Renderer>(true);
                }

                Transform l_leftHand = this.leftHandParent.transform.FindChild(l_generalWeaponName + "_LOD_B");

                if (l_leftHand != null)
                {
                    CurrentWeaponRenderers = pbUtil.Concat(this.CurrentWeaponRenderers, l_leftHand.GetComponentsInChildren<Renderer>(true)).ToArray();
                }
            }                

            // Records each weapon renderer's current shader, index for index, so it can be
            // restored after camouflage; this is the third-person shader SetupWeapon set, not the
            // prefab's own shader.
            m_WeaponOriginalShader = new Shader[CurrentWeaponRenderers.Length];

            for (int i = 0; i < CurrentWeaponRenderers.Length; ++i)
            {
                m_WeaponOriginalShader[i] = CurrentWeaponRenderers[i].material.shader;

                // Only loadouts with either camouflage skill get an invisibility clone for each
                // weapon renderer.
                if (this.currentLoadout.HasSkill(HeroSkill.Camouflage) || this.currentLoadout.HasSkill(HeroSkill.CamouflageSprint))
                {
                    CreateCloneForInvisibilityAnimation(this.CurrentWeaponRenderers[i].transform);
                }
            }
        }

		// These subscriptions are undone in OnDisable; the handlers filter by ownerID because
		// every character receives every event.
		NetworkManager.networkManager.gameController.onGrenadeLaunch += GrenadeLaunched;
		NetworkManager.networkManager.gameController.onWeaponChange += WeaponChanged;

		NetworkManager.networkManager.gameController.onDie += Die;
		NetworkManager.networkManager.gameController.onUserHit += OnUserHit;
		GameController.gameController.gameMode.onGameEnd += EndGame;
		
		// Removes the dead-body trigger created by the previous Die, so a respawn does not leave
		// an old one behind.
		if(m_DeadBodyInstance != null)
		{
			Destroy(m_DeadBodyInstance);
		}
		
		// Only active renderers are searched here; the last one whose name lacks "_shadow" becomes
		// m_BodyRenderer, and later code uses it for all tint changes.
		SkinnedMeshRenderer[] bodyRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach (SkinnedMeshRenderer bodyRenderer in bodyRenderers)
        {
			if(bodyRenderer.name.Contains("_shadow"))
			{
				continue;
			}
			
			this.m_BodyRenderer = (SkinnedMeshRenderer)bodyRenderer;
		}
		
		if(this.m_BodyOriginalShader == null)
		{
			this.m_BodyOriginalShader = new Dictionary<SkinnedMeshRenderer, Shader>();
		}
		
		// The dictionary is cleared because Spawn runs again on each respawn and Add would throw
		// on a renderer key that is already present.
		this.m_BodyOriginalShader.Clear();
		
		// Passing true includes inactive renderers, so a hidden "invisible" body is found as well.
		SkinnedMeshRenderer[] allBodies = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		
		foreach (SkinnedMeshRenderer bodyRenderer in allBodies)
        {
			if (bodyRenderer.name.Contains("_shadow"))
			{
				continue;
			}

            // The "invisible" renderer is set apart and given a team value, 0 for MFA and 1 for
            // other teams; every other non-shadow renderer gets its original shader recorded for
            // later restore.
            if (bodyRenderer.name.Equals("invisible"))
            {
                this.m_InvisibleBodyRenderer = bodyRenderer.gameObject.GetComponent<SkinnedMeshRenderer>();
                this.m_InvisibleBodyRenderer.material.SetFloat("_Team", team == Team.MFA ? 0.0f : 1.0f);
            }
            else
            {
                this.m_BodyOriginalShader.Add(bodyRenderer, bodyRenderer.material.shader);
            }
		}

		isHitFeedbackActive = false;
		m_hitColor = m_InitialHitColor;

		// The body's starting _FalloffColor becomes the colour that every hit and invincibility
		// fade returns to.
		m_defaultColor = this.m_BodyRenderer.material.GetColor("_FalloffColor");
		
		// The layer is chosen relative to the local game client: an enemy of the local player goes
		// on "Enemy", anyone else on "Buddy".
		if (GameController.gameController.gameMode.IsEnemy(GameController.localGameClient, gameClient))
		{
			this.gameObject.layer = LayerMask.NameToLayer("Enemy");
		}
		else
		{
			this.gameObject.layer = LayerMask.NameToLayer("Buddy");
		}

		// Looked up again on each spawn and forced out of ragdoll mode; this throws if the body
		// has no RagdollComponent.
		Ragdoll = this.GetComponentInChildren<RagdollComponent>();
		Ragdoll.TurnIntoRagdoll(false);
		
		// Sends "Initialize" to every component in the hierarchy; DontRequireReceiver stops Unity
		// from logging an error for objects that lack the method.
		this.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);
		
		SetThirdPersonWeaponAnimationOverrides();
		// Bodies whose name starts with "tank" are scaled up 15 percent on all axes.
		if(this.bodyInstance.name.StartsWith("tank"))
		{
			this.bodyInstance.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);
		}
		
		// Only the Shadow class caches a ShadowCamouflageComponent; for other classes the field
		// keeps whatever it held before, which may be null, and DoShadowThirdPersonCammo does
		// nothing when it is null.
		if (currentLoadout.HeroClassSelected == HeroClass.Shadow)
			m_shadowCammo = bodyInstance.GetComponent<ShadowCamouflageComponent>();

        // Starts the white post-spawn tint and sets m_isInvincible, which holds off hit-tint
        // updates until the routine ends.
        InvincibleFeedback();

        if (OnPlayerSpawned != null)
        {
            OnPlayerSpawned.Invoke(this);
        }
	}
	
	/// <summary>
	/// Applies the weapon's general third-person animations first, then, if enabled, the first
	/// per-class entry that matches the selected hero class; when no entry matches, only the
	/// general set is used.
	/// </summary>
	protected void SetThirdPersonWeaponAnimationOverrides()
	{
		if (thirdPersonAnimation != null && networkWeaponController != null)
		{
			thirdPersonAnimation.OverrideSelected3rdAnimations(networkWeaponController.animationData.ThirdPersonAnimations);
			
			if (UseClassOverridesFor3rdAnimation == true)
			{
				HeroClass l_class = this.currentLoadout.HeroClassSelected;
				List<AnimationData.ThirdPersonAnimationsListByClass> queryResult = networkWeaponController.animationData.ThirdPersonAnimationsByClass;

                if (queryResult != null)
                {
                    for (int index = 0; index < queryResult.Count; index++)
                    {
                        if (queryResult[index].Class == l_class)
                        {
                            thirdPersonAnimation.OverrideSelected3rdAnimations(queryResult[index].Animations);
                            break;
                        }
                    }
                }
			}
		}		
	}
	
	/// <summary>
	/// Does nothing without a cached ShadowCamouflageComponent, so callers do not have to check the
	/// hero class or component again.
	/// </summary>
	protected void DoShadowThirdPersonCammo(bool p_goInvisible)
	{
		if (m_shadowCammo == null)
			return;

		if (p_goInvisible)
			m_shadowCammo.GoInvisible();
		else
			m_shadowCammo.GoVisible();
			
	}
	
    /// <summary>
    /// Asset-loader callback for a weapon change, and it mirrors the weapon part of Spawn. It first
    /// puts the original shaders back on the previous renderers, then builds the new weapon and
    /// re-records its shaders, and finally reapplies the current camouflage state to the new
    /// renderers.
    /// </summary>
    private void WeaponToBeChangedWasLoadedFromAssetLoader(UnityEngine.Object p_Object)
    {
        // The null checks matter because WeaponChanged has already destroyed the previous weapon,
        // and Unity's overloaded equality reports destroyed renderers as null.
        if (this.CurrentWeaponRenderers != null && this.CurrentWeaponRenderers.Length > 0 &&
            this.m_WeaponOriginalShader != null && this.m_WeaponOriginalShader.Length > 0)
        {
            for (int i = 0; i < this.CurrentWeaponRenderers.Length; ++i)
            {
                if (this.CurrentWeaponRenderers[i] != null && this.m_WeaponOriginalShader[i] != null)
                {
                    this.CurrentWeaponRenderers[i].material.shader = this.m_WeaponOriginalShader[i];
                }
            }
        }

		// Takes the name up to the first "_3rd"; for "X_3rd" this gives "X". Substring throws if
		// the loaded object's name has no "_3rd".
		string l_weaponName = p_Object.name.Substring(0, p_Object.name.IndexOf("_3rd"));
		
		this.networkWeaponController = SetupWeapon(l_weaponName, gameClient.weaponLevel).GetComponent<NetworkWeaponController>();

		this.networkWeaponController.gameObject.SetActive(true);

        this.CurrentWeaponRenderers = this.networkWeaponController.gameObject.GetComponentsInChildren<Renderer>();

        if (this.networkWeaponController.generalData.weaponCategory == WeaponCategory.DualWield)
        {
            string l_generalWeaponName = this.networkWeaponController.name.Remove(this.networkWeaponController.name.LastIndexOf("_"));
            Transform l_rightHand = this.rightHandParent.transform.FindChild(l_generalWeaponName + "_LOD_A");

            if (l_rightHand != null)
            {
                this.CurrentWeaponRenderers = l_rightHand.GetComponentsInChildren<Renderer>(true);
            }

            Transform l_leftHand = this.leftHandParent.transform.FindChild(l_generalWeaponName + "_LOD_B");

            if (l_leftHand != null)
            {
                this.CurrentWeaponRenderers = pbUtil.Concat(this.CurrentWeaponRenderers, l_leftHand.GetComponentsInChildren<Renderer>(true)).ToArray();
            }
        }

		this.m_WeaponOriginalShader = new Shader[this.CurrentWeaponRenderers.Length];
		
		for(int i = 0; i < CurrentWeaponRenderers.Length; ++i)
		{
			this.m_WeaponOriginalShader[i] = this.CurrentWeaponRenderers[i].material.shader;

            if (this.currentLoadout.HasSkill(HeroSkill.Camouflage) || this.currentLoadout.HasSkill(HeroSkill.CamouflageSprint))
            {
                CreateCloneForInvisibilityAnimation(this.CurrentWeaponRenderers[i].transform);
            }
		}

		SetThirdPersonWeaponAnimationOverrides();

		// Re-runs the camouflage handlers so the freshly built weapon renderers take on the
		// current camouflage state.
		if(isCamouflaged)
		{
			OnCamouflageActivate();
		}
		else
		{
			OnCamouflageDeactivate();
		}
	}
	
	/// <summary>
	/// Runs every frame until it succeeds for the current weapon. If the skin asset has not been
	/// pre-cached, it returns without setting HasAppliedSkin and tries again on the next frame.
	/// </summary>
	void ApplyWeaponSkin()
	{
		if(this.networkWeaponController == null)
		{
			return;
		}
		
		if(this.networkWeaponController.HasAppliedSkin == true)
		{
			return;
		}

        string strippedWeaponName = gameClient.weaponName;
		string weaponSkin = gameClient.weaponSkin;

        bool hasDefaultSkin = networkWeaponController.HasDefaultSkin;

        string l_categorySuffix = "_secondfunction";

        // A weapon name such as "X_secondfunction" is cut back to "X", so skins are looked up by
        // the base weapon name.
        if (strippedWeaponName.Contains(l_categorySuffix))
        {
            strippedWeaponName = strippedWeaponName.Remove(strippedWeaponName.LastIndexOf(l_categorySuffix));            
        }

        // An empty skin falls back to "default" only when the weapon reports a default skin, so
        // "X" then gives the asset name "X_skin_default_3rd"; otherwise only set effects are
        // checked.
        if (String.IsNullOrEmpty(weaponSkin) && hasDefaultSkin == true)
            weaponSkin = "default";

        if (String.IsNullOrEmpty(weaponSkin) == false)
		{
            string assetName = string.Concat(strippedWeaponName, "_skin_", weaponSkin, "_3rd");
            GameObject assetInstance = AssetLoader.Instance.LoadPreCachedAsset(assetName);

            if (assetInstance == null)
            {
                return;
            }

            WeaponSkinDefinition weaponSkinDef = assetInstance.GetComponent<WeaponSkinDefinition>();

            // A missing WeaponSkinDefinition only logs a warning; the weapon is still marked as
            // skinned below, so there is no retry.
            if (weaponSkinDef == null)
            {
                Debug.LogWarning("[NetworkCharacter::ApplyWeaponSkin] Invalid weapon skin definition for " + assetName);
            }
            else
            {
                weaponSkinDef.Apply(this.networkWeaponController.transform, false, false);

                // Dual-wield meshes sit under the hand bones rather than the weapon root, so the
                // skin is also applied to both hands.
                if (this.networkWeaponController.generalData.weaponCategory == WeaponCategory.DualWield)
                {
                    weaponSkinDef.Apply(this.rightHandParent, false, false);
                    weaponSkinDef.Apply(this.leftHandParent, false, false);
                }
            }
		}

		// Set effects are re-checked against the loadout on every pass that reaches this line,
		// including when no skin name was resolved.
		ItemSetEffectRoot[] setEffects = this.networkWeaponController.GetComponentsInChildren<ItemSetEffectRoot>(true);

        foreach (ItemSetEffectRoot fx in setEffects)
        {
            fx.CheckEffects(currentLoadout);
        }

        this.networkWeaponController.HasAppliedSkin = true;
	}
	
	/// <summary>
	/// Replaces any existing body with a freshly built one and caches its Animation component,
	/// which CheckKamikaze and StopAnimations-style playback use later.
	/// </summary>
	public void InitializeAvatar(bool sameLoadout)
	{					
		gameObject.SetActive(true);

        DestroyImmediate(bodyInstance);

        InitializeBody();

		this.animatedComponent = this.bodyInstance.GetComponent<Animation>();
	}
	
	/// <summary>
	/// The team picks which body asset is used: mfaBody for MFA, smokeBody for every other team.
	/// The prefab must have been pre-cached by AssetLoader.
	/// </summary>
	private void InitializeBody()
	{
		string bodyName = team == Team.MFA ? currentLoadout.mfaBody : currentLoadout.smokeBody;

        GameObject body = AssetLoader.Instance.LoadPreCachedAsset(bodyName);

        this.bodyInstance = Instantiate(body, Vector3.zero, Quaternion.identity) as GameObject;

        this.bodyInstance.transform.parent = this.transform;
        this.bodyInstance.transform.localPosition = Vector3.zero;
        this.bodyInstance.transform.localRotation = Quaternion.identity;

        // Removes only the first direct child whose name ends in "_high"; the loop breaks after
        // one match.
        for(int i=0; i<this.bodyInstance.transform.childCount; i++)
        {
            Transform child = this.bodyInstance.transform.GetChild(i);

            if(child.name.EndsWith("_high"))
            {
                Destroy(child.gameObject);
                break;
            }
        }

        // quality initialize remove all qualities that do not match
        QualityDependentObject[] qualityObjects = bodyInstance.GetComponentsInChildren<QualityDependentObject>(true);

        // Each QualityDependentObject initialises itself for the current quality setting before
        // the body is shown.
        for (int i = 0; i < qualityObjects.Length; ++i)
        {
            qualityObjects[i].Initialize();
        }

		if(m_capsuleCollider == null)
		{
			m_capsuleCollider = GetComponent<CapsuleCollider>();
		}

        // Appendages are attached before the set-effect check below, so their ItemSetEffectRoot
        // components are included in that pass.
        this.AppendAppendages(this.bodyInstance);

        {
            ItemSetEffectRoot[] setEffects = GetComponentsInChildren<ItemSetEffectRoot>(true);

            foreach (ItemSetEffectRoot fx in setEffects)
            {
                fx.CheckEffects(this.currentLoadout);
            }

        }
	}
	
	/// <summary>
	/// Attaches the team's head gear to m_HeadBone and records the shaders of its renderers; with
	/// no head gear name, m_VanityRenderers stays null.
	/// </summary>
	private void InitializeHeadItem()
	{
		m_VanityRenderers = null;

        string headGearName = this.team == Team.MFA ? this.currentLoadout.mfaHeadGear : this.currentLoadout.smkHeadGear;

        if (string.IsNullOrEmpty(headGearName))
        {
            return;
        }

        GameObject headPrefab = AssetLoader.Instance.LoadPreCachedAsset(headGearName);

        GameObject headInstance = Instantiate(headPrefab) as GameObject;
		
		headInstance.transform.parent = m_HeadBone;
		headInstance.transform.localPosition = Vector3.zero;
		headInstance.transform.localRotation = Quaternion.identity;

        m_VanityRenderers = headInstance.GetComponentsInChildren<Renderer>(true);

        m_VanityOriginalShader = new Shader[m_VanityRenderers.Length];
        
        for(int i = 0; i < m_VanityRenderers.Length; ++i)
        {
            m_VanityOriginalShader[i] = m_VanityRenderers[i].material.shader;
            
        }
		
		headInstance.SetActive(true);
	}
	
	/// <summary>
	/// Copies the synced position, rotation and move direction onto the avatar once StateSync
	/// reports that syncing has started; each value is written only when it differs from the
	/// current one.
	/// </summary>
	private void UpdateTransform()
    {
        if (!stateSync.syncStarted)
            return;

        if (_thisTransform.position != state.position)
            _thisTransform.position = state.position;

        if (_thisTransform.rotation != state.rotation)
            _thisTransform.rotation = state.rotation;

        if (movementVector != state.moveDirection)
            movementVector = state.moveDirection;
    }

    /// <summary>
    /// Instantiates the pre-cached "name_3rd" prefab under weaponParent, levels its attributes,
    /// ensures it has a NetworkWeaponController, and moves dual-wield meshes and effect anchors
    /// onto the hands. It returns null when the prefab is missing, and callers then throw on
    /// GetComponent.
    /// </summary>
    private GameObject SetupWeapon(string p_weaponName, float p_weaponLevel)
    {
        GameObject weaponPrefab = AssetLoader.Instance.LoadPreCachedAsset(p_weaponName + "_3rd");

        if (weaponPrefab == null)
        {
            Debug.LogError("3rd person weapon for weapon [" + p_weaponName + "] prefab is null. SetupWeapon will fail.");
            return null;
        }
		GameObject weaponInstance = Instantiate(weaponPrefab,Vector3.zero,Quaternion.identity) as GameObject;

		// Instantiate names the object "prefab(Clone)", so cutting at the last "_3rd" and
		// appending "_root" turns "X_3rd(Clone)" into "X_root". Remove throws if the name has no
		// "_3rd".
		weaponInstance.name = weaponInstance.name.Remove((weaponInstance.name.LastIndexOf("_3rd"))) + "_root";

        weaponInstance.transform.parent = this.weaponParent;
        weaponInstance.transform.localPosition = Vector3.zero;
        weaponInstance.transform.localRotation = Quaternion.identity;

        var w = weaponInstance.GetComponent<WeaponController>();

        // The attributes are applied for the given weapon level in third-person mode; the call is
        // skipped when the WeaponController has no base attribute data.
        if (w.baseAttributeData != null)
        {
            w.baseAttributeData.ApplyToWeapon(w, p_weaponLevel, true/* is 3rd person character */, false, false, true);
        }

        // Prefabs without a NetworkWeaponController get one added, so callers can always fetch it
        // from the returned object.
        NetworkWeaponController nwc = weaponInstance.GetComponent<NetworkWeaponController>();

        if (nwc == null)
        {
            nwc = weaponInstance.AddComponent<NetworkWeaponController>();
        }

        string weaponName = p_weaponName;

        if (weaponName.EndsWith("_launcher"))
        {
            weaponName = weaponName.Remove(weaponName.Length - 9);
        }

        nwc.Initialize();

        weaponInstance.SetActive(true);

        weaponInstance.BroadcastMessage("Initialize", SendMessageOptions.DontRequireReceiver);

        // For dual-wield weapons the "_LOD_A" and "_LOD_B" meshes are moved onto the right and
        // left hand bones; ElementAt(0) throws if either mesh is missing.
        if (nwc != null && nwc.generalData.weaponCategory == WeaponCategory.DualWield)
        {
            Transform[] transforms = weaponInstance.GetComponentsInChildren<Transform>(true);


            #region Right and left hand
            IEnumerable<Transform> rightHandTransform = transforms.Where(t => t.name == p_weaponName + "_LOD_A");
            Transform rightHand = rightHandTransform.ElementAt(0);

            rightHand.parent = this.rightHandParent;
            rightHand.localPosition = Vector3.zero;
            rightHand.localRotation = Quaternion.identity;

            IEnumerable<Transform> leftHandTransform = transforms.Where(t => t.name == p_weaponName + "_LOD_B");
            Transform leftHand = leftHandTransform.ElementAt(0);

            leftHand.parent = this.leftHandParent;
            leftHand.localPosition = Vector3.zero;
            leftHand.localRotation = Quaternion.identity;
            #endregion

            #region Bullets and muzzle blast gameobjects
            // The muzzle and bullet anchors are optional; any that is missing stays null and is
            // handed to the effects as null.
            IEnumerable<Transform> muzzleBlastA = transforms.Where(t => t.name == "muzzle_blast_A");
            Transform muzzBlastA = null;

            if(muzzleBlastA.Count() > 0)
            muzzBlastA = muzzleBlastA.ElementAt(0);

            IEnumerable<Transform> muzzleBlastB = transforms.Where(t => t.name == "muzzle_blast_B");
            Transform muzzBlastB = null;

            if(muzzleBlastB.Count() > 0)
            muzzBlastB = muzzleBlastB.ElementAt(0);

            IEnumerable<Transform> bulletsA = transforms.Where(t => t.name == "bullets_A");
            Transform bltsA = null;

            if(bulletsA.Count() > 0)
            bltsA = bulletsA.ElementAt(0);

            IEnumerable<Transform> bulletsB = transforms.Where(t => t.name == "bullets_B");
            Transform bltsB = null;

            if(bulletsB.Count() > 0)
            bltsB = bulletsB.ElementAt(0);

            // control and control2 switch from side A to side B after the first blast-or-tracer
            // effect, and the first bullets effect, that gets a parent. For example, three blast
            // effects with no parent or instantiation point go A, B, B.
            bool control = false;
            bool control2 = false;

            foreach (ParticleEffect effect in nwc.visualEffects)
            {
                if (effect.effectPrefab.name.Contains("_blast") || effect.effectPrefab.name.Contains("tracer"))
                {
                    if (effect.instantiationPoint == null)
                    {
                        if(control == false)
                        {
                            effect.instantiationPoint = muzzBlastA;
                        }
                        else
                        {
                            effect.instantiationPoint = muzzBlastB;
                        }
                    }

                    if (effect.parent == null)
                    {
                        if (control == false)
                        {
                            effect.parent = muzzBlastA;
                            control = true;
                        }
                        else
                        {
                            effect.parent = muzzBlastB;
                        }
                    }
                }


                if (effect.effectPrefab.name.Contains("bullets"))
                {
                    if (effect.instantiationPoint == null)
                    {
                        if (control2 == false)
                        {
                            effect.instantiationPoint = bltsA;
                        }
                        else
                        {
                            effect.instantiationPoint = bltsB;
                        }
                    }

                    if (effect.parent == null)
                    {
                        if (control2 == false)
                        {
                            effect.parent = bltsA;
                            control2 = true;
                        }
                        else
                        {
                            effect.parent = bltsB;
                        }
                    }
                }
            }
            #endregion
        }

        // Every renderer gets the configured third-person shader. When Shader.Find cannot find it,
        // the built-in "Reflective/Diffuse" is tried, and if that also fails the renderer keeps
        // its own shader.
        foreach (Renderer r in weaponInstance.GetComponentsInChildren<Renderer>())
        {
            Shader s = Shader.Find(ThirdPersonWeaponShaderName);

            if (s == null)
            {
                Debug.LogWarning("NetworkCharacter::SetupWeapon(could not find " + ThirdPersonWeaponShaderName + " shader). Trying to use built in shader.");
                s = Shader.Find("Reflective/Diffuse");
            }

            if (s != null)
            {
                r.material.shader = s;
            }
            else
            {
                Debug.LogWarning("NetworkCharacter::SetupWeapon(no shader found for third person weapon). Will not set the weapon's shader.");
            }
        }

        return weaponInstance;
    }

    /// <summary>
    /// Undoes the event subscriptions made in Spawn; gameMode's onGameEnd is only touched while a
    /// game controller exists.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        NetworkManager.networkManager.gameController.onGrenadeLaunch -= GrenadeLaunched;
		NetworkManager.networkManager.gameController.onWeaponChange -= WeaponChanged;

		NetworkManager.networkManager.gameController.onDie -= Die;
		NetworkManager.networkManager.gameController.onUserHit -= OnUserHit;

		if (GameController.gameController != null)
		{
			GameController.gameController.gameMode.onGameEnd -= EndGame;
		}
    }

    /// <summary>
    /// Marks the player dead, clears invincibility and any smart-link mark on the local character,
    /// fires the friend-died or enemy-died skill event on the local character, and then drops the
    /// weapon, plays the death animation and disables the collider.
    /// </summary>
    void Die(DieEvent p_evt)
    {
        if (p_evt.SenderId != this.ownerID)
            return;

        this.isDead = true;
		m_isInvincible = false;

		if (m_hasMarkedLocalChar == true)
		{
			FinishSmartLink(HeroSkill.None);
		}

		if(LocalCharacter.Instance != null)
		{
			if(team == LocalCharacter.Instance.team)
			{
				LocalCharacter.Instance.Skills.FireEvent(SkillEnums.PlayerEvent.OnFriendDie);
			}
			else
			{
				LocalCharacter.Instance.Skills.FireEvent(SkillEnums.PlayerEvent.OnEnemyDie);
			}
		}

		// The dead-body trigger is parented to the character, and the next Spawn destroys it.
		this.m_DeadBodyInstance = Instantiate(this.DeadBodyTrigger,this.transform.position,Quaternion.identity) as GameObject;
		m_DeadBodyInstance.transform.parent = this.transform;

        // Destroy only takes effect at the end of the frame, so the controller's name and data can
        // still be read below to find and remove the hand meshes.
        if (this.networkWeaponController != null)
        {
            GameObject.Destroy(this.networkWeaponController.gameObject);

            if (networkWeaponController.generalData.weaponCategory == WeaponCategory.DualWield)
            {
                string generalWeaponName = networkWeaponController.name.Remove(networkWeaponController.name.LastIndexOf("_"));

                Transform rightHand = this.rightHandParent.transform.FindChild(generalWeaponName + "_LOD_A");

                if (rightHand) 
                {
                    GameObject.Destroy(rightHand.gameObject);
                }

                Transform leftHand = this.leftHandParent.transform.FindChild(generalWeaponName + "_LOD_B");

                if (leftHand) 
                {
                    GameObject.Destroy(leftHand.gameObject);
                }
            }
        }
		
		// The death animation receives the direction from the shooter to this character along with
		// the killing weapon's category.
		Vector3 hitVector = transform.position - p_evt.shooterPosition;
		thirdPersonAnimation.SetupDeath(hitVector.normalized, p_evt.weaponCategory);
		
		if(m_capsuleCollider == null)
		{
			m_capsuleCollider = GetComponent<CapsuleCollider>();
		}
		if(m_capsuleCollider != null)
		{
			m_capsuleCollider.enabled = false;
		}
		
		StopAnimations();
		
		ForceUnreveal();

        if (OnPlayerDied != null)
        {
            OnPlayerDied.Invoke(this);
        }
    }

    /// <summary>
    /// At game end every character receives a DieEvent carrying its own id, so Die's owner check
    /// passes and all avatars run their death handling.
    /// </summary>
    void EndGame(GameModeEndEvent p_event)
    {
        DieEvent l_fakeDieEvent = new DieEvent();
        l_fakeDieEvent.SenderId = this.ownerID;

        this.Die(l_fakeDieEvent);
    }

    /// <summary>
    /// For hits on this player, the synced life and armour are copied in. The tint is shown only
    /// when the local player fired the shot, and only hits from another team fire skill events.
    /// </summary>
    void OnUserHit(UserHitEvent p_event)
    {
		if (p_event.victimGameClientId == this.ownerID)
		{
			energy = p_event.VictimRemainingLife;
			armor = p_event.VictimRemainingArmor;
			
			if(p_event.IsEffectActing(HitEffect.Sturdy))
			{
			}

            if (p_event.Sender.isMe)
            {
                UserHitFeedback(p_event.damage);
            }

			if (p_event.Sender.team != this.team)
			{
				Skills.FireEvent(SkillEnums.PlayerEvent.OnBeingHit);
			}
			
			// The shooter counts as in front when the angle between this character's facing and
			// the direction to the shooter is strictly between 0 and 45 degrees, a cone of about
			// 90 degrees in total. The check runs only while energy is above zero.
			if(p_event.Sender.team != this.team && this.energy > 0)
			{
				Vector3 hitLocationDirection = (p_event.shooterPosition - transform.position).normalized;
				float angle = Vector3.Angle(transform.forward, hitLocationDirection);
					
				if (angle > 0 && angle < 45)
				{
					Skills.FireEvent(SkillEnums.PlayerEvent.OnTakingFireFromTheFront);
				}
			}
		}	
    }

    /// <summary>
    /// Plays another player's grenade locally: the projectile prefab comes from the grenade's
    /// third-person weapon asset and is launched with the synced start position and velocity.
    /// </summary>
    void GrenadeLaunched(GrenadeLaunchEvent launchEvent)
    {
        if (launchEvent.SenderId != this.ownerID)
            return;

        string prefabName = launchEvent.grenadeName + "_3rd";
        // Launcher grenades take their projectile from the secondary-function asset: "X_launcher"
        // gives "X_launcher_3rd", which becomes "X_secondfunction_3rd".
        prefabName = prefabName.Replace("_launcher_3rd", "_secondfunction_3rd");
        GameObject grenadePrefab = AssetLoader.Instance.LoadPreCachedAsset(prefabName);

        ProjectileWeapon weapon = grenadePrefab.GetComponent<ProjectileWeapon>();

        GameObject grenadeInstance = Instantiate(weapon.projectilePrefab, launchEvent.startPosition, Quaternion.identity) as GameObject;
        WeaponProjectile proj = grenadeInstance.GetComponent<WeaponProjectile>();

        proj.ownerId = launchEvent.SenderId;
        proj.weaponModel = launchEvent.grenadeName;
        proj.Launch(launchEvent.startVelocity);

		// A grenade thrown by a player who is already dead also removes any weapon that is still
		// showing.
		if(isDead)
		{
			HideAllWeapons();
		}
    }

    /// <summary>
    /// Destroys every weapon under this character and requests the new "name_3rd" asset
    /// asynchronously; WeaponToBeChangedWasLoadedFromAssetLoader finishes the change once the load
    /// completes.
    /// </summary>
    void WeaponChanged(WeaponChangeEvent weaponChangedEvent)
    {
        if (weaponChangedEvent.SenderId != this.ownerID)
			return;

		//should not change weapon when dead or kamikazing
        if (isDead || state.GetState(PlayerState.State.IsKamikazing))
            return;
		
		Skills.FireEvent(SkillEnums.PlayerEvent.OnWeaponSwitch);
		
		// Gathers the controllers from the whole hierarchy, so any extra weapon instances are
		// removed as well as the current one.
		NetworkWeaponController[] networkWeaponControllers = this.GetComponentsInChildren<NetworkWeaponController>();

        foreach (NetworkWeaponController networkWeaponController in networkWeaponControllers)
		{			
			GameObject.Destroy(networkWeaponController.gameObject);

            if (networkWeaponController.generalData.weaponCategory == WeaponCategory.DualWield)
            {
                string generalWeaponName = networkWeaponController.name.Remove(networkWeaponController.name.LastIndexOf("_"));

                Transform rightHand = this.rightHandParent.transform.FindChild(generalWeaponName + "_LOD_A");

                if (rightHand) 
                {
                    GameObject.Destroy(rightHand.gameObject);
                }

                Transform leftHand = this.leftHandParent.transform.FindChild(generalWeaponName + "_LOD_B");

                if (leftHand) 
                {
                    GameObject.Destroy(leftHand.gameObject);
                }
            }
		}

        //Load the new weapon
		AssetLoader.Instance.LoadAsset(weaponChangedEvent.weaponName + "_3rd", AssetType.WEAPON, this.WeaponToBeChangedWasLoadedFromAssetLoader);

		// The camouflage handlers run again right away, before the new weapon arrives; the load
		// callback runs them a second time for the new renderers.
		if(state.GetState(PlayerState.State.IsInvisible))
		{
			OnCamouflageActivate();
		}
		else
		{
			OnCamouflageDeactivate();
		}

        // Clears the shooting flag so the new weapon does not start out in a firing state.
        state.SetState(PlayerState.State.IsShooting, false);

		LastWeaponChangeTimestamp = weaponChangedEvent.timestamp;
    }
	
	/// <summary>
	/// Runs only when the base class reports that it activated camouflage; it then makes the Shadow
	/// class body invisible and refreshes the team colour.
	/// </summary>
	protected override bool OnCamouflageActivate()
	{
		if (!base.OnCamouflageActivate())
		{
			return false;
		}
		
		if (currentLoadout.HeroClassSelected == HeroClass.Shadow)
		{
			DoShadowThirdPersonCammo(true);
		}

        this.UpdateTeamColor();

		return true;
    }
	
	/// <summary>
	/// Mirror of OnCamouflageActivate: when the base class deactivates camouflage, the Shadow class
	/// body becomes visible again and the team colour is refreshed.
	/// </summary>
	protected override bool OnCamouflageDeactivate()
	{
		if (!base.OnCamouflageDeactivate())
		{
			return false;
		}
		
		if (currentLoadout.HeroClassSelected == HeroClass.Shadow)
		{
			DoShadowThirdPersonCammo(false);
		}

        this.UpdateTeamColor();

		return true;
	}

    /// <summary>
    /// The invincible flag is set before the routine starts, so UpdateHitFeedback leaves the body
    /// colour alone from the same frame onward.
    /// </summary>
    private void InvincibleFeedback()
    {
        m_isInvincible = true;
        StartCoroutine(InvincibleFeedbackRoutine());
    }

    /// <summary>
    /// Holds the body white for seven eighths of World.INVINCIBLE_TIME and then fades it toward the
    /// default colour. If INVINCIBLE_TIME were 4, the body stays white for 3.5 s and fades over 0.5
    /// s; with Lerp at timer*2, the colour reaches the default once timer hits 0.5.
    /// </summary>
    private IEnumerator InvincibleFeedbackRoutine()
    {
        float fadeTime = World.INVINCIBLE_TIME / 8;
        float invincibleTime = World.INVINCIBLE_TIME - fadeTime;
        float timer = 0;
		Color feedbackColor = Color.white;
        m_BodyRenderer.renderer.material.SetColor("_FalloffColor", feedbackColor);
		
		// wait invincible time to start fading color
		yield return new WaitForSeconds(invincibleTime);

        while (timer < fadeTime)
        {
            feedbackColor = Color.Lerp(Color.white, m_defaultColor, (timer * 2));
            m_BodyRenderer.renderer.material.SetColor("_FalloffColor", feedbackColor);
            timer += Time.deltaTime;
            yield return null;
        }

        m_BodyRenderer.renderer.material.SetColor("_FalloffColor", m_defaultColor);
		m_isInvincible = false;

		yield return null;
    }

    /// <summary>
    /// Sets a new peak tint whose strength grows with the damage and restarts the fade timer that
    /// UpdateHitFeedback counts down; nothing happens while dead or for damage that is zero or
    /// negative.
    /// </summary>
    private void UserHitFeedback(float p_damage = 0)
    {
        if (isDead || p_damage <= 0f)
            return;

        m_fadeTime = m_hitFadeDuration;
        this.isHitFeedbackActive = true;

		const float l_maxHitDamageSensitivy = 100f;
		
		// Damage is clamped to the range 10 to 100 and divided by 100. Damage 5 gives 0.1, so the
		// tint moves 10 percent toward m_InitialHitColor; damage 50 gives halfway; damage 250
		// gives the full hit colour.
		float l_hitDamageRatio = Mathf.Clamp(p_damage, 10f, l_maxHitDamageSensitivy) / l_maxHitDamageSensitivy;
		m_hitColor = Color.Lerp(m_defaultColor, m_InitialHitColor, l_hitDamageRatio);

        m_BodyRenderer.renderer.material.SetColor("_FalloffColor", m_hitColor);
        if (m_InvisibleBodyRenderer != null)
        {
            m_InvisibleBodyRenderer.renderer.material.SetColor("_FalloffColor", m_hitColor);
        }
    }

    /// <summary>
    /// Each frame this moves the tint linearly from the peak back to the default colour over
    /// m_hitFadeDuration, writes the default once the fade ends, and resets the colour as soon as
    /// the player is dead.
    /// </summary>
    private void UpdateHitFeedback()
    {
        if(m_BodyRenderer == null || m_isInvincible)
        {
            return;
        }

        if (isDead)
        {
            m_BodyRenderer.renderer.material.SetColor("_FalloffColor", m_defaultColor);
            if (m_InvisibleBodyRenderer != null)
            {
                m_InvisibleBodyRenderer.renderer.material.SetColor("_FalloffColor", m_defaultColor);
            }
            this.isHitFeedbackActive = false;
        }
        else if (m_fadeTime > 0)
        {
            // The ratio runs from 1 down to 0 as the fade time drains. With the default 0.4 s
            // duration and 0.2 s left, the ratio is 0.5, so the colour is halfway between default
            // and peak.
            float l_percentageForFading = (m_fadeTime / m_hitFadeDuration);

            Color l_hitColor = Color.Lerp(m_defaultColor, m_hitColor, l_percentageForFading); 

            m_BodyRenderer.renderer.material.SetColor("_FalloffColor", l_hitColor);
            if (m_InvisibleBodyRenderer != null)
            {
                m_InvisibleBodyRenderer.renderer.material.SetColor("_FalloffColor", l_hitColor);
            }

            m_fadeTime -= Time.deltaTime;
        }
        else if (isHitFeedbackActive == true)
        {
            m_BodyRenderer.renderer.material.SetColor("_FalloffColor", m_defaultColor);
            if (m_InvisibleBodyRenderer != null)
            {
                m_InvisibleBodyRenderer.renderer.material.SetColor("_FalloffColor", m_defaultColor);
            }
            this.isHitFeedbackActive = false;
        }
    }

    /// <summary>
    /// Only stores the flag; the counting of reveal requests is done in SetRevealed.
    /// </summary>
    public override void Reveal(bool shouldReveal)
    {
        m_isRevealed = shouldReveal;
    }

    /// <summary>
    /// Clears both the flag and the counter. Die calls this so a respawned player does not start
    /// out revealed by requests left from the previous life.
    /// </summary>
    public void ForceUnreveal()
    {
        m_isRevealed = false;
        m_revealCount = 0;
    }

	/// <summary>
	/// Marks or unmarks this character by smart link on behalf of the local character, using the
	/// local marking type.
	/// </summary>
	public void SetMarkedLocally (HeroSkill p_skill, bool p_isMarked, bool p_useTimer = false)
	{
		SetMarkedBySmartLink (p_skill, LocalCharacter.Instance, p_isMarked, p_useTimer, AimSmartLinkMarkComponent.MarkingType.Local);
    }

    private void CheckMarked()
    {
		if (m_isRevealed != state.GetState(PlayerState.State.IsMarked) && team != com.branevia.platform.UserProfile.LocalGameClient.team)
        {
			SetRevealed(!m_isRevealed);
        }
    }

    /// <summary>
    /// Keeps a count of reveal requests so that overlapping sources do not cancel each other. For
    /// example, two reveals followed by one unreveal leave the count at 1, and the character stays
    /// revealed.
    /// </summary>
    public void SetRevealed(bool isRevealed)
    {
        if (isRevealed)
            m_revealCount += 1;
        else
            m_revealCount -= 1;

        if (m_revealCount > 0)
        {
            Reveal(true);
        } 
        else
        {
            Reveal(false);
        }

        // Reveal(false) has already been applied at this point; a count below zero is only logged
        // and reset to 0 so later requests start from a clean count.
        if (m_revealCount < 0)
        {
            Debug.LogWarning("[SetRevealed] Reveal counter became negative!");
            m_revealCount = 0;
        }
    }

    /// <summary>
    /// Reacts only to changes in the synced kamikaze flag. On start it hides the weapons, plays the
    /// kamikaze animation and starts the blink routine; on end it stops the animation, and the
    /// routine then exits on its next check.
    /// </summary>
    private void CheckKamikaze()
    {
        if (this.state.GetState(PlayerState.State.IsKamikazing))
        {
            if (!m_isKamikazing)
            {
                m_isKamikazing = true;
                HideAllWeapons();
                PlayAnimation(KamikazeAnimationInfo);
                StartCoroutine(KamikazeBlinkRoutine());
            }
        }
        else if (m_isKamikazing)
        {
            m_isKamikazing = false;
            animatedComponent.Stop(KamikazeAnimationInfo.name);
        }
    }

    /// <summary>
    /// Sends a pulse to UserHitFeedback every 0.5 s while kamikazing. Each pulse is stronger than
    /// the last, and UserHitFeedback's clamp limits it to a full hit tint at 100.
    /// </summary>
    private IEnumerator KamikazeBlinkRoutine()
    {
        float glowIntensity = 10.0f;
        float timer = 0f;
        while (m_isKamikazing)
        {
            timer += Time.deltaTime;
            // timer grows by only one frame's delta per pulse, so the glow rises gradually. At
            // about 0.016 s per frame, 10 becomes roughly 11.4 and then 14.3, moving toward 100.
            glowIntensity = Mathf.Lerp(glowIntensity, 100.0f, timer);
            UserHitFeedback(glowIntensity);
            yield return new WaitForSeconds(0.5f);
        }

        yield return null;
    }
	
	/// <summary>
	/// Uses the same destroy steps as WeaponChanged, including removing the dual-wield hand meshes
	/// that were moved outside the weapon root.
	/// </summary>
	private void HideAllWeapons()
	{
		NetworkWeaponController[] networkWeaponControllers = this.GetComponentsInChildren<NetworkWeaponController>();

		foreach (NetworkWeaponController networkWeaponController in networkWeaponControllers)
		{
			GameObject.Destroy(networkWeaponController.gameObject);

            if (networkWeaponController.generalData.weaponCategory == WeaponCategory.DualWield)
            {
                string generalWeaponName = networkWeaponController.name.Remove(networkWeaponController.name.LastIndexOf("_"));

                Transform rightHand = this.rightHandParent.transform.FindChild(generalWeaponName + "_LOD_A");

                if (rightHand)
                {
                    GameObject.Destroy(rightHand.gameObject);
                }

                Transform leftHand = this.leftHandParent.transform.FindChild(generalWeaponName + "_LOD_B");

                if (leftHand)
                {
                    GameObject.Destroy(leftHand.gameObject);
                }
            }
		}
	}

    /// <summary>
    /// Returns the flag last written by Reveal or ForceUnreveal.
    /// </summary>
    public bool IsRevealed()
    {
        return m_isRevealed;
    }
}
