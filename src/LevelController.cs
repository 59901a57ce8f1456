/*
 * Handles global keys once the level intro animation has stopped: F toggles fullscreen at the
 * monitor's current resolution, and keypad Enter locks the cursor. Other scripts reach it through
 * the static instance set in Awake.
 */
using UnityEngine;

public class LevelController : MonoBehaviour {

    public static LevelController instance;

    public Animation LevelIntro;

    void Awake()
    {
        instance = this;
    }

	// Update is called once per frame
	void Update () {

        if (LevelIntro.isPlaying)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            ToggleFullscreen();
        }

        if (Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (!Screen.lockCursor)
            {
                Screen.lockCursor = true;
            }
        }
	}

    public void ToggleFullscreen()
    {
        // Clears the player's reload flag through the PlayerController static instance, which must
        // exist by then, before the display mode switches.
        if (PlayerController.instance.isReloading)
        {
            PlayerController.instance.isReloading = false;
        }
        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, !Screen.fullScreen);
    }
}
