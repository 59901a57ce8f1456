using UnityEngine;

public class MoviePlay : MonoBehaviour {

  public MovieTexture movTexture;

	// Use this for initialization
	void Start () {
    // Shows the movie on this object's own material, then starts playback once.
    renderer.material.mainTexture = movTexture;
    movTexture.Play();
	}
}
