/*
 * Button that starts rebinding its KeyType and localizes its child label from the type name in
 * lowercase.
 */
using UnityEngine;

public class KeyBindingButton : MonoBehaviour 
{
	public		 ControlsView		View;
	public		 KeyType 			Type;



	void OnClick()
	{
		View.StartKeyBinding(Type);
	}
	
	void OnEnable()
	{
		this.GetComponentInChildren<UILocalize>().key = Type.ToString().ToLower();
	}

}
