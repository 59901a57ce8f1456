/*
 * Adapts a camera to screens narrower than the targetWidth:targetHeight ratio. It does this by
 * letterboxing the viewport, widening the field of view or enlarging the orthographic size.
 * LateUpdate recomputes only when the screen aspect changes. On screens at least as wide as the
 * target, it restores the original values captured in Start.
 */
using UnityEngine;

public class UIProportion : MonoBehaviour
{
    public enum ResizeMode
    {
        CameraRect,
        CameraFOV,
        CameraSize
    }


    public ResizeMode Mode;

    float whRatio;
    float hwRatio;
    float targetWidth = 1920;
    float targetHeight = 1020;
    float originalFOV;
    float originalOrthographicSize;
    float screenWidth;
    float screenHeight;
    Rect cameraRect;
    float currentAspect;
    float currentOrthographicSize;
    float currentCameraFOV;
    float aspect;
    Camera currentCamera;

    void Start()
    {
        currentCamera = camera;
        originalOrthographicSize = currentCamera.orthographicSize;
        currentOrthographicSize = originalOrthographicSize;
        originalFOV = currentCamera.fieldOfView;
        cameraRect = new Rect(0f, 0f, 1f, 1f);
        whRatio = targetWidth / targetHeight;
        hwRatio = targetHeight / targetWidth;
        // Starting from an impossible aspect makes the first LateUpdate apply the settings.
        currentAspect = -1f;
    }

    void LateUpdate()
    {
        // FOV mode on an orthographic camera is switched to Rect mode for good.
        if (Mode == ResizeMode.CameraFOV && currentCamera.isOrthoGraphic)
        {
            Debug.LogWarning("UIProportion::Start[" + gameObject.name + "]: Cannot use FOV mode with an orthographic camera. Falling back to Rect mode.");
            Mode = ResizeMode.CameraRect;
        }

        screenWidth = Screen.width;
        screenHeight = Screen.height;
        aspect = screenWidth / screenHeight;

        if (!Mathf.Approximately(currentAspect, aspect))
        {
            currentAspect = aspect;
            currentCameraFOV = originalFOV;
            currentOrthographicSize = originalOrthographicSize;
            cameraRect.height = 1f;
            cameraRect.y = 0f;

            if (aspect < whRatio)
            {
                switch (Mode)
                {
                    case ResizeMode.CameraFOV:
                        // Solves for a vertical FOV whose horizontal extent equals what the
                        // original FOV shows at the target ratio.
                        currentCameraFOV = 2f * Mathf.Atan(whRatio / currentCamera.aspect * Mathf.Tan(originalFOV * .5f * Mathf.Deg2Rad)) * Mathf.Rad2Deg;
                        break;
                    case ResizeMode.CameraRect:
                        // Example: a 1280×1024 screen gives a height of 1280 × 1020/1920 / 1024 ≈
                        // 0.664, centred with y ≈ 0.168.
                        cameraRect.height = (screenWidth * hwRatio) / screenHeight;
                        cameraRect.y = (1f - cameraRect.height) * .5f;
                        break;
                    case ResizeMode.CameraSize:
                        // Grows by the inverse of that same ratio, about 1.51 on the example
                        // screen.
                        currentOrthographicSize = originalOrthographicSize / ((screenWidth * hwRatio) / screenHeight);
                        break;
                }
            }

            currentCamera.rect = cameraRect;
            currentCamera.fieldOfView = currentCameraFOV;
            currentCamera.orthographicSize = currentOrthographicSize;
        }
    }
}
