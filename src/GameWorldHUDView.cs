/*
 * Projects world-space game markers onto an NGUI HUD: capture points, player overlays, kill icons,
 * stacked hit numbers, damage-direction arrows, grenade icons, blocker overlays and resupply
 * stations. Public Set methods clone hidden template objects and record each clone in a per-kind
 * list or dictionary, keyed where the caller supplies a key. Each frame, Update rebuilds the
 * camera's field-of-view border rays, places every entry through UpdateMarker, scales or fades it
 * by squared distance to CharacterReference, and destroys entries that have expired. Awake must
 * run first: it creates the collections that several Set methods check for null, hides the
 * templates and squares the distance thresholds. OnDisable and OnDestroy each clear a different
 * subset of entries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base screen's controller is reached through the m_controller property below, which casts it
/// to GameWorldHUDController.
/// </summary>
public class GameWorldHUDView : BallisticScreen
{ 
	/// <summary>
	/// Horizontal field of view in degrees, derived from the vertical FOV and aspect ratio in
	/// Update. UpdateMarker compares horizontal angles against half of it.
	/// </summary>
	private float m_worldCameraHFOV;
	
	/// <summary>
	/// Camera-local unit rays along the left, right and top frustum edges, rebuilt every Update.
	/// UpdateMarker snaps clamped markers onto these rays so they sit at the screen edge.
	/// </summary>
	private Vector3 m_cameraLeftBorder;
	private Vector3 m_cameraRightBorder;
	private Vector3 m_cameraUpBorder;
	
	/// <summary>
	/// World-space camera forward, cached per frame for the behind-camera test in UpdateMarker.
	/// </summary>
	private Vector3 m_worldCameraForward;
	
	public Camera GameWorldCamera;
	/// <summary>
	/// UpdateMarker reads the local x of the left and right references to keep clamped markers
	/// horizontally on screen.
	/// </summary>
	public Transform ScreenLeftReference;
	public Transform ScreenRightReference;
	/// <summary>
	/// Update reads the local y of the top reference to keep capture point markers below the top
	/// edge.
	/// </summary>
	public Transform ScreenTopReference;
	public Transform ScreenBottomReference;
	
	#region catpure points
	
	/// <summary>
	/// Inspector settings for capture points. NameLabel, OwnerFill, ContestantFill and ArrowPivot
	/// are objects inside TemplateRoot, passed to TransformTools.GetSame with each clone to get its
	/// matching object.
	/// </summary>
	[System.Serializable]
	public class CapturePoints
	{
		public GameObject TemplateRoot;
		
		public UILabel NameLabel;
		public UISprite OwnerFill;
		public UISprite ContestantFill;
		public Transform ArrowPivot;
		
		/// <summary>
		/// Entered as plain distances; Awake squares the two distances. Update lerps the scale from
		/// StartShrinkScale to EndShrinkScale as the squared distance moves between them, and
		/// Mathf.Lerp clamps outside that range. Example: 10 and 50 become 100 and 2500, so at
		/// distance 30 (900) t = 800 / 2400 ≈ 0.33. The interpolation is therefore linear in
		/// squared distance, not in distance.
		/// </summary>
		public float StartShrinkDistance;
		public float EndShrinkDistance;
		public float StartShrinkScale;
		public float EndShrinkScale;
	}
	
	/// <summary>
	/// Runtime state of one capture point clone. SetCapturePoint refreshes WorldPosition on every
	/// call.
	/// </summary>
	private class CapturePoint
	{
		public UISprite OwnerFill;
		public UISprite ContestantFill;
		public Transform ArrowPivot;
		public GameObject Point;
		public Vector3 WorldPosition;
		
		/// <summary>
		/// Every UIPanel under the clone, including inactive ones. Update sets all of their alphas
		/// to the same visibility value.
		/// </summary>
		public UIPanel[] PanelsToFade;
	}
	
	[SerializeField]
	private CapturePoints m_capturePoints;
	/// <summary>
	/// Keyed by point name. The name is also written into the clone's label, but only once, when
	/// the clone is created.
	/// </summary>
	private Dictionary<string, CapturePoint> m_activePoints;
	
	#endregion
	
	#region player overlays
	
	/// <summary>
	/// Inspector settings for player overlays. The lists name template children that are looked up
	/// on each clone and toggled by team, friend and marked state.
	/// </summary>
	[System.Serializable]
	public class PlayerOverlays
	{
		public GameObject TemplateRoot;
		
		public List<UITweener> TeamTweens;
		public List<GameObject> OnlyForFriend;
		public List<GameObject> OnlyForEnemy;
		public List<GameObject> OnlyForRed;
		public List<GameObject> OnlyForBlue;
		public List<GameObject> MarkedIndicator;
		public List<UILabel> NameLabels;
		public List<UISprite> ClassSprites;
		public UISprite ArmorFill;
		public UISprite HealthFill;
		
		public float StartShrinkDistance;
		public float EndShrinkDistance;
		
		public float OverlayHeight = 1.8f;
		
		public UIPanel PartyPanel;
	}
	
	/// <summary>
	/// Runtime state of one player overlay. The Last* fields record the values last applied, so
	/// SetPlayerOverlay only redoes the child lookups for values that changed.
	/// </summary>
	private class PlayerOverlay
	{
		public UISprite HealthFill;
		public UISprite ArmorFill;
		public UIPanel Panel;
		public UIPanel PartyPanel;
		public Team LastTeam;
		public global::com.branevia.ballistic.model.item.game.hero.HeroClass LastClass;
		public bool LastIsFriend;
		public bool LastIsMarked;
		
		/// <summary>
		/// Visible and Targeted are set on every SetPlayerOverlay call and decide the panel alpha
		/// Update fades toward.
		/// </summary>
		public bool Visible;
		public bool Targeted;
		public bool LastIsOnParty;
		public GameObject Point;
		public Vector3 WorldPosition;
	}
	
	[SerializeField]
	private PlayerOverlays m_playerOverlays;
	/// <summary>
	/// Keyed by whatever object the caller passes; RemovePlayerOverlay must use the same key.
	/// </summary>
	private Dictionary<object, PlayerOverlay> m_activePlayers;
	
	#endregion
	
	#region kill icons
	
	/// <summary>
	/// Inspector settings for kill icons. Height lifts the icon above the death position. The icon
	/// stays opaque for TimeToStartFade seconds, then fades over FadeDuration.
	/// </summary>
	[System.Serializable]
	public class KillIcons
	{
		public GameObject TemplateRoot;
		public List<UITweener> TeamTweens;
		
		public float Height;
		public float TimeToStartFade;
		public float FadeDuration;
	}
	
	/// <summary>
	/// TimeAlive is accumulated in Update and drives the fade and the removal.
	/// </summary>
	private class KillIcon
	{
		public GameObject Point;
		public Vector3 WorldPosition;
		public UIPanel Panel;
		public float TimeAlive;
	}
	
	[SerializeField]
	private KillIcons m_killIcons;
	/// <summary>
	/// Unkeyed. Each SetPlayerDeath call adds a new icon, which is removed when its fade ends or in
	/// OnDisable.
	/// </summary>
	private List<KillIcon> m_activeDeathIcons;
	
	#endregion

	#region hit particles
	
	/// <summary>
	/// Inspector settings for hit numbers. TemplateList is cloned once per damaged owner as a
	/// container, and one of the three value templates is cloned per hit into that container.
	/// VerticalSpacing is the local y gap between stacked hits, AnimationTime is the slide tween
	/// duration, and TimeToHide is the countdown reset on each hit.
	/// </summary>
	[System.Serializable]
	public class HitParticles
	{
		public GameObject TemplateList;
		public GameObject TemplateHealth;
		public GameObject TemplateArmor;
		public GameObject TemplateCritical;
		
		public UILabel ValueHealth;
		public UILabel ValueArmor;
		public UILabel ValueCritical;
		
		public float OverlayHeight = 1.3f;
		
		public float VerticalSpacing = 50f;
		public float AnimationTime = 0.5f;
		public float TimeToHide = 1.5f;
	}
	
	/// <summary>
	/// One stack of hit numbers per owner. Hits holds the clones oldest first, and TimeToHide
	/// counts down until the panel fades out.
	/// </summary>
	private class HitParticleList
	{
		public GameObject Point;
		public GameObject Owner;
		public UIPanel Panel;
		public Queue<GameObject> Hits;
		public float TimeToHide;
	}
	
	[SerializeField]
	private HitParticles m_hitParticles;
	/// <summary>
	/// Keyed by the owner GameObject; Update removes the entry when the owner is gone or the panel
	/// has faded out.
	/// </summary>
	private Dictionary<object, HitParticleList> m_activeHitParticleLists;

	#endregion
	
	#region damage feedbacks
	
	[System.Serializable]
	public class DamageFeedbacks
	{
		public GameObject TemplateRoot;
	}
	
	/// <summary>
	/// An arrow that lives while its Animation component plays and is rotated each frame toward
	/// DamageOrigin, a fixed world point.
	/// </summary>
	private class DamageFeedback
	{
		public GameObject Arrow;
		public Vector3 DamageOrigin;
	}
	
	[SerializeField]
	private DamageFeedbacks m_damageFeedbacks;
	private List<DamageFeedback> m_activeDamageFeedbacks;
	
	#endregion
	
	#region grenade icons
	
	/// <summary>
	/// CenterScreenRadius bounds how far a grenade icon may sit from its parent's local origin.
	/// IconRadiusToGrenade pulls the icon back toward that origin from the clamped point.
	/// </summary>
	[System.Serializable]
	public class GrenadeIcons
	{
		public GameObject TemplateRoot;
		public List<UITweener> TeamTweens;
		public Transform ArrowPivot;
		
		public float CenterScreenRadius;
		public float IconRadiusToGrenade;
	}
	
	/// <summary>
	/// Target is followed live. An icon whose target has been destroyed is removed in Update.
	/// </summary>
	private class GrenadeIcon
	{
		public GameObject Icon;
		public Transform Target;
		public Transform ArrowPivot;
	}
	
	[SerializeField]
	private GrenadeIcons m_grenadeIcons;
	private List<GrenadeIcon> m_activeGrenadeIcons;
	
	#endregion
	
	#region blocker overlays
	
	/// <summary>
	/// Four templates, selected in SetBlocker by team and safe flag. The shrink starts from scale
	/// 1, so there is no start-scale field. Shrink and fade distances are squared in Awake.
	/// </summary>
	[System.Serializable]
	public class BlockerOverlays
	{
		public GameObject TemplateSafeBlue;
		public GameObject TemplateBlockerBlue;
		public GameObject TemplateSafeRed;
		public GameObject TemplateBlockerRed;
		
		public float StartShrinkDistance;
		public float EndShrinkDistance;
		public float EndShrinkScale;
		
		public float StartFadeDistance;
		public float EndFadeDistance;
	}
	
	private class BlockerOverlay
	{
		public GameObject Point;
		public Vector3 WorldPosition;
		public UIPanel Panel;
	}
	
	[SerializeField]
	private BlockerOverlays m_blockerOverlays;
	/// <summary>
	/// Unkeyed. Entries are only removed all at once, by ClearBlockerOverlays.
	/// </summary>
	private List<BlockerOverlay> m_activeBlockerOverlays;
	
	#endregion
	
	#region resupply stations
	
	/// <summary>
	/// Each station gets both a near clone and a far clone. The anchor is the station transform
	/// plus OverlayHeight along world up, OverlayHorizontal along the station's forward and
	/// OverlayZ along its right. Shrink and fade distances are squared in Awake.
	/// </summary>
	[System.Serializable]
	public class ResupplyStations
	{
		public GameObject TemplateNear;
		public GameObject TemplateFar;
		
		public List<UISprite> FillsNear;
		public List<UISprite> FillsFar;
		
		public UILabel PressKeyLabel;
		
		public float OverlayHeight;
		public float OverlayHorizontal;
		public float OverlayZ;
		
		public float StartShrinkDistance;
		public float EndShrinkDistance;
		public float EndShrinkScale;
		
		public float StartFadeDistance;
		public float EndFadeDistance;
	}
	
	/// <summary>
	/// WorldPosition holds the station Transform itself, so the markers follow the station if it
	/// moves. Fills gathers the fill sprites of both clones so one loop can set them all.
	/// </summary>
	private class ResupplyStation
	{
		public GameObject Near;
		public GameObject Far;
		public Transform WorldPosition;
		
		public bool IsNear;
		public UIPanel PanelNear;
		public UIPanel PanelFar;
		public List<UISprite> Fills;
	}
	
	[SerializeField]
	private ResupplyStations m_resupplyStations;
	private Dictionary<object, ResupplyStation> m_activeResupplyStations;
	
	#endregion
	
	/// <summary>
	/// Hides the base controller with a cast to GameWorldHUDController; the result is null when the
	/// base controller is of another type.
	/// </summary>
	protected GameWorldHUDController m_controller
	{
		get { return base.m_controller as GameWorldHUDController; }
	}
	
	/// <summary>
	/// Creates the capture point marker for p_name on first use, otherwise updates it. The owner
	/// fill shows 1 - p_claimAmount and the contestant fill shows p_claimAmount. Example: owner MFA
	/// with claim 0.3 gives an owner fill of 0.7 and a contestant fill of 0.3.
	/// </summary>
	public void SetCapturePoint(string p_name, Vector3 p_position, PointOwner p_owner, PointOwner p_contestant, float p_claimAmount)
	{
		// The dictionary only exists after Awake, so earlier calls are ignored.
		if(m_activePoints == null)
		{
			return;
		}
		
		CapturePoint point;
		
		if(m_activePoints.ContainsKey(p_name))
		{
			point = m_activePoints[p_name];
		}
		else
		{
			point = new CapturePoint();
			point.Point = Instantiate(m_capturePoints.TemplateRoot) as GameObject;
			// Setting transform.parent keeps the world transform, so the template's local scale
			// and position are copied afterwards to give the clone the template's layout.
			point.Point.transform.parent = m_capturePoints.TemplateRoot.transform.parent;
			point.Point.transform.localScale = m_capturePoints.TemplateRoot.transform.localScale;
			point.Point.transform.localPosition = m_capturePoints.TemplateRoot.transform.localPosition;
			
			UILabel nameLabel = TransformTools.GetSame<UILabel>(point.Point, m_capturePoints.TemplateRoot, m_capturePoints.NameLabel);
			nameLabel.text = p_name;
			point.OwnerFill = TransformTools.GetSame<UISprite>(point.Point, m_capturePoints.TemplateRoot, m_capturePoints.OwnerFill);
			point.ContestantFill = TransformTools.GetSame<UISprite>(point.Point, m_capturePoints.TemplateRoot, m_capturePoints.ContestantFill);
			point.ArrowPivot = TransformTools.GetSame<Transform>(point.Point, m_capturePoints.TemplateRoot, m_capturePoints.ArrowPivot);
			// Passing true includes panels on inactive children, so they fade with the rest.
			point.PanelsToFade = point.Point.GetComponentsInChildren<UIPanel>(true);
			
			// Awake deactivates the template, so every clone starts inactive and must be switched
			// on.
			point.Point.gameObject.SetActive(true);
			
			m_activePoints.Add(p_name, point);
		}
		
		point.WorldPosition = p_position;
		
		// Set ownership
		switch(p_owner)
		{
		case PointOwner.NEUTRAL:
			// A neutral point shows an empty owner fill whatever the claim amount.
			point.OwnerFill.fillAmount = 0.0f;
			break;
		
		case PointOwner.MFA:
			// UITweener.Play(false) runs the colour tween backward and Play(true) runs it forward,
			// so each side gets one end of the tween's colour range.
			point.OwnerFill.GetComponent<TweenColor>().Play(false);
			// With t = 1, Mathf.Lerp returns its second argument, so this is a direct assignment
			// of 1 - p_claimAmount.
			point.OwnerFill.fillAmount = Mathf.Lerp(point.OwnerFill.fillAmount, 1.0f - p_claimAmount, 1.0f);
			break;
			
		case PointOwner.SMOKES:
			point.OwnerFill.GetComponent<TweenColor>().Play(true);
			point.OwnerFill.fillAmount = Mathf.Lerp(point.OwnerFill.fillAmount, 1.0f - p_claimAmount, 1.0f);
			break;
		}
		
		// Set contestant
		switch(p_contestant)
		{
		case PointOwner.MFA:
			point.ContestantFill.GetComponent<TweenColor>().Play(false);
			break;
			
		case PointOwner.SMOKES:
			point.ContestantFill.GetComponent<TweenColor>().Play(true);
			break;
		}
		
		// Set for every contestant value, including NEUTRAL, which only skips the colour change
		// above.
		point.ContestantFill.fillAmount = Mathf.Lerp(point.ContestantFill.fillAmount, p_claimAmount, 1.0f);
	}

    /// <summary>
    /// Creates or updates the overlay for p_key. A new overlay applies every state. An existing one
    /// re-applies team, class, friend and marked visuals only when they differ from the Last*
    /// cache. Position, visibility, party and targeted state are stored on every call.
    /// </summary>
    public void SetPlayerOverlay(object p_key, Vector3 p_position, string p_nickname, global::com.branevia.ballistic.model.item.game.hero.HeroClass p_class, Team p_team, bool p_isVisible, bool p_isFriend, float p_health = 0.0f, float p_armor = 0.0f, bool p_isMarked = false, bool p_isTargeted = false, bool p_isOnParty = false)
	{
		if(m_activePlayers == null)
		{
			return;
		}
		
		PlayerOverlay overlay;
		
		bool shouldSetTeam = false;
		bool shouldSetClass = false;
		bool shouldSetIsFriend = false;
		bool shouldSetIsMarked = false;
		
		if(m_activePlayers.ContainsKey(p_key))
		{
			overlay = m_activePlayers[p_key];
			
			if(overlay.LastTeam != p_team)
			{
				shouldSetTeam = true;
			}
			
			if(overlay.LastClass != p_class)
			{
				shouldSetClass = true;
			}
			
			if(overlay.LastIsFriend != p_isFriend)
			{
				shouldSetIsFriend = true;
			}
			
			if(overlay.LastIsMarked != p_isMarked)
			{
				shouldSetIsMarked = true;
			}
		}
		else
		{
			// A new clone has the template's default visuals, so all four flags are forced true
			// below.
			overlay = new PlayerOverlay();
			overlay.Point = Instantiate(m_playerOverlays.TemplateRoot) as GameObject;
			overlay.Point.transform.parent = m_playerOverlays.TemplateRoot.transform.parent;
			overlay.Point.transform.localScale = m_playerOverlays.TemplateRoot.transform.localScale;
			overlay.Point.transform.localPosition = m_playerOverlays.TemplateRoot.transform.localPosition;
			
			// Set nickname
			foreach(UILabel nameLabel in m_playerOverlays.NameLabels)
			{
				UILabel nameInstance = TransformTools.GetSame<UILabel>(overlay.Point, m_playerOverlays.TemplateRoot, nameLabel);
				nameInstance.text = p_nickname;
			}
			
			// Set icons
			overlay.HealthFill = TransformTools.GetSame<UISprite>(overlay.Point, m_playerOverlays.TemplateRoot, m_playerOverlays.HealthFill);
			overlay.ArmorFill = TransformTools.GetSame<UISprite>(overlay.Point, m_playerOverlays.TemplateRoot, m_playerOverlays.ArmorFill);
			overlay.Panel = overlay.Point.GetComponent<UIPanel>();
			
			// Takes the second UIPanel found under the clone, including inactive ones. The clone
			// needs at least two panels, or indexing [1] throws.
			overlay.PartyPanel = overlay.Point.GetComponentsInChildren<UIPanel>(true)[1];
			
			shouldSetTeam = true;
			shouldSetClass = true;
			shouldSetIsFriend = true;
			shouldSetIsMarked = true;
			
			// Add object
			overlay.Point.gameObject.SetActive(true);
			
			m_activePlayers.Add(p_key, overlay);
		}
		
		// Colorize
		if(shouldSetIsMarked)
		{
			foreach(GameObject markGO in m_playerOverlays.MarkedIndicator)
			{
				GameObject wowAlot = TransformTools.GetSame(overlay.Point, m_playerOverlays.TemplateRoot, markGO);
				wowAlot.SetActive(p_isMarked);
			}
			
			overlay.LastIsMarked = p_isMarked;
		}
		
		if(shouldSetTeam)
		{
			// MFA plays the team tweens backward and SMOKE plays them forward; any other team
			// leaves them as they are. The blue-only and red-only objects follow the same two
			// values.
			foreach(UITweener t in m_playerOverlays.TeamTweens)
			{
				UITweener tween = TransformTools.GetSame<UITweener>(overlay.Point, m_playerOverlays.TemplateRoot, t);
				if(p_team == Team.MFA)
				{
					tween.Play(false);
				}
				else if(p_team == Team.SMOKE)
				{
					tween.Play(true);
				}
			}

            foreach (GameObject b in m_playerOverlays.OnlyForBlue)
            {
                GameObject busAlot = TransformTools.GetSame(overlay.Point, m_playerOverlays.TemplateRoot, b);
                busAlot.SetActive(p_team == Team.MFA);
            }

            foreach (GameObject r in m_playerOverlays.OnlyForRed)
            {
                GameObject busAlot2 = TransformTools.GetSame(overlay.Point, m_playerOverlays.TemplateRoot, r);
                busAlot2.SetActive(p_team == Team.SMOKE);
            }
			
			overlay.LastTeam = p_team;
		}
		
		// Set class
		if(shouldSetClass)
		{
			for(int i=0; i< m_playerOverlays.ClassSprites.Count; i++)
			{
				UISprite classIcon = TransformTools.GetSame<UISprite>(overlay.Point, m_playerOverlays.TemplateRoot, m_playerOverlays.ClassSprites[i]);
				// The sprite name is the lowercased HeroClass member name, so the atlas must
				// contain a sprite with that name. MakePixelPerfect then resizes the sprite to its
				// native size.
				classIcon.spriteName = p_class.ToString().ToLower();
				classIcon.MakePixelPerfect();
			}
			
			overlay.LastClass = p_class;
		}
		
		if(shouldSetIsFriend)
		{
			foreach(GameObject isFriend in m_playerOverlays.OnlyForFriend)
			{
				GameObject g = TransformTools.GetSame(overlay.Point, m_playerOverlays.TemplateRoot, isFriend);
				g.SetActive(p_isFriend);
			}
			
			foreach(GameObject notFriend in m_playerOverlays.OnlyForEnemy)
			{
				GameObject g = TransformTools.GetSame(overlay.Point, m_playerOverlays.TemplateRoot, notFriend);
				g.SetActive(!p_isFriend);
			}
			
			overlay.LastIsFriend = p_isFriend;
		}
		
		overlay.LastIsOnParty = p_isOnParty;
		
		// Set position and state
		overlay.WorldPosition = p_position + m_playerOverlays.OverlayHeight * Vector3.up;
		overlay.Visible = p_isVisible || p_isMarked; // Marked players must always be visible
		
		// Set icons
		if(p_isFriend && overlay.Visible)
		{
			overlay.HealthFill.fillAmount = p_health;
			overlay.ArmorFill.fillAmount = p_armor;
		}
		
		overlay.Targeted = p_isTargeted;
	}
	
	/// <summary>
	/// Destroys and forgets the overlay for p_key; unknown keys and calls before Awake do nothing.
	/// </summary>
	public void RemovePlayerOverlay(object p_key)
	{
		if(m_activePlayers == null)
		{
			return;
		}
		
		if(!m_activePlayers.ContainsKey(p_key))
		{
			return;
		}
		
		PlayerOverlay overlay = m_activePlayers[p_key];
		
		Destroy(overlay.Point);
		m_activePlayers.Remove(p_key);
	}
	
	/// <summary>
	/// Adds a new kill icon at Height above p_position. The icon is never merged with an earlier
	/// one, so each death produces its own icon.
	/// </summary>
	public void SetPlayerDeath(Vector3 p_position, Team p_team)
	{
		if(m_activeDeathIcons == null)
		{
			return;
		}
		
		KillIcon icon = new KillIcon();
		icon.Point = Instantiate(m_killIcons.TemplateRoot) as GameObject;
		icon.Point.transform.parent = m_killIcons.TemplateRoot.transform.parent;
		icon.Point.transform.localScale = m_killIcons.TemplateRoot.transform.localScale;
		icon.Point.transform.localPosition = m_killIcons.TemplateRoot.transform.localPosition;
		
		icon.WorldPosition = p_position + m_killIcons.Height * Vector3.up;
		icon.Panel = icon.Point.GetComponent<UIPanel>();
		
		icon.Point.SetActive(true);
		
		m_activeDeathIcons.Add(icon);
	}
	
	/// <summary>
	/// Adds one hit number to the owner's stack, creating the stack on first use. The template is
	/// chosen with critical first, then armor, then health.
	/// </summary>
	public void SetHitParticle(GameObject p_owner, int p_value, bool p_isArmor, bool p_isCritical)
	{
		HitParticleList hitList;
		
		if(m_activeHitParticleLists.ContainsKey(p_owner))
		{
			hitList = m_activeHitParticleLists[p_owner];
		}
		else
		{
			hitList = new HitParticleList();
			hitList.Point = Instantiate(m_hitParticles.TemplateList) as GameObject;
			hitList.Point.transform.parent = m_hitParticles.TemplateList.transform.parent;
			hitList.Point.transform.localScale = m_hitParticles.TemplateList.transform.localScale;
			hitList.Point.transform.localPosition = m_hitParticles.TemplateList.transform.localPosition;
			
			hitList.Panel = hitList.Point.GetComponent<UIPanel>();
			hitList.Owner = p_owner;
			hitList.Hits = new Queue<GameObject>();
			
			hitList.Point.SetActive(true);
			
			// Stores the new list under p_owner, the key that ContainsKey checked above.
			m_activeHitParticleLists[p_owner] = hitList;
		}
		
		GameObject template;
		UILabel value;
		
		if(p_isCritical)
		{
			template = m_hitParticles.TemplateCritical;
			value = m_hitParticles.ValueCritical;
		}
		else if(p_isArmor)
		{
			template = m_hitParticles.TemplateArmor;
			value = m_hitParticles.ValueArmor;
		}
		else
		{
			template = m_hitParticles.TemplateHealth;
			value = m_hitParticles.ValueHealth;
		}
		
		GameObject particle = Instantiate(template) as GameObject;
		particle.transform.parent = hitList.Point.transform;
		particle.transform.localScale = template.transform.localScale;
		
		// Keeps the template's local x and z and starts the new hit one spacing below the stack
		// base, so it slides up into place.
		Vector3 pos = template.transform.localPosition;
		pos.y = -m_hitParticles.VerticalSpacing;
		particle.transform.localPosition = pos;
		
		hitList.Hits.Enqueue(particle);
		
		// Animate particles from older to newer
		int i = hitList.Hits.Count - 1;
		
		foreach(GameObject x in hitList.Hits)
		{
			Vector3 target = x.transform.localPosition;
			target.y = i * m_hitParticles.VerticalSpacing;
			
			TweenPosition.Begin(x, m_hitParticles.AnimationTime, target);
			
			i--;
		}
		
		// Writes the number into the clone's counterpart of the chosen value label, then shows the
		// particle.
		TransformTools.GetSame<UILabel>(particle, template, value).text = p_value.ToString();
		particle.SetActive(true);
		
		// Each hit restarts the hide countdown, and Update fades the panel back in while it is
		// positive.
		hitList.TimeToHide = m_hitParticles.TimeToHide;
	}
	
	/// <summary>
	/// Spawns a direction arrow for damage from p_worldPosition. Update rotates it each frame and
	/// destroys it once its animation stops.
	/// </summary>
	public void SetDamageFeedback(Vector3 p_worldPosition)
	{
		DamageFeedback feedback = new DamageFeedback();
		feedback.Arrow = Instantiate(m_damageFeedbacks.TemplateRoot) as GameObject;
		feedback.Arrow.transform.parent = m_damageFeedbacks.TemplateRoot.transform.parent;
		feedback.Arrow.transform.localScale = m_damageFeedbacks.TemplateRoot.transform.localScale;
		feedback.Arrow.transform.localPosition = m_damageFeedbacks.TemplateRoot.transform.localPosition;
		feedback.DamageOrigin = p_worldPosition;
		
		feedback.Arrow.SetActive(true);
		
		m_activeDamageFeedbacks.Add(feedback);
	}
	
	/// <summary>
	/// Spawns an icon that tracks p_target. Friendly grenades play the team tweens forward and
	/// enemy ones backward. Several icons may track the same target.
	/// </summary>
	public void SetGrenadeIcon(Transform p_target, bool p_isFriend)
	{
		GrenadeIcon icon = new GrenadeIcon();
		icon.Icon = Instantiate(m_grenadeIcons.TemplateRoot) as GameObject;
		icon.Icon.transform.parent = m_grenadeIcons.TemplateRoot.transform.parent;
		icon.Icon.transform.localScale = m_grenadeIcons.TemplateRoot.transform.localScale;
		icon.Icon.transform.localPosition = m_grenadeIcons.TemplateRoot.transform.localPosition;
		
		foreach(UITweener t in m_grenadeIcons.TeamTweens)
		{
			UITweener tween = TransformTools.GetSame<UITweener>(icon.Icon, m_grenadeIcons.TemplateRoot, t);
			
			if(p_isFriend)
			{
				tween.Play(true);
			}
			else
			{
				tween.Play(false);
			}
		}
		
		icon.Target = p_target;
		icon.ArrowPivot = TransformTools.GetSame<Transform>(icon.Icon, m_grenadeIcons.TemplateRoot, m_grenadeIcons.ArrowPivot);
		
		icon.Icon.SetActive(true);
		
		m_activeGrenadeIcons.Add(icon);
	}
	
	/// <summary>
	/// Destroys every icon tracking p_target. A destroyed target compares equal to null under
	/// Unity's overloaded ==.
	/// </summary>
	public void RemoveGrenadeIcon(Transform p_target)
	{
		for(int i=0; i<m_activeGrenadeIcons.Count; i++)
		{
			if(m_activeGrenadeIcons[i].Target == p_target)
			{
				Destroy(m_activeGrenadeIcons[i].Icon);
				m_activeGrenadeIcons.RemoveAt(i);
				// Steps back after RemoveAt so the element shifted into slot i is still checked.
				i--;
			}
		}
	}
	
	/// <summary>
	/// Adds a blocker overlay at p_position using the template for the team and safe flag. Any team
	/// other than MFA takes the red templates.
	/// </summary>
	public void SetBlocker(Vector3 p_position, Team p_team, bool p_safe)
	{
		if(m_activeBlockerOverlays == null)
		{
			return;
		}
		
		BlockerOverlay overlay = new BlockerOverlay();
		
		GameObject template;
		if(p_team == Team.MFA)
		{
			if(p_safe)
			{
				template = m_blockerOverlays.TemplateSafeBlue;
			}
			else
			{
				template = m_blockerOverlays.TemplateBlockerBlue;
			}
		}
		else
		{
			if(p_safe)
			{
				template = m_blockerOverlays.TemplateSafeRed;
			}
			else
			{
				template = m_blockerOverlays.TemplateBlockerRed;
			}
		}
		
		overlay.Point = Instantiate(template) as GameObject;
		overlay.Point.transform.parent = template.transform.parent;
		overlay.Point.transform.localScale = template.transform.localScale;
		overlay.Point.transform.localPosition = template.transform.localPosition;
		
		overlay.Point.gameObject.SetActive(true);
		
		m_activeBlockerOverlays.Add(overlay);
		// The entry is added to the list before WorldPosition and Panel are set. This is safe
		// because Update reads the list only on the main thread, after this method returns.
		overlay.WorldPosition = p_position;
		overlay.Panel = overlay.Point.GetComponent<UIPanel>();
	}

    /// <summary>
    /// Spawns a damage arrow unless the static noDamageFeedback flag is set.
    /// </summary>
    public void maybeSetDamageFeedback(Vector3 vec)
    {
        if (!noDamageFeedback)
        {
            SetDamageFeedback(vec);
        }
    }
	
	/// <summary>
	/// Destroys every blocker clone and empties the list.
	/// </summary>
	public void ClearBlockerOverlays()
	{
		foreach(BlockerOverlay overlay in m_activeBlockerOverlays)
		{
			Destroy(overlay.Point);
		}
		
		m_activeBlockerOverlays.Clear();
	}
	
	/// <summary>
	/// Destroys both the near and far clones of every station, then empties the dictionary.
	/// </summary>
	public void ClearStationOverlays()
	{
		foreach(ResupplyStation overlay in m_activeResupplyStations.Values)
		{
			Destroy(overlay.Near);
			Destroy(overlay.Far);
		}
		
		m_activeResupplyStations.Clear();
	}
	
	/// <summary>
	/// Creates or updates the near/far marker pair for p_key and sets all fill sprites to p_fill.
	/// The press-key label is formatted on creation, and again on existing stations when
	/// p_updateKey is true.
	/// </summary>
	public void SetResupplyStation(object p_key, Transform p_position, float p_fill, bool p_isNear, bool p_updateKey = false)
	{
		if(m_activeResupplyStations == null)
		{
			return;
		}
		
		ResupplyStation station;
		
		if(m_activeResupplyStations.ContainsKey(p_key))
		{
			station = m_activeResupplyStations[p_key];
			if(p_updateKey)
			{
				UILabel label = TransformTools.GetSame<UILabel>(station.Near, m_resupplyStations.TemplateNear, m_resupplyStations.PressKeyLabel);
				// Uses the localized text of the label's UILocalize key as a format string and
				// fills it with the display name of the key currently bound to the Action control.
				label.text = string.Format(NGUILocalization.Localize(label.GetComponent<UILocalize>().key),Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode(OptionControls.GetKeyCode(KeyType.Action)));
			}
		}
		else
		{
			station = new ResupplyStation();
			station.Near = Instantiate(m_resupplyStations.TemplateNear) as GameObject;
			station.Near.transform.parent = m_resupplyStations.TemplateNear.transform.parent;
			station.Near.transform.localScale = m_resupplyStations.TemplateNear.transform.localScale;
			station.Near.transform.localPosition = m_resupplyStations.TemplateNear.transform.localPosition;
			
			station.Far = Instantiate(m_resupplyStations.TemplateFar) as GameObject;
			station.Far.transform.parent = m_resupplyStations.TemplateFar.transform.parent;
			station.Far.transform.localScale = m_resupplyStations.TemplateFar.transform.localScale;
			station.Far.transform.localPosition = m_resupplyStations.TemplateFar.transform.localPosition;
			
			station.Near.gameObject.SetActive(true);
			station.Far.gameObject.SetActive(true);
			
			station.Fills = new List<UISprite>();
			foreach(UISprite f in m_resupplyStations.FillsNear)
			{
				station.Fills.Add(TransformTools.GetSame<UISprite>(station.Near, m_resupplyStations.TemplateNear, f));
			}
			
			foreach(UISprite f in m_resupplyStations.FillsFar)
			{
				station.Fills.Add(TransformTools.GetSame<UISprite>(station.Far, m_resupplyStations.TemplateFar, f));
			}
			
			station.PanelNear = station.Near.GetComponent<UIPanel>();
			station.PanelFar = station.Far.GetComponent<UIPanel>();
			
			UILabel label = TransformTools.GetSame<UILabel>(station.Near, m_resupplyStations.TemplateNear, m_resupplyStations.PressKeyLabel);
			label.text = string.Format(NGUILocalization.Localize(label.GetComponent<UILocalize>().key),Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedKeyNameByKeyCode(OptionControls.GetKeyCode(KeyType.Action)));
			
			
			m_activeResupplyStations.Add(p_key, station);
		}
		
		// Stores the Transform reference, so Update reads the station's live position and
		// orientation.
		station.WorldPosition = p_position;
		station.IsNear = p_isNear;
		
		foreach(UISprite fill in station.Fills)
		{
			fill.fillAmount = p_fill;
		}
	}
	
	#region xxx : Internal list and update
	
	/// <summary>
	/// Places p_icon at the screen position of p_worldPosition, in the icon parent's local space,
	/// and returns a signed off-screen amount for the arrow. Without clamping, a target behind the
	/// camera hides the icon. With clamping, an out-of-view target is moved onto the frustum edge.
	/// The return value is non-zero only when horizontal clamping happened.
	/// </summary>
	private float UpdateMarker(Vector3 p_worldPosition, Transform p_icon, Vector3 p_screenOffset = default(Vector3), bool p_clampOnScreenBorder = false, float p_borderSize = 0)
	{
		Vector3 v = p_worldPosition - GameWorldCamera.transform.position;
		float cameraForwardDot = Vector3.Dot(m_worldCameraForward, v);
		float uiHorizontalRotation = 0.0f;
		
		// A negative dot with the camera forward means the target is behind the camera. Clamped
		// markers stay active because they are moved onto the screen edge instead.
		if (!p_clampOnScreenBorder && cameraForwardDot < 0.0f)
		{
			p_icon.gameObject.SetActive(false);
		}
		else
		{
			p_icon.gameObject.SetActive(true);
		}
		
		if(p_clampOnScreenBorder)
		{
			// Works in camera-local space, where +z is forward, +x is right and +y is up.
			Vector3 r = GameWorldCamera.transform.InverseTransformPoint(p_worldPosition);
			Vector3 borderRay;

			bool edited = false;
			
			Vector3 rHorizontal = r;
			rHorizontal.y = 0.0f;
			
			// The target is outside the horizontal view when it is behind the camera or more than
			// half the horizontal FOV off forward, measured in the x/z plane.
			if(r.z < 0.0f || Vector3.Angle(rHorizontal, Vector3.forward) > m_worldCameraHFOV/2.0f)
			{
				if(r.x > 0)
				{
					borderRay = m_cameraRightBorder;
				}
				else
				{
					borderRay = m_cameraLeftBorder;
				}
				
				// Normalised angle past the edge: 0 at the border and 1 directly behind, then
				// raised to the power 1.8 and made negative for the left side. Example: with a
				// horizontal FOV of 90, a target 90° to the right is 45° past the right ray, so 45
				// / 135 = 0.333, and 0.333^1.8 ≈ 0.138.
				uiHorizontalRotation = Mathf.Pow(Vector3.Angle(rHorizontal, borderRay) / (180.0f - m_worldCameraHFOV/2.0f), 1.8f);
				if(r.x < 0.0f) uiHorizontalRotation = -uiHorizontalRotation;
					
				// Moves the point onto the border ray while keeping its horizontal distance.
				Vector3 newRHorizontal = borderRay * rHorizontal.magnitude;
				r.x = newRHorizontal.x;
				r.z = newRHorizontal.z;
				
				edited = true;
			}
			
			Vector3 rVertical = r;
			rVertical.x = 0.0f;
			
			// The vertical test uses r after any horizontal snap. A point above the view is moved
			// onto the top border ray.
			if(Vector3.Angle(rVertical, Vector3.forward) > GameWorldCamera.fieldOfView/2.0f)
			{
				if(r.y > 0)
				{
					borderRay = m_cameraUpBorder;
				
					Vector3 newRVertical = borderRay * rVertical.magnitude;
					r.y = newRVertical.y;
					r.z = newRVertical.z;
				}
				
				edited = true;
			}
			
			if(edited)
			{
				p_worldPosition = GameWorldCamera.transform.TransformPoint(r);
			}
		}
		
	    // Projects with the game camera to screen pixels, maps those into the NGUI camera's world
	    // space, then into the icon parent's local space.
	    Vector3 s = GameWorldCamera.WorldToScreenPoint(p_worldPosition);
	    Vector3 w = UICamera.mainCamera.ScreenToWorldPoint(s);
	    Vector3 p = p_icon.parent.InverseTransformPoint(w);
		
		p += p_screenOffset;
		
		// Keeps clamped markers between the left and right references, inset by p_borderSize.
		if(p_clampOnScreenBorder)
		{
			p.x = Mathf.Max(p.x, ScreenLeftReference.localPosition.x + p_borderSize);
			p.x = Mathf.Min(p.x, ScreenRightReference.localPosition.x - p_borderSize);
		}
		
		// Keeps the icon's own local z so only x and y change.
		p.z = p_icon.localPosition.z;
		p_icon.localPosition = p;
		
		return uiHorizontalRotation;
	}
	
	#endregion
	
	#region xxx : UI4/UI5 Management
	
	/// <summary>
	/// Allocates every collection, hides all templates so clones start inactive, and squares each
	/// distance threshold once. Update compares these thresholds against sqrMagnitude, so unsquared
	/// values would put the shrink and fade ranges in the wrong place.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		m_activePoints = new Dictionary<string, CapturePoint>();
		m_activePlayers = new Dictionary<object, PlayerOverlay>();
		m_activeDeathIcons = new List<KillIcon>();
		m_activeHitParticleLists = new Dictionary<object, HitParticleList>();
		m_activeDamageFeedbacks = new List<DamageFeedback>();
		m_activeGrenadeIcons = new List<GrenadeIcon>();
		m_activeBlockerOverlays = new List<BlockerOverlay>();
		m_activeResupplyStations = new Dictionary<object, ResupplyStation>();
		
		m_capturePoints.TemplateRoot.SetActive(false);
		m_playerOverlays.TemplateRoot.SetActive(false);
		m_killIcons.TemplateRoot.SetActive(false);
		m_hitParticles.TemplateHealth.SetActive(false);
		m_hitParticles.TemplateArmor.SetActive(false);
		m_hitParticles.TemplateCritical.SetActive(false);
		m_grenadeIcons.TemplateRoot.SetActive(false);
		m_blockerOverlays.TemplateBlockerBlue.SetActive(false);
		m_blockerOverlays.TemplateSafeBlue.SetActive(false);
		m_blockerOverlays.TemplateBlockerRed.SetActive(false);
		m_blockerOverlays.TemplateSafeRed.SetActive(false);
		m_resupplyStations.TemplateNear.SetActive(false);
		m_resupplyStations.TemplateFar.SetActive(false);
		
		m_capturePoints.StartShrinkDistance = Mathf.Pow(m_capturePoints.StartShrinkDistance, 2.0f);
		m_capturePoints.EndShrinkDistance = Mathf.Pow(m_capturePoints.EndShrinkDistance, 2.0f);
		m_playerOverlays.StartShrinkDistance = Mathf.Pow(m_playerOverlays.StartShrinkDistance, 2.0f);
		m_playerOverlays.EndShrinkDistance = Mathf.Pow(m_playerOverlays.EndShrinkDistance, 2.0f);
		m_blockerOverlays.StartShrinkDistance = Mathf.Pow(m_blockerOverlays.StartShrinkDistance, 2.0f);
		m_blockerOverlays.EndShrinkDistance = Mathf.Pow(m_blockerOverlays.EndShrinkDistance, 2.0f);
		m_blockerOverlays.StartFadeDistance = Mathf.Pow(m_blockerOverlays.StartFadeDistance, 2.0f);
		m_blockerOverlays.EndFadeDistance = Mathf.Pow(m_blockerOverlays.EndFadeDistance, 2.0f);
		m_resupplyStations.StartShrinkDistance = Mathf.Pow(m_resupplyStations.StartShrinkDistance, 2.0f);
		m_resupplyStations.EndShrinkDistance = Mathf.Pow(m_resupplyStations.EndShrinkDistance, 2.0f);
		m_resupplyStations.StartFadeDistance = Mathf.Pow(m_resupplyStations.StartFadeDistance, 2.0f);
		m_resupplyStations.EndFadeDistance = Mathf.Pow(m_resupplyStations.EndFadeDistance, 2.0f);
	}
	
	/// <summary>
	/// Destroys the short-lived markers: kill icons, damage arrows, hit stacks and grenade icons.
	/// Capture points, player overlays, blockers and stations are kept.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		
		foreach(KillIcon icon in m_activeDeathIcons)
		{
			Destroy(icon.Point);
		}
		m_activeDeathIcons.Clear();
		
		foreach(DamageFeedback feedback in m_activeDamageFeedbacks)
		{
			Destroy(feedback.Arrow);
		}
		m_activeDamageFeedbacks.Clear();
		
		foreach(HitParticleList list in m_activeHitParticleLists.Values)
		{
			Destroy(list.Point);
		}
		m_activeHitParticleLists.Clear();
		
		foreach(GrenadeIcon icon in m_activeGrenadeIcons)
		{
			Destroy(icon.Icon);
		}
		m_activeGrenadeIcons.Clear();
	}
	
	/// <summary>
	/// Blockers and stations are cleared here because OnDisable leaves them alone.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		ClearBlockerOverlays();
		ClearStationOverlays();
	}
	
	#endregion
	
	/// <summary>
	/// The point that distances and damage directions are measured from. In testing it is the
	/// camera; otherwise it is the local character's transform, or null when there is none.
	/// </summary>
	private Transform CharacterReference
	{
		get { return IsTesting ? GameWorldCamera.transform : (LocalCharacter.Instance != null ? LocalCharacter.Instance.transform : null); }
	}
	
	/// <summary>
	/// Starts an alpha tween on the panel only when its alpha is more than 0.001 from the target.
	/// </summary>
	private void FadePanel(UIPanel p_panel, float p_duration, float p_alpha)
	{
		if(Mathf.Abs(p_panel.alpha - p_alpha) > 0.001f)
		{
			TweenAlpha.Begin(p_panel.gameObject, p_duration, p_alpha);
		}
	}
	
	/// <summary>
	/// Runs any inspector test triggers, refreshes the camera frustum data, then updates every
	/// marker kind. Marker updates are skipped while there is no character reference outside
	/// testing.
	/// </summary>
	private void Update()
	{
		if(IsTesting)
		{
			if(TestPoint)
			{
				// Each trigger is cleared before it fires, so one inspector toggle makes exactly
				// one call.
				TestPoint = false;
				SetCapturePoint(TestPointName, TestPointTarget.position, TestPointOwner, TestPointContestant, TestPointClaimAmount);
			}
			
			if(TestPlayer)
			{
				TestPlayer = false;
				SetPlayerOverlay(TestPlayerID, TestPlayerTarget.position, TestPlayerName, TestPlayerClass, TestPlayerTeam, true, TestPlayerIsFriend, TestPlayerHealth, TestPlayerArmor, false);
			}
			
			if(TestKill)
			{
				TestKill = false;
				SetPlayerDeath(TestKillTarget.position, TestKillTeam);
			}
			
			if(TestHit)
			{
				TestHit = false;
				SetHitParticle(TestHitTarget.gameObject, TestHitValue, TestHitIsArmor, TestHitIsCritical);
			}
			
			if(TestGrenade)
			{
				TestGrenade = false;
				SetGrenadeIcon(TestGrenadeTarget, TestGrenadeIsFriend);
			}
			
			if(TestBlocker)
			{
				TestBlocker = false;
				SetBlocker(TestBlockerTarget.transform.position, TestBlockerTeam, TestBlockerSafe);
			}
			
			if(TestStation)
			{
				TestStation = false;
				SetResupplyStation(TestStationID, TestStationTarget.transform, TestStationFill, TestStationIsNear);
			}
		}
		// Calculate borders and forward

		float vFOVRad = GameWorldCamera.fieldOfView * Mathf.Deg2Rad;
		// Horizontal FOV from vertical FOV and aspect: 2·atan(tan(v/2)·aspect). Example: a
		// vertical FOV of 60° at 16:9 gives 2·atan(0.577 × 1.778) ≈ 91.5°.
		float hFOVRad = 2.0f * Mathf.Atan( Mathf.Tan(vFOVRad/2.0f) * GameWorldCamera.aspect);
		
		m_worldCameraHFOV = Mathf.Rad2Deg * hFOVRad;
		
		m_worldCameraForward = GameWorldCamera.transform.forward;
		
		// Rotating forward about the camera-local up axis by ∓half the horizontal FOV gives the
		// left and right edge rays.
		m_cameraLeftBorder = Quaternion.AngleAxis(-m_worldCameraHFOV /2.0f, Vector3.up) * Vector3.forward;	
		m_cameraRightBorder = Quaternion.AngleAxis(m_worldCameraHFOV /2.0f, Vector3.up) * Vector3.forward;
		
		// A negative rotation about +x tilts forward upward, which gives the top edge ray.
		m_cameraUpBorder = Quaternion.AngleAxis(-GameWorldCamera.fieldOfView /2.0f, Vector3.right) * Vector3.forward;
		
		// Unity's bool conversion also treats a destroyed character transform as false. This guard
		// keeps the CharacterReference reads below from running on null.
		if(CharacterReference || IsTesting)
		{
			// Update points
			foreach(CapturePoint p in m_activePoints.Values)
			{
				float rotation = UpdateMarker(p.WorldPosition, p.Point.transform, Vector3.zero, true, 60);
				// Converts the off-screen amount into an arrow angle that reaches ±90° once
				// |rotation| ≥ 0.222. Example: 0.138 × 4.5 = 0.62, which gives about 56°.
				float rotationInDegrees = Mathf.Sign(rotation) * Mathf.Clamp01(Mathf.Abs(rotation) * 4.5f) * 90.0f;
				
				// The point stays fully opaque until |rotation| passes 0.65 and reaches zero
				// directly behind. Example: at 0.8, (0.2 / 0.35)^2.5 ≈ 0.25.
				float visibility = Mathf.Pow(Mathf.Clamp01((1.0f - Mathf.Abs(rotation)) / 0.35f), 2.5f);
				for(int i=0; i < p.PanelsToFade.Length; i++)
				{
					if(Mathf.Abs(p.PanelsToFade[i].alpha - visibility) > 0.001f)
					{
						p.PanelsToFade[i].alpha = visibility;
					}
				}
				
				float sqrDistance = (p.WorldPosition - CharacterReference.position).sqrMagnitude;
				float shrinkValue = (sqrDistance - m_capturePoints.StartShrinkDistance) / (m_capturePoints.EndShrinkDistance - m_capturePoints.StartShrinkDistance);
				
				p.Point.transform.localScale = Mathf.Lerp(m_capturePoints.StartShrinkScale, m_capturePoints.EndShrinkScale, shrinkValue) * Vector3.one;
				
				// Keeps the marker at least 95 units times its scale below the top reference. A
				// pinned marker mirrors its arrow angle with 180 - angle.
				float yMax = p.Point.transform.localScale.y * 95;
				
				if (p.Point.transform.localPosition.y > ScreenTopReference.localPosition.y - yMax)
				{
					Vector3 oldPos = p.Point.transform.localPosition;
					oldPos.y = ScreenTopReference.localPosition.y - yMax;
					p.Point.transform.localPosition = oldPos;
					rotationInDegrees = 180.0f - rotationInDegrees;
				}
				
				p.ArrowPivot.localRotation = Quaternion.AngleAxis(rotationInDegrees, Vector3.forward);
			}
			
			// Update players
			foreach(PlayerOverlay o in m_activePlayers.Values)
			{
				// Player overlays are not clamped and are hidden when behind the camera.
				UpdateMarker(o.WorldPosition, o.Point.transform);
				
				float sqrDistance = (o.WorldPosition - CharacterReference.position).sqrMagnitude;
				// Unclamped fraction through the squared shrink range. Example: thresholds of 20
				// and 40 become 400 and 1600, so at distance 30 the fraction is 500 / 1200 ≈ 0.42
				// and the overlay targets an alpha of about 0.58.
				float playerShrinkValue = (sqrDistance - m_playerOverlays.StartShrinkDistance) / (m_playerOverlays.EndShrinkDistance - m_playerOverlays.StartShrinkDistance);
				
				// Fade out
				float visibility = 0.0f;
				
				if(o.Visible)
				{
					// Marked or targeted players ignore distance and target full alpha.
					if(o.LastIsMarked || o.Targeted)
					{
						visibility = 1.0f;
					}
					else
					{
						visibility = 1.0f - playerShrinkValue;
					}
				}
				
				float partyVisibility = 1.0f;
				
				// The party panel is only shown for friends who are in the party.
				if(!o.LastIsOnParty || !o.LastIsFriend)
				{
					partyVisibility = 0.0f;
				}
				
				if(Mathf.Abs(o.Panel.alpha - visibility) > 0.001f)
				{
					// Eases the alpha toward its target with a step of 3 × Time.deltaTime, so
					// changes in visibility fade rather than jump.
					o.Panel.alpha = MathTools.IncrementTowards(o.Panel.alpha, visibility, 3.0f * Time.deltaTime);
				}
				
				if(o.PartyPanel != null && Mathf.Abs(o.PartyPanel.alpha - partyVisibility) > 0.001f)
				{
					o.PartyPanel.alpha = MathTools.IncrementTowards(o.PartyPanel.alpha, partyVisibility, 3.0f * Time.deltaTime);
				}
			}
			
			// Update kills
			for(int i=0; i<m_activeDeathIcons.Count; i++)
			{
				KillIcon icon = m_activeDeathIcons[i];
				
				UpdateMarker(icon.WorldPosition, icon.Point.transform);
				
				icon.TimeAlive += Time.deltaTime;
				// Fade progress: 0 until TimeToStartFade, 1 at TimeToStartFade + FadeDuration.
				// Example: with 2 and 1, the alpha is 0.5 at 2.5 s and the icon is destroyed at 3
				// s. With a FadeDuration of 0, the ratio becomes infinite or NaN once the start
				// time is reached, which falls into the destroy branch.
				float visibility = Mathf.Clamp01((icon.TimeAlive - m_killIcons.TimeToStartFade) / m_killIcons.FadeDuration);
				
				if(visibility < 1.0f)
				{
					float newVisibility = 1.0f - visibility;
					
					if(Mathf.Abs(icon.Panel.alpha - newVisibility) > 0.001f)
					{
						icon.Panel.alpha = newVisibility;
					}
				}
				else
				{
					Destroy(icon.Point);
					m_activeDeathIcons.RemoveAt(i);
					i--;
				}
			}
			
			// Update hits
			List<HitParticleList> hitListsOptimized = new List<HitParticleList>(m_activeHitParticleLists.Values);
			foreach(HitParticleList list in hitListsOptimized)
			{
				// Uses Unity's null check, so an owner that has been destroyed skips straight to
				// removal.
				if(list.Owner != null)
				{
					UpdateMarker(list.Owner.transform.position + m_hitParticles.OverlayHeight * Vector3.up, list.Point.transform);
					
					list.TimeToHide -= Time.deltaTime;
					
					float target = 0.0f;
					
					if(list.TimeToHide > 0.0f)
					{
						target = 1.0f;
					}
					
					// Mathf.MoveTowards at 3 per second gives a full fade in or out in about a
					// third of a second.
					list.Panel.alpha = Mathf.MoveTowards(list.Panel.alpha, target, 3.0f * Time.deltaTime);
				}
				
				if(list.Owner == null || list.Panel.alpha < 0.00001f)
				{
					Destroy(list.Point);
					m_activeHitParticleLists.Remove(list.Owner);
				}
			}
			
			// Update damage
			for(int i=0; i<m_activeDamageFeedbacks.Count; i++)
			{
				DamageFeedback feedback = m_activeDamageFeedbacks[i];
				
				// Uses the legacy Animation component on the arrow, whose clip sets the arrow's
				// lifetime.
				if(!feedback.Arrow.animation.isPlaying)
				{
					Destroy(feedback.Arrow);
					m_activeDamageFeedbacks.RemoveAt(i);
					i--;
				}
				else
				{
					Vector3 damageDirection = feedback.DamageOrigin - CharacterReference.position;
					// Vector3.Angle is unsigned (0 to 180), so damage from the right is mapped to
					// 360 - angle. Example: directly right gives 270, directly left gives 90, and
					// behind gives 180.
					float angle = Vector3.Angle(CharacterReference.forward, damageDirection);
					bool right = Vector3.Dot(CharacterReference.right, damageDirection) > 0 ? true : false;
					if(right)
					{
						angle = 360.0f - angle;
					}
					
					feedback.Arrow.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
				}
			}
			
			// Update grenades
			for(int i=0; i<m_activeGrenadeIcons.Count; i++)
			{
				GrenadeIcon icon = m_activeGrenadeIcons[i];
				
				if(icon.Target == null)
				{
					// Target is null here, so this removes every icon whose target is gone.
					RemoveGrenadeIcon(icon.Target);
				}
				else
				{
					// Grenade icons are not clamped and are hidden when behind the camera. Their
					// position is then post-processed in local space.
					UpdateMarker(icon.Target.position, icon.Icon.transform);
					
					Vector3 iconPosition = icon.Icon.transform.localPosition;
					Vector3 iconDirection = iconPosition;
					iconDirection.z = 0.0f;
					
					float squaredCenterScreenRadius = m_grenadeIcons.CenterScreenRadius * m_grenadeIcons.CenterScreenRadius;
					
					// Limits the icon to a circle of CenterScreenRadius about the parent origin
					// and pulls it back by IconRadiusToGrenade. The arrow turns from up toward the
					// grenade. Example: radius 200 and offset 30 move (300, 400) to (120, 160),
					// then to (102, 136).
					if(iconDirection.sqrMagnitude > squaredCenterScreenRadius)
					{
						iconDirection = iconDirection.normalized * m_grenadeIcons.CenterScreenRadius;
						iconPosition.x = iconDirection.x;
						iconPosition.y = iconDirection.y;
					}
					
					Vector3 iconOffset = -1 * iconDirection.normalized;
					iconPosition += iconOffset * m_grenadeIcons.IconRadiusToGrenade;
					
					icon.ArrowPivot.localRotation = Quaternion.FromToRotation(Vector3.up, iconDirection.normalized);
					icon.Icon.transform.localPosition = iconPosition;
				}
			}
			
			// Update blockers
			foreach(BlockerOverlay overlay in m_activeBlockerOverlays)
			{
				UpdateMarker(overlay.WorldPosition, overlay.Point.transform);
				
				float sqrDistance = (overlay.WorldPosition - CharacterReference.position).sqrMagnitude;
				float blockerShrinkValue = (sqrDistance - m_blockerOverlays.StartShrinkDistance) / (m_blockerOverlays.EndShrinkDistance - m_blockerOverlays.StartShrinkDistance);
				float blockerFadeValue = (sqrDistance - m_blockerOverlays.StartFadeDistance) / (m_blockerOverlays.EndFadeDistance - m_blockerOverlays.StartFadeDistance);
				
				// Blockers shrink from scale 1 toward EndShrinkScale and fade out across the
				// squared fade range. The alpha is set directly, without a tween.
				overlay.Point.transform.localScale = Mathf.Lerp(1.0f, m_blockerOverlays.EndShrinkScale, blockerShrinkValue) * Vector3.one;
				
				float visibility = 1.0f - blockerFadeValue;
				
				if(Mathf.Abs(overlay.Panel.alpha - visibility) > 0.001f)
				{
					overlay.Panel.alpha = visibility;
				}
			}
			
			// Update resupply stations
			foreach(ResupplyStation station in m_activeResupplyStations.Values)
			{
				// Both clones are placed at the same anchor; only one of them is normally shown.
				UpdateMarker(station.WorldPosition.position + m_resupplyStations.OverlayHeight * Vector3.up + m_resupplyStations.OverlayHorizontal * station.WorldPosition.forward + m_resupplyStations.OverlayZ * station.WorldPosition.right, station.Near.transform);
				UpdateMarker(station.WorldPosition.position + m_resupplyStations.OverlayHeight * Vector3.up + m_resupplyStations.OverlayHorizontal * station.WorldPosition.forward + m_resupplyStations.OverlayZ * station.WorldPosition.right, station.Far.transform);
				
				float sqrDistance = (station.WorldPosition.position - CharacterReference.position).sqrMagnitude;
				float stationShrinkValue = (sqrDistance - m_resupplyStations.StartShrinkDistance) / (m_resupplyStations.EndShrinkDistance - m_resupplyStations.StartShrinkDistance);
				float stationFadeValue = (sqrDistance - m_resupplyStations.StartFadeDistance) / (m_resupplyStations.EndFadeDistance - m_resupplyStations.StartFadeDistance);
				
				// Only the far clone shrinks with distance.
				station.Far.transform.localScale = Mathf.Lerp(1.0f, m_resupplyStations.EndShrinkScale, stationShrinkValue) * Vector3.one;
				
				float visibility = 1.0f - stationFadeValue;
				
				const float animLength = 0.3f;
				// Near stations fade the near panel in and leave the far panel as it is. Otherwise
				// the near panel fades out and the far panel fades to the distance-based
				// visibility.
				if(station.IsNear)
				{
					FadePanel(station.PanelNear, animLength, 1.0f);
				}
				else
				{
					FadePanel(station.PanelNear, animLength, 0.0f);
					FadePanel(station.PanelFar, animLength, visibility);
				}
			}
		}
	}

    /// <summary>
    /// Static, so it applies to every instance. maybeSetDamageFeedback checks it before spawning an
    /// arrow.
    /// </summary>
    public static bool noDamageFeedback = false;
	
	#region xxx : Testing
	
	/// <summary>
	/// Makes Update run the Test* triggers below and makes CharacterReference use the camera.
	/// </summary>
	public bool IsTesting;
	
	/// <summary>
	/// Each test group ends with a bool trigger that Update reads, clears and turns into one call
	/// of the matching Set method.
	/// </summary>
	public string TestPointName;
	public Transform TestPointTarget;
	public PointOwner TestPointOwner;
	public PointOwner TestPointContestant;
	public float TestPointClaimAmount;
	public bool TestPoint;
	
	public int TestPlayerID;
	public Transform TestPlayerTarget;
	public string TestPlayerName;
	public global::com.branevia.ballistic.model.item.game.hero.HeroClass TestPlayerClass;
	/// <summary>
	/// The test player is always sent as visible and never marked.
	/// </summary>
	public Team TestPlayerTeam;
	public bool TestPlayerIsFriend;
	public float TestPlayerHealth;
	public float TestPlayerArmor;
	public bool TestPlayer;
	
	public Transform TestKillTarget;
	public Team TestKillTeam;
	public bool TestKill;
	
	public Transform TestHitTarget;
	public int TestHitValue;
	public bool TestHitIsArmor;
	public bool TestHitIsCritical;
	public bool TestHit;
	
	public Transform TestGrenadeTarget;
	public bool TestGrenadeIsFriend;
	public bool TestGrenade;
	
	public Transform TestBlockerTarget;
	public Team TestBlockerTeam;
	public bool TestBlockerSafe;
	public bool TestBlocker;
	
	public Transform TestStationTarget;
	public int TestStationID;
	public float TestStationFill;
	public bool TestStationIsNear;
	public bool TestStation;
	
	#endregion
}
