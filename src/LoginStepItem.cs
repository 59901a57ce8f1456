/*
 * Shows one login step: sets the label's localization key and shows the check icon, the rotating
 * icon or neither, according to the icon state; any other state value leaves both icons unchanged.
 */
using UnityEngine;

public class LoginStepItem : MonoBehaviour
{
	public enum IconState
	{
		NONE,
		CHECK,
		ROTATE
	}

	public UILocalize	LocalizationLabel;
	public GameObject	CheckIcon;
	public GameObject	RotateIcon;

	public void Refresh(string p_textKey, IconState p_iconState) 
	{
		LocalizationLabel.key = p_textKey;

		if(p_iconState == IconState.NONE)
		{
			CheckIcon.SetActive(false);
			RotateIcon.SetActive(false);
		}
		else if(p_iconState == IconState.CHECK)
		{
			CheckIcon.SetActive(true);
			RotateIcon.SetActive(false);
		}
		else if(p_iconState == IconState.ROTATE)
		{
			CheckIcon.SetActive(false);
			RotateIcon.SetActive(true);
		}
	}
}
