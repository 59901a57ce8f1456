/*
 * Exposes main menu marker objects through a static instance; whichever instance woke last is the
 * one stored.
 */
using UnityEngine;

public class MainMenuMarkers : MonoBehaviour {
	
	public static MainMenuMarkers instance;
	public GameObject perkMarker;
	public GameObject bodyMarker;
	public GameObject accessoryMarker;
	public GameObject weaponMarker;
    public GameObject bellyButton;

	void Awake() {
		instance = this;
	}
}
