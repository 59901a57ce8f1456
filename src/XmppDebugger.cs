/*
 * Debug screen that shows the XMPP controller's current status inside the rectangle DebugManager
 * passes in.
 */
using UnityEngine;

public class XmppDebugger : IDebugScreen
{

    #region IDebugScreen implementation

    public void Render(Rect p_area)
    {
        GUILayout.BeginArea(p_area);
        GUILayout.Label("Status: " + GetJabberState());
        GUILayout.EndArea();
    }


    #endregion

    private string GetJabberState()
    {
        // Reads the XmppController singleton again on every render.
        return XmppController.Instance.MyStatus.ToString();
    }
}
