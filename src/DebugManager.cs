/*
 * Toggles a full-screen IMGUI debug overlay with keypad 0. The overlay has a 100-pixel column of
 * buttons, one per registered screen, and draws the selected screen to the right of that column.
 * Screens are kept in a dictionary keyed by their button label, and Start registers only "Xmpp".
 * The selected key is kept while the overlay is hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugManager : MonoBehaviour
{
    private bool m_visible = false;

    private Dictionary<string, IDebugScreen> m_debugScreens;
    private string m_currentScreen;

    private Rect m_menuDrawRect;
    private Rect m_screenDrawRect;
	
	void Start ()
	{
        m_debugScreens = new Dictionary<string, IDebugScreen>();
        m_debugScreens.Add("Xmpp", new XmppDebugger());

        m_menuDrawRect = new Rect(10, 10, 0, 0);
        // The widths are zero here. OnGUI sets the real sizes on every call.
        m_screenDrawRect = new Rect(m_menuDrawRect.x + m_menuDrawRect.width, m_menuDrawRect.y, 0, 0);
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Keypad0))
        {
            m_visible = !m_visible;
        } 
    }

    void OnGUI()
    {
        if (!m_visible)
            return;

        GUI.Box(new Rect(10, 10, Screen.width - 20, Screen.height - 20), string.Empty);

        m_menuDrawRect.width = 100;
        // Subtracting twice the x offset leaves a 10-pixel margin at the top and bottom, which
        // lines up with the background box.
        m_menuDrawRect.height = Screen.height - 2*m_menuDrawRect.x;
        GUILayout.BeginArea(m_menuDrawRect);

        GUILayout.BeginVertical();
        foreach (var debugScreen in m_debugScreens)
        {
            if (GUILayout.Button(debugScreen.Key))
            {
                m_currentScreen = debugScreen.Key;
            }
        }
        GUILayout.EndVertical();

        GUILayout.EndArea();

        // On a 1920x1080 screen this gives x=120, width 1920-100-20-10=1790 and height 1060. The
        // area therefore ends at 1910, the right edge of the box.
        m_screenDrawRect.x = m_menuDrawRect.x + m_menuDrawRect.width + 10;
        m_screenDrawRect.width = Screen.width - m_menuDrawRect.width - 2 * m_menuDrawRect.x - 10;
        m_screenDrawRect.height = Screen.height - 2 * m_screenDrawRect.y;

        // The right-hand area stays empty until a button has been clicked.
        if (!string.IsNullOrEmpty(m_currentScreen) && m_debugScreens.ContainsKey(m_currentScreen))
        {
            Debug.Log("Draw: " + m_currentScreen + " " + m_screenDrawRect);
            m_debugScreens[m_currentScreen].Render(m_screenDrawRect);
        }
    }
}
