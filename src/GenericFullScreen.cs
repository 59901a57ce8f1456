using UnityEngine;

public class GenericFullScreen : MonoBehaviour
{
    public bool UseGameSettings = false;

    // Key to toggle this
    public KeyCode KeyToToggle;

    private void Update ()
    {
        // Toggle if the settings says so OR if the custom key is pressed.
	    if ((UseGameSettings && OptionControls.GetKeyDown(KeyType.ToggleFullscreen)) || Input.GetKeyDown(KeyToToggle))
        {
            // Go fullscreen
            if (!Screen.fullScreen)
            {
                // In windowed mode currentResolution is the desktop resolution, so fullscreen uses
                // the native size.
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            }
            else // go windowed.
            {
                // Leaves fullscreen and keeps the current resolution.
                Screen.fullScreen = false;
            }
        }
	}
}
