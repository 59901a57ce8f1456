/*
 * Forwards texture loading progress to the map loading screen each frame; at 1 or more it hides
 * the loading screen and destroys itself.
 */
using UnityEngine;

public class SubstancePrecache : MonoBehaviour
{
    public LoadTextures LoadTextures;

	private void Update ()
    {
        if (QCApplication.Instance.UI.MapLoading != null)
        {
            QCApplication.Instance.UI.MapLoading.SetTextureLoadingProgress(LoadTextures.LoadPercentage);

            if (LoadTextures.LoadPercentage >= 1)
            {
                QCApplication.Instance.GameScreens.HideLoadingScreen();
                Destroy(gameObject);

            }
        }

    }
}
