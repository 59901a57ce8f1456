/*
 * Popup that captures a new key for one KeyType. StartPopup records the type and sets both titles.
 * Update polls OptionControls for a released key only after ToggleFinishedAnimation has been
 * called. A key bound to another action opens the conflict view through a simulated press on
 * ChangeBindingButton, and ConfirmChange later applies the stored key. Otherwise the binding is
 * applied at once and the popup closes through a simulated click.
 */
using UnityEngine;

public class KeyBindingPopup : MonoBehaviour 
{
	public 	  	 ControlsView		View;

	public		 GameObject			ChangeBindingButton;

	public		 UILabel			BindingTitle;
	public		 UILabel			ConflictingTitle;

	public		 UILabel			ConflictingKey;

	private		 bool				m_isChangingBinding = false;
	private		 bool				m_animationFinished = false;

	private KeyType m_currentChangingKeyType;

	private	KeyCode m_lastAttemptedChange;

	public void StartPopup(KeyType p_keyType)
	{
		m_currentChangingKeyType = p_keyType;
		m_isChangingBinding = true;

		BindingTitle.text = NGUILocalization.Localize(p_keyType.ToString().ToLower());
		ConflictingTitle.text = NGUILocalization.Localize(p_keyType.ToString().ToLower());
	}
	
	public void ConfirmChange()
	{
		DoChange(m_lastAttemptedChange);
	}

	private void AttemptChange(KeyCode code)
	{
		m_lastAttemptedChange = code;
		m_isChangingBinding = false;
		// Clearing both flags stops polling. Capture resumes only after StartPopup and another
		// ToggleFinishedAnimation call.
		m_animationFinished = false;

		Debug.Log("Attempting change");

		if (CheckExisting(code))
		{
			ConflictingKey.text = NGUILocalization.Localize("key_" + code.ToString().ToLower());

			ConflictingKeyPopup();
		}
		else
		{
			DoChange(code);
			EndPopup();
		}
	}


	private void ConflictingKeyPopup()
	{
		Debug.Log("Sending onclick!");
		ChangeBindingButton.SendMessage("OnPress", true);
	}

	private void DoChange(KeyCode code)
	{
		View.SetCurrentNewBinding(code, m_currentChangingKeyType);
	}

	private bool CheckExisting(KeyCode key)
	{
		// KeyCode.None never counts as a conflict.
		if (key == KeyCode.None)
		{
			return false;
		}

		if (OptionControls.CheckExisting(key) == true)
		{
			return VerifyIfSameKey(key);
		}

		return false;
	}

	public void ToggleFinishedAnimation()
	{
		m_animationFinished = true;
	}

	private bool VerifyIfSameKey(KeyCode key)
	{
		// Pressing the key this action already uses is not a conflict, so it is applied directly.
		if (key == OptionControls.GetKeyCode(m_currentChangingKeyType))
		{
			return false;
		}

		return true;
	}

	private void EndPopup()
	{
		ChangeBindingButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		if (m_isChangingBinding && m_animationFinished)
		{
			KeyCode keyCode = OptionControls.GetCurrentKeyUp();

			if (keyCode != KeyCode.None)
			{
				AttemptChange(keyCode);
			}
		}
	}
}
