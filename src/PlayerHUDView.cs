/*
 * Drives the player's in-match HUD: ammo, clip, grenades, health and armor readouts, equipment
 * icons and team colouring. Callers push values through the Set methods, and the numeric ones all
 * go through SetDataValue. SetDataValue updates the number labels, zero-padded shadow digits, a
 * bar scaled to the value's share of its maximum, gradient colours and a low-value warning. Show
 * opens the call-in that matches the current game mode. LateUpdate sets the ammo panel's
 * static-widget flag from a frame counter, which SetDataValue resets whenever any value's text
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

public class PlayerHUDView : BallisticScreen
{
	[Serializable]
	public class CallInPairing
	{
		/// <summary>
		/// Call-in object to open when the current game mode appears in GameModes.
		/// </summary>
		public GameObject	CallIn;
		public List<GameModeType>	GameModes;
	}

	[Serializable]
	public class HUDValue
	{
		public UILabel		Value;
		public UILabel		Glow;
		public UILabel		Shadow;
		public Transform	Bar;
		public List<TweenColor>		ColorGradient;
		public GameObject	CriticalWarning;
		/// <summary>
		/// Share of the maximum below which CriticalWarning is shown.
		/// </summary>
		public float		CriticalThreshold;
		/// <summary>
		/// Digit width that the Shadow label pads to with zeros.
		/// </summary>
		public int			NumDigits;
	}

	[Serializable]
	public class HUDEquipment
	{
		public GameObject	Group;
		public UISprite		Icon;
	}

	[SerializeField]
	private List<CallInPairing>	m_callIns;

	[SerializeField]
	private HUDValue	Ammo;
	[SerializeField]
	private HUDValue	Clip;
	[SerializeField]
	private UILabel		m_clipSlash;
	[SerializeField]
	private UISprite	m_bulletIcon;
	[SerializeField]
	private UISprite	m_bulletGlow;
	[SerializeField]
	private HUDValue	Grenades;
	[SerializeField]
	private HUDValue	Health;
	[SerializeField]
	private HUDValue	Armor;
	[SerializeField]
	private List<GameObject>	m_armorBarElements;

	/// <summary>
	/// Frames since a HUD value's text last changed; SetDataValue resets it and LateUpdate advances
	/// it.
	/// </summary>
	private int m_changedFrameCount;

	[SerializeField]
	private List<HUDEquipment>	Equipment;

	[SerializeField]
	private List<UITweener>		TeamTweens;

	protected new PlayerHUDController	m_controller
	{
		get { return base.m_controller as PlayerHUDController; }
	}

	public bool IsTesting;
	public int TestAmmo;
	public int TestClip;
	public int TestGrenades;
	public int TestHealth;
	public int TestArmor;
	public ArmorType			TestArmorType;
	public AmmoType				TestAmmoType;
	public HeroGear				TestGearType;
	public Team					TestTeam;

	public override void Show ()
	{
		// Opens the first call-in whose GameModes list contains the current mode by sending it
		// OnClick, skipping entries with no list. The fallback uses the first entry, so m_callIns
		// needs at least one.
		bool found = false;
		foreach ( CallInPairing pair in m_callIns )
		{
			if ( pair.GameModes == null )
				continue;
			if ( pair.GameModes.Contains( GameController.gameModeType ) )
			{
				pair.CallIn.SendMessage("OnClick");
				found = true;
				break;
			}
		}
		if ( !found )
		{
			Debug.LogWarning ("[PlayerHUDView::Show] No call-in defined for game mode " + GameController.gameModeType + ", defaulting to first");
			m_callIns[0].CallIn.SendMessage("OnClick");
		}
	}

	public override void Hide ()
	{
	    base.Hide();
		// Hiding also resets the CP mode HUD held by the application's UI.
		QCApplication.Instance.UI.CPModeHUD.Reset();
	}


	public void EnableAmmoNumbers( bool p_value )
	{
		Ammo.Value.enabled = p_value;
		Ammo.Glow.enabled = p_value;
		Clip.Value.enabled = p_value;
		Clip.Glow.enabled = p_value;
		m_bulletIcon.enabled = p_value;
		m_bulletGlow.enabled = p_value;
		m_clipSlash.enabled = p_value;
	}

	void SetDataValue( HUDValue p_data, int p_value, int p_maxValue = -1 )
	{
		string text = p_value.ToString();

		if ( p_data.Value )
		{
			if ( p_data.Value.text != text )
				m_changedFrameCount = 0;
			p_data.Value.text = text;
		}
		if ( p_data.Glow )
		{
			p_data.Glow.text = text;
		}
		if ( p_data.Shadow )
		{
			StringBuilder sb = new StringBuilder ();
			// Pads with zeros up to NumDigits. Example: NumDigits 3 and value 7 give a shadow of
			// 00; a value as wide as NumDigits or wider gives an empty string.
			for ( int i = 0; i < ( p_data.NumDigits - text.Length ); ++i )
				sb.Append("0");
			p_data.Shadow.text = sb.ToString();
		}

		float barScale = 0.0f;
		// Values set without a maximum, such as ammo, clip and grenades, keep a zero share.
		// Example: health 30 of 100 gives 0.3.
		if ( p_maxValue > 0 )
			barScale = ( p_value / (float)p_maxValue );
		// There's weird bug that doesn't show the warning-red state of the armor bar if
		// the armor is at absolutely zero, so we'll bump it a bit:
		barScale = Mathf.Max (barScale, 0.0001f);
		if ( p_data.Bar )
		{
			Vector3 scale = p_data.Bar.localScale;
			scale.x = barScale;
			p_data.Bar.localScale = scale;
		}
		if ( p_data.ColorGradient != null )
		{
			foreach( TweenColor tweenColour in p_data.ColorGradient )
			{
				// Blends toward the tween's to colour as the share drops; a share of 0.3 sits 70
				// percent of the way from from to to.
				tweenColour.GetComponent<UISprite>().color = Color.Lerp( tweenColour.from, tweenColour.to, 1.0f - barScale );
			}
		}
		if ( p_data.CriticalWarning != null )
		{
			// Because the share is floored above zero, the warning shows whenever the share is
			// below CriticalThreshold, including at zero.
			p_data.CriticalWarning.SetActive( barScale > 0.0f && barScale < p_data.CriticalThreshold );
		}

	}

	public void SetAmmo( int p_ammo )
	{
		SetDataValue( Ammo, p_ammo );
	}

	public void SetClip( int p_clip )
	{
		SetDataValue( Clip, p_clip );
	}

	public void SetGrenades( int p_grenades )
	{
		SetDataValue( Grenades, p_grenades );
	}

	public void SetHealth( int p_health, int p_maxHealth )
	{
		SetDataValue( Health, p_health, p_maxHealth );
	}

	public void SetArmor( int p_armor, int p_maxArmor )
	{
		SetDataValue( Armor, p_armor, p_maxArmor );
	}

	/// <summary>
	/// Slots fill from index 0 in this order: armour, ammo, special gear. Any slots left over are
	/// hidden. The sprite name is the enum member's name. Equipment needs one slot per value that
	/// is not the empty one (NoArmor, Common ammo, NoGear).
	/// </summary>
	public void SetEquipment( ArmorType p_armorType, AmmoType p_ammoType, HeroGear p_specialGear )
	{
		int index = 0;

		if ( p_armorType != ArmorType.NoArmor )
		{
			Equipment[index].Group.SetActive( true );
			Equipment[index].Icon.spriteName = p_armorType.ToString();
			Equipment[index].Icon.MakePixelPerfect();
			index++;
		}
		if ( p_ammoType != AmmoType.Common )
		{
			Equipment[index].Group.SetActive( true );
			Equipment[index].Icon.spriteName = p_ammoType.ToString();
			Equipment[index].Icon.MakePixelPerfect();
			index++;
		}
		if ( p_specialGear != HeroGear.NoGear )
		{
			Equipment[index].Group.SetActive( true );
			Equipment[index].Icon.spriteName = p_specialGear.ToString();
			Equipment[index].Icon.MakePixelPerfect();
			index++;
		}

		for ( ; index < Equipment.Count; ++index )
		{
			Equipment[index].Group.SetActive( false );
		}
	}

	public void SetArmorInfoVisible( bool p_isVisible  )
	{
		foreach( GameObject armorUIElement in m_armorBarElements )
		{
			foreach( TweenColor tweenColour in armorUIElement.GetComponents<TweenColor>() )
			{
				// Group 0 tweens run while armor info is visible, and group 1 tweens run while it
				// is hidden.
				if( tweenColour.tweenGroup == 0 )
				{
					tweenColour.enabled = p_isVisible;
				}
				if( tweenColour.tweenGroup == 1 )
				{
					tweenColour.enabled = !p_isVisible;
				}
			}
		}
	}

	public void SetTeam( Team p_team )
	{
		foreach ( UITweener tween in TeamTweens )
		{
			// Every team tween plays backward for MFA and forward for any other team.
			if ( p_team == Team.MFA  )
			{
				tween.Play (false);
			}
			else
			{
				tween.Play(true);
			}
		}
	}

	protected override void Awake()
	{
		base.Awake ();

		// With no team tweens assigned, every UITweener on active children is used, except the
		// health gradient ones, whose colours SetDataValue sets directly.
		if ( TeamTweens == null || TeamTweens.Count == 0 )
		{
			TeamTweens = new List<UITweener>(GetComponentsInChildren<UITweener>() );
			foreach ( TweenColor tweenColour in Health.ColorGradient )
			{
				if ( TeamTweens.Contains ( tweenColour ) )
				{
					TeamTweens.Remove( tweenColour );
				}
			}

		}
	}

	void Update()
	{
		if ( IsTesting )
		{
			SetAmmo (TestAmmo);
			SetClip (TestClip);
			SetGrenades (TestGrenades);
			// The test maxima are two and three times the values, giving bars at one half and one
			// third.
			SetHealth (TestHealth, TestHealth*2);
			SetArmor (TestArmor, TestArmor * 3);
			SetEquipment (TestArmorType, TestAmmoType, TestGearType);
			SetTeam (TestTeam);
		}
	}

	void LateUpdate()
	{
		// After a text change resets the count, frames 1 to 5 mark the panel's widgets static.
		// Frame 6 marks them non-static once and jumps the count to -99999, after which the static
		// branch runs every frame until the next change. Both steps apply only while the ammo
		// label is enabled.
		m_changedFrameCount++;
		if ( m_changedFrameCount > 5 )
		{
			m_changedFrameCount = -99999;
			if ( Ammo.Value.enabled )
			{
				Ammo.Value.panel.widgetsAreStatic = false;
			}
		}
		else
		{
			if ( Ammo.Value.enabled )
			{
				Ammo.Value.panel.widgetsAreStatic = true;
			}
		}
	}
}
