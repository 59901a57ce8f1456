/*
 * Owns the kill cam and the cut-scene camera and switches between them. Start finds the cut-scene
 * camera and, when a KillCam is assigned, hides the kill cam and shows the cut-scene view.
 * ShowKillCam and HideKillCam then toggle the two views, and HideKillCam also brings back the
 * spawn screen while the local game client is not spawned.
 */
using UnityEngine;

public class CameraSystem: SingletonBehaviour<CameraSystem>
{
    public KillCam KillCam = null;

    private CameraSystem()
    {
    }

    public GameObject CutSceneCamera
    {
        get;
        private set;
    }

    private void Start()
    {
        CutSceneCamera = GameObject.FindGameObjectWithTag("cutSceneCamera");
        // Falls back to a lookup by object name when no object carries the tag.
        if (CutSceneCamera == null)
        {
            CutSceneCamera = GameObject.Find("CutSceneCamera");
        }

        if(KillCam == null)
            return;

        KillCam.gameObject.SetActive(false);

        ShowCutSceneCam(true);
    }

    public void ShowCutSceneCam(bool p_show)
    {
        if(CutSceneCamera == null)
            return;
        
        CutSceneCamera.SetActive(p_show);
    }

    public void ShowKillCam(Transform p_killer)
    {
		KillCam.gameObject.SetActive(true);
		KillCam.SetTarget(p_killer);
        ShowCutSceneCam(false);
    }

    public void HideKillCam()
    {
		KillCam.gameObject.SetActive(false);
        
        QCApplication.Instance.UI.KillCam.HideKillCam();

        if(!com.branevia.platform.UserProfile.LocalGameClient.spawned)
        {
            ShowCutSceneCam(true);
            QCApplication.Instance.GameScreens.DisplaySpawnScreen(false, 0);
        }
    }
}
