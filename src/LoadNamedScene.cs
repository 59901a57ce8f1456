/*
 * Starts loading the configured scene asynchronously as soon as this object starts.
 */
using UnityEngine;

public class LoadNamedScene : MonoBehaviour {

	public string sceneName;
	
	void Start () {
		Application.LoadLevelAsync(sceneName);
	}
}
