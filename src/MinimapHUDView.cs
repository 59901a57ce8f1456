/*
 * Draws a minimap HUD with one texture per floor, capture point icons and character icons, all
 * kept around a player who stays at the centre. Init must run first because it creates the icon
 * dictionaries and the dead-icon list that every other method reads. Callers then use InitLevels,
 * SetTeam, SetClass and SetGameMode, and each frame they report state through SetLevel, SetPlayer,
 * SetCharacter and SetCapturePoint; those calls only store world positions and target alphas.
 * Update then runs UpdateMapSize and UpdateIcons every frame, which turn the stored world
 * positions into map positions and apply the fades.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////
// Classes/Enums/Interfaces (Public)
///////////////////////////////////////////////////////////////////////////////

public class MinimapHUDView : BallisticScreen
{
	public enum POIType
	{
		CapturePoint,
		ResupplyStation,
		HealthStation,
		AmmoStation,
	}
	
	/// <summary>
	/// Indexed by floor number in UpdateMapSize. Unless testing, Init replaces this with ten zero
	/// vectors, so floors have no offset until entries are set, and floor index ten or more would
	/// be out of range.
	/// </summary>
	public Vector3[] WorldOrigin;
	/// <summary>
	/// Indexed by floor number in InitLevels and UpdateMapSize. It is reset to ten zero vectors by
	/// Init the same way, so InitLevels with more than ten textures throws.
	/// </summary>
	public Vector3[] MapSizeInWorld;
	/// <summary>
	/// Map units per world unit. For example, with 10, world (3, 5, -2) becomes map (30, -20, 0).
	/// </summary>
	public float WorldScale = 10.0f;
	
	/// <summary>
	/// Reference heading: a player facing exactly this way gives a rotation of zero in
	/// TransformDirection.
	/// </summary>
	public Vector3 WorldDirection = Vector3.forward;
			
	[SerializeField] private GameObject m_levelTemplate;
	[SerializeField] private GameObject m_pointTemplate;
	[SerializeField] private UISprite m_pointIconTemplate;	
	[SerializeField] private GameObject m_resupplyStationTemplate;	
	[SerializeField] private GameObject m_enemyTemplate;
	[SerializeField] private GameObject m_friendTemplate;
	/// <summary>
	/// SetPlayer moves this pivot to the negated map position of the player, so the player's spot
	/// lands on the pivot origin.
	/// </summary>
	[SerializeField] private Transform m_positionPivot;
	/// <summary>
	/// SetPlayer gives this pivot the inverse of the player's heading rotation, so the map turns
	/// around the player.
	/// </summary>
	[SerializeField] private Transform m_rotationPivot;
	/// <summary>
	/// Sprite name swapped onto a character icon when it dies visibly.
	/// </summary>
	[SerializeField] private string m_killIcon;
	/// <summary>
	/// This corner and m_clampTopRight bound a world-space rectangle. UpdateIcons clamps point
	/// icons into it, and DoManualFade fades icons that fall outside it.
	/// </summary>
	[SerializeField] private Transform m_clampBottomLeft;
	[SerializeField] private Transform m_clampTopRight;
	
	///////////////////////////////////////////////////////////////////////////
	// MEMBERS
	///////////////////////////////////////////////////////////////////////////

	private GameObject[] m_levels;
	private Transform m_mapRoot;
	private Transform m_infoRoot;
	
	/// <summary>
	/// Fractional values blend two floors in SetLevel. SetCharacter compares each character's floor
	/// against this value.
	/// </summary>
	private float m_currentLevel;
	private Team m_currentTeam;
	private com.branevia.ballistic.model.item.game.hero.HeroClass m_currentClass = com.branevia.ballistic.model.item.game.hero.HeroClass.None;
	private GameModeType m_gameMode;
	/// <summary>
	/// Entries are removed on death, so a character reported alive again gets a fresh icon.
	/// </summary>
	private Dictionary<GameObject, MinimapIcon> m_characterToIcon;
	private Dictionary<string, MinimapIcon> m_pointToIcon;
	/// <summary>
	/// Icons showing the kill marker. They stay here, still faded and oriented by UpdateIcons,
	/// until DelayedDeathRoutine or OnDisable removes them.
	/// </summary>
	private List<MinimapIcon> m_deadIcons;
	
	/// <summary>
	/// Played in reverse for MFA and forward for any other team. InitLevels adds each floor's
	/// TweenColor children to this list.
	/// </summary>
	[SerializeField] private List<UITweener> m_teamTweens;
	[SerializeField] private List<UILabel> m_teamName;
	//-------------------------------------------------------------------------
	
	///////////////////////////////////////////////////////////////////////////
	// CLASSES
	///////////////////////////////////////////////////////////////////////////
	
	private class MinimapIcon
	{
		public GameObject Icon;
		public Vector3 WorldPosition;
		public bool IsFriend;
		public UISprite IconSprite;
		public UISprite GlowSprite;
		/// <summary>
		/// Authored alpha of the glow, so DoManualFade keeps the glow at its original dimness
		/// relative to the icon.
		/// </summary>
		public float GlowStartAlpha;
		/// <summary>
		/// Eased toward a target in SetCharacter and multiplied into both sprite alphas in
		/// DoManualFade.
		/// </summary>
		public float VisibilityAlpha;
		/// <summary>
		/// Only character icons set this. Point icons keep the default of 0, which UpdateIcons
		/// writes back each frame.
		/// </summary>
		public float OriginalZ;
		
		/// <summary>
		/// The sprite references are left null here, and callers that need them must fill them in.
		/// </summary>
		public MinimapIcon(GameObject p_icon, bool p_isFriend=true, Vector3 p_worldPos=default(Vector3))
		{
			Icon = p_icon;
			WorldPosition = p_worldPos;
			IsFriend = p_isFriend;
		}
	}
		
	///////////////////////////////////////////////////////////////////////////
    // PROPERTIES
 	///////////////////////////////////////////////////////////////////////////
	
	protected MinimapHUDController m_controller {
		// The as cast yields null when the base controller is some other type.
		get { return base.m_controller as MinimapHUDController; }
	}
	
	//-------------------------------------------------------------------------
	
	///////////////////////////////////////////////////////////////////////////
	// PUBLIC FUNCTIONS
	///////////////////////////////////////////////////////////////////////////
	
	public void SetGameMode(GameModeType p_gameMode)
	{
		m_gameMode = p_gameMode;
	}
	
	/// <summary>
	/// Destroys any earlier floors first and removes their tweens from the team list, then clones
	/// the template once per texture. p_angles must be at least as long as p_textures.
	/// </summary>
	public void InitLevels(Texture[] p_textures, float[] p_angles)
	{
		if (m_levels != null && m_levels.Length > 0)
		{
			for (int i = 0; i < m_levels.Length; i++)
			{
				foreach (TweenColor tween in m_levels[i].GetComponentsInChildren<TweenColor>(true))
				{
					m_teamTweens.Remove(tween);
				}
				GameObject.Destroy(m_levels[i].gameObject);
			}
		}
		
		m_levels = new GameObject[p_textures.Length];
		//For each level, we create a level instance.
		for (int i = 0; i < p_textures.Length; i++) 
		{
			//create
			m_levels[i] = GameObject.Instantiate(m_levelTemplate) as GameObject;
			m_levels[i].name = "lv" + i;
			m_levels[i].transform.parent = m_mapRoot;
			m_levels[i].transform.localScale = WorldScale * MapSizeInWorld[i];
			m_levels[i].transform.localPosition = Vector3.zero;
			// Each floor image is turned about the screen axis by its own angle.
			m_levels[i].transform.localRotation = Quaternion.AngleAxis(p_angles[i], Vector3.forward);
			
			//image
			m_levels[i].GetComponent<UITexture>().mainTexture = p_textures[i];
			// Records the texture's authored alpha as the tween target, which SetLevel then treats
			// as that floor's fully visible alpha.
			m_levels[i].GetComponent<TweenAlpha>().to = m_levels[i].GetComponent<UITexture>().color.a;
			m_levels[i].SetActive(true);
			
			// Each floor's TweenColor children join the team tweens so SetTeam recolours new
			// floors too. The tweens of floors destroyed above were removed from the list first.
			m_teamTweens.AddRange(m_levels[i].GetComponentsInChildren<TweenColor>(true));
		}
		
		// Shows the first floor. SetLevel does nothing while the HUD is inactive.
		SetLevel(0);
	}
	
	/// <summary>
	/// Hides every floor, then shows the two floors around p_level. For example, 1.25 gives t =
	/// 0.25, so floor 1 gets the target alpha times 0.75^0.7 ≈ 0.82 and floor 2 gets 0.25^0.7 ≈
	/// 0.38.
	/// </summary>
	public void SetLevel(float p_level)
	{
		// An early return also leaves m_currentLevel unchanged, and SetCharacter reads that value.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		
		m_currentLevel = p_level;
		
		for (int i = 0; i < m_levels.Length; i++) 
		{
			m_levels[i].GetComponent<UITexture>().alpha = 0;
		}
		
		// Both indices are clamped into the array, so -0.5 or values past the top floor resolve to
		// a single floor and skip the blend.
		UITexture level1 = m_levels[Mathf.Clamp(Mathf.FloorToInt(p_level), 0, m_levels.Length - 1)].GetComponent<UITexture>();
		UITexture level2 = m_levels[Mathf.Clamp(Mathf.CeilToInt(p_level), 0, m_levels.Length - 1)].GetComponent<UITexture>();
		
		if (level1 == level2)
		{
			//no blend
			level1.alpha = level1.GetComponent<TweenAlpha>().to;
		}
		else
		{
			//blend
			float t = p_level - Mathf.FloorToInt(p_level);
			float f = 0.7f; //power
			level1.alpha = level1.GetComponent<TweenAlpha>().to * Mathf.Pow(1 - t, f);
			level2.alpha = level1.GetComponent<TweenAlpha>().to * Mathf.Pow(t, f);
		}
	}
	
	public void SetTeam(Team p_team)
	{
		// Returning early on the same team means the tweens only play when the team actually
		// changes.
		if (m_currentTeam == p_team)
		{
			return;
		}
		
		m_currentTeam = p_team;
		
		foreach(UITweener tween in m_teamTweens)
		{
			if (p_team == Team.MFA)
			{
				tween.Play(false);
			}
			else
			{
				tween.Play(true);
			}
		}
		
		UpdateTeamLabel();
	}
	
	public void SetClass(com.branevia.ballistic.model.item.game.hero.HeroClass p_class)
	{
		if (m_currentClass == p_class)
		{
			return;
		}
		
		m_currentClass = p_class;
		UpdateTeamLabel();
	}
	
	/// <summary>
	/// Builds the localisation key "item_&lt;class&gt;_name" from the lowercased class, for example
	/// "item_none_name". Free-for-all shows only the class; other modes prefix the team name.
	/// </summary>
	private void UpdateTeamLabel()
	{
		foreach(UILabel label in m_teamName)
		{
			string postfix = "item_" + m_currentClass.ToString().ToLower() + "_name" ;
			
			if(m_gameMode != GameModeType.FreeForAll)
			{
				if (m_currentTeam == Team.MFA)
				{
					label.text = NGUILocalization.Localize("blue_team") + " - " + NGUILocalization.Localize(postfix);
				}
				else
				{
					label.text = NGUILocalization.Localize("red_team") + " - " + NGUILocalization.Localize(postfix);
				}
			}
			else
			{
				label.text = NGUILocalization.Localize(postfix);	
			}
		}
	}
	
	/// <summary>
	/// Drops the world height: world x maps to map x, world z maps to map y, and z is zero.
	/// </summary>
	private Vector3 TransformPosition(Vector3 p_worldPos)
	{
		Vector3 pos = (WorldScale * p_worldPos);
		return new Vector3(pos.x, pos.z, 0);
	}
	
	/// <summary>
	/// Vector3.Angle is unsigned (0 to 180), so the sign comes from the y of the cross product. For
	/// example, facing +x against forward gives cross y = -1, so the result is -90 degrees about z.
	/// </summary>
	private Quaternion TransformDirection(Vector3 p_forward)
	{
		if (Vector3.Cross(p_forward, WorldDirection).y < 0)
		{
			return Quaternion.AngleAxis(-Vector3.Angle(p_forward, WorldDirection), Vector3.forward);
		}
		else
		{
			return Quaternion.AngleAxis(Vector3.Angle(p_forward, WorldDirection), Vector3.forward);
		}
	}
	
	public void SetPlayer(Vector3 p_position, Vector3 p_direction)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		
		// A player at world (2, 0, 3) with scale 10 puts the pivot at (-20, -30, 0).
		Vector3 position = -1 * TransformPosition(p_position);
		Quaternion forward = Quaternion.Inverse(TransformDirection(p_direction));
		
		m_positionPivot.transform.localPosition = position;
		m_rotationPivot.transform.localRotation = forward;
	}
	
	/// <summary>
	/// Skips values already within 0.01. It also skips when a running tween already aims at the
	/// value, so calling this every frame does not restart the 0.3 s tween.
	/// </summary>
	private void SetAlpha(UISprite p_sprite, float p_value)
	{
		if (Mathf.Abs(p_sprite.alpha - p_value) < 0.01f)
		{
			return;
		}
		
		TweenAlpha tween = p_sprite.GetComponent<TweenAlpha>();
		if (tween == null || Mathf.Abs(tween.to - p_value) > 0.01f)
		{
			TweenAlpha.Begin(p_sprite.gameObject, 0.3f, p_value);
		}
	}
	
	public void RemoveCharacter(GameObject p_character)
	{
		if (m_characterToIcon.ContainsKey(p_character))
		{
			MinimapIcon icon = m_characterToIcon[p_character];
			// The icon object may already have been destroyed elsewhere.
			if (icon.Icon != null)
			{
				Destroy(icon.Icon);
			}
			m_characterToIcon.Remove(p_character);
		}
	}
	
	public void ResetCharacters()
	{
		// Copies the keys first, because RemoveCharacter changes the dictionary and changing it
		// inside a foreach over its keys throws.
		List<GameObject> gos = new List<GameObject>(m_characterToIcon.Keys);
		
		foreach (GameObject go in gos)
		{
			RemoveCharacter(go);
		}
	}
	
	/// <summary>
	/// Called per character each frame. It creates the icon lazily, stores the world position and
	/// eases the visibility alpha. UpdateIcons does the actual placement.
	/// </summary>
	public void SetCharacter(GameObject p_character, float p_level, bool p_isVisible, bool p_isFriend, bool p_isShooting, bool p_isDead)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		
		if (m_characterToIcon.ContainsKey(p_character) && m_characterToIcon[p_character].IsFriend != p_isFriend)
		{
			// This can happen if the character joins another team.
			RemoveCharacter(p_character);
		}
		
		MinimapIcon icon;
		if (!m_characterToIcon.ContainsKey(p_character))
		{
			//create icon if none.
			GameObject template = p_isFriend ? m_friendTemplate : m_enemyTemplate;
			GameObject go = GameObject.Instantiate(template) as GameObject;
			go.transform.parent = m_infoRoot;
			go.transform.localScale = template.transform.localScale;
			go.transform.localPosition = template.transform.localPosition	;	
			go.transform.localRotation = template.transform.localRotation;
			go.SetActive(true);
			
			icon = new MinimapIcon(go, p_isFriend);
			// The template must have children named "icon" and "bg" that carry UISprite
			// components.
			icon.IconSprite = go.transform.Find("icon").GetComponent<UISprite>();
			icon.GlowSprite = go.transform.Find("bg").GetComponent<UISprite>();
			icon.GlowStartAlpha = icon.GlowSprite.alpha;
			icon.OriginalZ = icon.Icon.transform.localPosition.z;
			icon.VisibilityAlpha = 0.0f;

			m_characterToIcon.Add(p_character, icon);
		}
		else
		{
			icon = m_characterToIcon[p_character];
		}
		
		if (p_isDead)
		{
			// Removing the entry stops UpdateIcons from moving the icon; from here on, the
			// dead-icon list drives it.
			m_characterToIcon.Remove(p_character);			
			
			if (p_isVisible)
			{
				StartCoroutine(DelayedDeathRoutine(icon, 3.0f));
			}
			else
			{
				// No death if they are not shown by the H.U.D.
				Destroy(icon.Icon);
			}
			
			return;
		}
		
		// Unity reports destroyed components as null, so this catches sprites destroyed from
		// outside.
		if (icon.IconSprite == null || icon.GlowSprite == null)
		{
			//sprites are gone. clean up.
			Destroy(icon.Icon);
			m_characterToIcon.Remove(p_character);
			return;
		}
		
		float alpha = 1.0f;
				
		if (p_isVisible)
		{
			// A character more than 0.6 floors away is dimmed. For example, current 0 and
			// character 1 gives 0.45, while 0.5 stays at 1.
			if (Mathf.Abs(m_currentLevel -  p_level) > 0.6f)
			{
				alpha = 0.45f;
			}
			
			// The position only updates while the character is visible, so a hidden icon fades out
			// at its last known spot.
			icon.WorldPosition = p_character.transform.position;
			
			if (p_isFriend)
			{
				// Only friendly icons turn to show their heading.
				icon.Icon.transform.localRotation = TransformDirection(p_character.transform.forward);			
			}
		}
		else
		{
			alpha = 0.0f;
		}
			
		// The step is 0.5/0.15 ≈ 3.33 alpha per second, scaled by frame time.
		icon.VisibilityAlpha = MathTools.IncrementTowards(icon.VisibilityAlpha, alpha, 0.5f/0.15f * Time.deltaTime);
	}
	
	/// <summary>
	/// Swaps in the kill sprite and keeps the icon in m_deadIcons for p_delay seconds, then starts
	/// a fade to zero.
	/// </summary>
	private IEnumerator DelayedDeathRoutine(MinimapIcon p_icon, float p_delay)
	{
		UISprite iconSprite =  TransformTools.GetSame<UISprite>(p_icon.Icon, m_pointTemplate, m_pointIconTemplate);
		iconSprite.spriteName = m_killIcon;
		iconSprite.MakePixelPerfect();
		
		m_deadIcons.Add(p_icon);
		yield return new WaitForSeconds(p_delay);
		
		if (p_icon.IconSprite == null)
		{
			yield break;
		}
		
		SetAlpha(p_icon.IconSprite, 0);
		SetAlpha(p_icon.GlowSprite, 0);
		
		// Destruction waits 1 s so the 0.3 s alpha tween can finish.
		Destroy(p_icon.Icon, 1.0f);
		m_deadIcons.Remove(p_icon);
	}
	
	/// <summary>
	/// Stopping the coroutines would strand icons in m_deadIcons, so they are destroyed and the
	/// list is cleared here.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		
		foreach (MinimapIcon icon in m_deadIcons)
		{
			Destroy(icon.Icon);
		}
		
		m_deadIcons.Clear();
		
		StopAllCoroutines();
	}
	
	/// <summary>
	/// Creates one icon per point name. Owner MFA plays the colour tweens in reverse, SMOKES plays
	/// them forward, and any other owner leaves them as they are.
	/// </summary>
	public void SetCapturePoint(string p_pointName, Vector3 p_position, PointOwner p_owner)
	{	
		if (!m_pointToIcon.ContainsKey(p_pointName))
		{
			GameObject p_point = GameObject.Instantiate(m_pointTemplate) as GameObject;
			p_point.transform.parent = m_infoRoot;
			p_point.transform.localScale = m_pointTemplate.transform.localScale;
			p_point.transform.localPosition = m_pointTemplate.transform.localPosition	;	
			p_point.transform.localRotation = m_pointTemplate.transform.localRotation;
			p_point.SetActive(true);
			
			m_pointToIcon.Add(p_pointName, new MinimapIcon(p_point));
		}

		MinimapIcon icon = m_pointToIcon[p_pointName];
		icon.WorldPosition = p_position;

		UISprite iconSprite =  TransformTools.GetSame<UISprite>(icon.Icon, m_pointTemplate, m_pointIconTemplate);
		// Replaces the last character of the sprite name with the point name. For example,
		// template "flagX" with point "B" gives "flagB".
		iconSprite.spriteName = iconSprite.spriteName.Substring(0, iconSprite.spriteName.Length - 1) + p_pointName;
		
		TweenColor[] tweens = icon.Icon.GetComponentsInChildren<TweenColor>();
		
		for (int j = 0; j < tweens.Length; j++) 
		{	
			if (p_owner == PointOwner.MFA)
			{
				tweens[j].Play(false);
			}
			else if (p_owner == PointOwner.SMOKES)
			{
				tweens[j].Play(true);
			}	
		}
	}
	
	///////////////////////////////////////////////////////////////////////////
	// PRIVATE FUNCTIONS
	///////////////////////////////////////////////////////////////////////////
	
	private void UpdateMapSize()
	{
		// Runs every frame, placing each floor at its scaled origin with its scaled size.
		if (m_levels == null) 
		{
			return;
		}
			
		for (int i = 0; i < m_levels.Length; i++) 
		{
			m_levels[i].transform.localPosition = TransformPosition(WorldOrigin[i]);
			m_levels[i].transform.localScale = WorldScale * MapSizeInWorld[i] * 2.0f;
		}
	}
	private float m_lastScale = -1;
	
	private void UpdateIcons()
	{
		if (m_lastScale != WorldScale)
		{
			m_lastScale = WorldScale;
		}
		
		//update icons
		foreach(MinimapIcon point in m_pointToIcon.Values)
		{
			Vector3 wPos = TransformPosition(point.WorldPosition);
			wPos.z = point.OriginalZ; //this is needed, since we were changing the icon's z to sort
			point.Icon.transform.localPosition = wPos;
			
			//this avoids goal icons from clipping off map
			Vector3 clampedPos = point.Icon.transform.position;
			// Clamping happens in world space against the corner transforms, and the position is
			// only written back when it changed.
			clampedPos.x = Mathf.Clamp(clampedPos.x, m_clampBottomLeft.position.x, m_clampTopRight.position.x);
			clampedPos.y = Mathf.Clamp(clampedPos.y, m_clampBottomLeft.position.y, m_clampTopRight.position.y);
			
			if (clampedPos != point.Icon.transform.position)
			{
				point.Icon.transform.position = clampedPos;
			}
		}
		
		// Applying the inverse of the map's rotation keeps point and kill icons upright on screen
		// while the map turns.
		Quaternion inverseRot = Quaternion.Inverse(m_rotationPivot.localRotation);
		
		//orient point sprites
		foreach(MinimapIcon point in m_pointToIcon.Values)
		{
			point.Icon.transform.localRotation = inverseRot;
		}
		
		//update characters
		foreach(MinimapIcon character in m_characterToIcon.Values)
		{
			Vector3 wPos = TransformPosition(character.WorldPosition);
			// Characters keep their current z, while points restore OriginalZ.
			wPos.z = character.Icon.transform.localPosition.z;
			character.Icon.transform.localPosition = wPos;
			
			DoManualFade(character);
		}
		
		//update dead
		foreach(MinimapIcon icon in m_deadIcons)
		{
			icon.Icon.transform.localRotation = inverseRot;
			
			DoManualFade(icon);
		}
	}
	
	/// <summary>
	/// Alpha is 1 inside the clamp rectangle and falls linearly to 0 over 0.027 world units past
	/// any edge. For example, x 0.0135 left of the left edge gives 1 - 0.5 = 0.5.
	/// </summary>
	private void DoManualFade(MinimapIcon p_icon)
	{
		if (p_icon == null)
		{
			return;
		}
		
		float fadeDistance = 0.027f;
		float alpha = 1.0f;
		float x = p_icon.Icon.transform.position.x;
		float y = p_icon.Icon.transform.position.y;
		
		float x0 = m_clampBottomLeft.position.x;
		float y0 = m_clampBottomLeft.position.y;
		
		float x1 = m_clampTopRight.position.x;
		float y1 = m_clampTopRight.position.y;
		
		alpha = Mathf.Min(alpha, 1.0f + (x - x0) / fadeDistance);
		alpha = Mathf.Min(alpha, 1.0f + (x1 - x) / fadeDistance);
		alpha = Mathf.Min(alpha, 1.0f + (y - y0) / fadeDistance);
		alpha = Mathf.Min(alpha, 1.0f + (y1 - y) / fadeDistance);
		alpha = Mathf.Clamp01(alpha);
		 
		p_icon.IconSprite.alpha = alpha * p_icon.VisibilityAlpha;
		p_icon.GlowSprite.alpha = alpha * p_icon.VisibilityAlpha * p_icon.GlowStartAlpha;
	}
	
	///////////////////////////////////////////////////////////////////////////
	// Test
	///////////////////////////////////////////////////////////////////////////
		
	public bool IsTesting;
	public Team TestTeam;
	public Texture[] TestLevels;
	public float[] TestAngles;
	/// <summary>
	/// One-shot flag: Update clears it after running InitLevels.
	/// </summary>
	public bool DoTestLevels;
	
	public int TestCurrentLevel;
	public Vector3 TestPlayerPosition;
	public Vector3 TestPlayerDirection;
	
	public string TestPointName;
	public Vector3 TestPointPosition;
	public PointOwner TestPointOwner;
	/// <summary>
	/// One-shot flag: Update clears it after running SetCapturePoint.
	/// </summary>
	public bool DoTestPoint;

	///////////////////////////////////////////////////////////////////////////
	// CORE
	///////////////////////////////////////////////////////////////////////////
	
	public void Init()
	{
		// Clones are parented beside their templates, so the templates' parents serve as the
		// roots.
		m_mapRoot = m_levelTemplate.transform.parent;
		m_infoRoot = m_pointTemplate.transform.parent;
		
		// Templates stay hidden, and only the activated clones are shown.
		m_levelTemplate.SetActive(false);
		m_pointTemplate.SetActive(false);
		m_enemyTemplate.SetActive(false);
		m_friendTemplate.SetActive(false);
		
		m_characterToIcon = new Dictionary<GameObject, MinimapIcon>();
		m_pointToIcon = new Dictionary<string, MinimapIcon>();
		m_deadIcons = new List<MinimapIcon>();

		//Test
		if (!IsTesting)
		{
			MapSizeInWorld = new Vector3[10];
			WorldOrigin = new Vector3[10];
		}
	}
	
	private void Update()
	{
		//Test
		if (IsTesting)
		{
			// In test mode, Init runs lazily, and the inspector fields then drive the public API
			// each frame.
			if (m_mapRoot == null)
			{
				Init();
			}
			
			SetTeam(TestTeam);
		
			if (DoTestLevels)
			{
				DoTestLevels = false;
				InitLevels(TestLevels, TestAngles);
			}
		
			SetLevel(TestCurrentLevel);
			SetPlayer(TestPlayerPosition, TestPlayerDirection);	
		
			if (DoTestPoint)
			{
				DoTestPoint = false;
				SetCapturePoint(TestPointName, TestPointPosition, TestPointOwner);
			}
		}
		
		// Both calls run even outside test mode, so Init must already have run.
		UpdateMapSize();
		UpdateIcons();
	}
}
