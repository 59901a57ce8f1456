/*
 * On F9, saves a triple-resolution PNG named after a counter and skips names that already exist.
 * The counter increments first, so the first name tried is screenshot2.png.
 */
using UnityEngine;

public class TakeScreenshot : MonoBehaviour
{
    private int screenshotCount = 1;

    private void Update()
    {
        if (Input.GetKeyDown("f9"))
        {
            string name;
            do
            {

                screenshotCount++;
                name = "screenshot" + screenshotCount + ".png";
            } while (System.IO.File.Exists(name));

            Application.CaptureScreenshot(name, 3);
        }
    }
}
