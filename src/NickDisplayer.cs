/*
 * Holds the settings for showing a name as floating text: how far away it shows, how fast it
 * fades, and whether it always shows.
 */
using UnityEngine;

public class NickDisplayer : MonoBehaviour {

	private TextMesh textMesh;
	private Transform stageCamera;

	public float displayDistance = 15f;
	private float alphaColor;
	public float displaySpeed = 1f;
	public bool displayAtAllAtimes = true;

	private void Update () {
	}

	public void SetName(string text, Color color) {
	}
	
}
