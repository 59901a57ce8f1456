/*
 * When clicked, tells the assigned SoldierViewer to change skin colors, passing the BlueSkin flag.
 */
using UnityEngine;

public class ChangeSkinColorButton : MonoBehaviour 
{
	public SoldierViewer SoldierViewerControl;
	public bool BlueSkin;
	
	private void OnClick()
	{
		SoldierViewerControl.ChangeSkinColors(BlueSkin);
	}
}
