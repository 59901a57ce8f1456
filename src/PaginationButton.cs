using UnityEngine;
using System;

public class PaginationButton : MonoBehaviour {
	
	public int Index;
	
	/// <summary>
	/// Occurs when on pagination button click.
	/// </summary>
	public event Action<PaginationButton> onPaginationButtonClick;
	
	/// <summary>
	/// The listener receives the button itself, so one handler can read Index.
	/// </summary>
	void OnClick()
	{
		if (onPaginationButtonClick != null)
			onPaginationButtonClick(this);
	}
	
	/// <summary>
	/// checks if the gameobject has UIButtonMultiTarget, then presses and toggles it.
	/// </summary>
	public void SetClicked(bool isClicked)
	{
		// Does nothing on objects without UIButtonMultiTarget.
		if(GetComponent<UIButtonMultiTarget>() != null)
		{
			GetComponent<UIButtonMultiTarget>().OnPress(true);
			GetComponent<UIButtonMultiTarget>().ActiveToggle();
		}
	}
}
