/*
 * Drives one numbered loadout tab: EnableLoadout swaps between the available and locked buttons,
 * and SetClicked toggles the tab's button components, shows the rename input and raises the click
 * event. Text submitted in the rename field is copied to every name label. Start subscribes to the
 * input's submit event and OnDestroy unsubscribes; m_goInput stays null until Start runs, so
 * before that DeactivateInput and SetClicked leave the input alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadoutNumberButton : MonoBehaviour
{
	public UIButtonMultiTarget	Available			= null;
	public UIButtonMultiTarget	Locked				= null;
	public int					LoadoutIndex		= 0;
	private bool				m_isAvailable				= false;
	private GameObject			m_goInput					= null;
	[SerializeField]
	private GameObject			m_clickToRename		= null;

	public event Action<LoadoutNumberButton> onLoadoutButtonClick;

	public UIInput InputField = null;

	[SerializeField]
	private List<UILabel> m_labels = null;

	public bool IsAvailable
	{
		get{ return m_isAvailable; }
		set{ m_isAvailable = value; }
	}

	private void Start()
	{
		m_goInput = InputField.gameObject;
		// OnLoadoutRename ignores null or empty submissions, so clearing the field keeps the old
		// name.
		InputField.onSubmit += OnLoadoutRename;
	}

	private void OnLoadoutRename( string p_string )
	{
		if( string.IsNullOrEmpty( p_string ) )
		{
			return;
		}
		foreach (var item in m_labels)
		{
			item.text = p_string;
		}

	}

	public void SetLoadoutName( string p_string )
	{
		foreach (var item in m_labels)
		{
			item.text = p_string;
		}
	}

	public void DeactivateInput()
	{
		if( m_goInput != null )
		{
			m_goInput.SetActive( false );
		}

		if( m_clickToRename != null )
		{
			m_clickToRename.SetActive( false );
		}
	}

	public void EnableLoadout( bool p_enable, bool p_enableButton = false )
	{
		// Every enable or disable also hides the rename input and its hint, so only SetClicked
		// shows them.
		DeactivateInput();
		if( p_enable )
		{
			Available.gameObject.SetActive( true );
			if( Locked != null ) Locked.gameObject.SetActive( false );
		}
		else
		{
			Available.gameObject.SetActive( false );
			if( Locked != null )
			{
				Locked.gameObject.SetActive( true );
				// p_enableButton is passed straight through as DisableButton's argument.
				Locked.DisableButton( p_enableButton );
			}
		}
		m_isAvailable = p_enable;
	}

	public void HideButton()
	{
		Available.gameObject.SetActive( false );
		if( Locked != null )
		{
			Locked.gameObject.SetActive( false );
		}
	}

	public void HandleClick()
	{
		if( onLoadoutButtonClick != null )
		{
			onLoadoutButtonClick( this );
		}
	}

	public void SetClicked()
	{
		// The lookups cover this object and its children for both button types, toggling whichever
		// exist.
		if(		GetComponent<UIButtonMultiTarget>() 	!= null ) GetComponent<UIButtonMultiTarget>().ActiveToggle();
		if(		GetComponent<UIButtonOffsetToggle>() 	!= null ) GetComponent<UIButtonOffsetToggle>().ActiveToggle();
		if(		GetComponentInChildren<UIButtonMultiTarget>() 	!= null ) GetComponentInChildren<UIButtonMultiTarget>().ActiveToggle();
		if(		GetComponentInChildren<UIButtonOffsetToggle>() 	!= null ) GetComponentInChildren<UIButtonOffsetToggle>().ActiveToggle();


		if( m_goInput != null )
		{
			m_goInput.SetActive( true );
		}

		if( m_clickToRename != null )
		{
			m_clickToRename.SetActive( true );
		}

		// The event fires last, after the input and hint are shown.
		HandleClick();
	}

	public void ShowBuyEffect()
	{
		var t = transform.Find( "buy_effect" );
		if( t != null )
		{
			t.gameObject.SetActive( true );
		}
	}

	private void OnDestroy()
	{
		InputField.onSubmit -= OnLoadoutRename;
	}
}
