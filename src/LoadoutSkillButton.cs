/*
 * Shows a loadout skill slot in one of three states by switching between a Selected button and a
 * Locked button, whose "lock" child is shown only in the Locked state, and then sets every icon
 * sprite to AssetName. Clicks from either button raise onLoadoutSkillButtonClick only when the
 * clicked button's toggle is active. Start subscribes to both buttons; the public Destroy method
 * unsubscribes and is a plain method that Unity does not invoke on its own.
 */
using System;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero.skill;

public class LoadoutSkillButton : MonoBehaviour
{
	public enum State
	{
		None = -1,
		Selected,
		Available,
		Locked
	}

	public UIButtonMultiTarget	Selected		= null;
	public UIButtonMultiTarget	Locked			= null;
	public UISprite[]			IconMaterial	= null;
	public int					SkillIndex;
	private string				m_assetName;
	private HeroSkill			m_skillId;
	private int					m_listIndex;
	private int					m_skillCost;
	/// <summary>
	/// Holds the last state given to SetStatus; before any call it is the default value zero, which
	/// is Selected, not None.
	/// </summary>
	private State				m_status;

	public event Action<LoadoutSkillButton> onLoadoutSkillButtonClick;

	public string AssetName
	{
		get	{ return m_assetName; }
		set	{ m_assetName = value; }
	}

	public HeroSkill SkillId
	{
		get	{ return m_skillId; }
		set	{ m_skillId = value; }
	}

	public int ListIndex
	{
		get	{ return m_listIndex; }
		set	{ m_listIndex = value; }
	}

	public int SkillCost
	{
		get	{ return m_skillCost; }
		set	{ m_skillCost = value; }
	}

	public void Start()
	{
		Selected.OnClickEvent += HandleClick;
		Locked.OnClickEvent += HandleClick;
	}

	public void Destroy()
	{
		Selected.OnClickEvent -= HandleClick;
		Locked.OnClickEvent -= HandleClick;
	}

	private void HandleClick( UIButtonColorMultiTarget p_button )
	{
		if( p_button.IsToggleActive && onLoadoutSkillButtonClick != null )
		{
			onLoadoutSkillButtonClick( this );
		}
	}

	public void SetStatus( State p_state )
	{
		switch( p_state )
		{
		case State.Selected:
			Selected.gameObject.SetActive( true );
			Locked.gameObject.SetActive( false );
			break;
		case State.Available:
			Selected.gameObject.SetActive( false );
			Locked.gameObject.SetActive( true );
			// Available and Locked show the same Locked button and differ only in whether its
			// "lock" child is visible.
			Transform t = Locked.transform.FindChild( "lock" );
			if( t != null )
			{
				t.gameObject.SetActive( false );
			}
			break;
		case State.Locked:
			Selected.gameObject.SetActive( false );
			Locked.gameObject.SetActive( true );
			t = Locked.transform.FindChild( "lock" );
			if( t != null )
			{
				t.gameObject.SetActive( true );
			}
			break;
		}
		m_status = p_state;
		// Runs for any state, including None, which matches no case and leaves both buttons as
		// they were; AssetName must already be set.
		for( int i = 0; i < IconMaterial.Length; ++i )
		{
			IconMaterial[i].spriteName = AssetName;
			IconMaterial[i].MakePixelPerfect();
		}
	}

	public State GetStatus()
	{
		return m_status;
	}
}
