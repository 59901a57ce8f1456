/*
 * Copies an alpha value onto this object's own UIWidget, or onto its UIPanel if there is no
 * widget. The value comes from WidgetReference, or from PanelReference when no widget is set. This
 * also runs in the editor. The sentinel -1 means no source was set, so nothing is copied.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UICopyAlpha : MonoBehaviour
{
	public UIPanel	 	PanelReference;
	public UIWidget 	WidgetReference;
	
	private UIPanel 	m_panel;
	private UIWidget 	m_widget;
	
	private float 		m_lastAlpha = -1;
	
	private void Awake()
	{
		m_panel = GetComponent<UIPanel>();
		m_widget = GetComponent<UIWidget>();
	}
	
	private void Update()
	{
		float alpha = -1;
		if(WidgetReference)
		{
			alpha = WidgetReference.alpha;
		}
		else if(PanelReference)
		{
			alpha = PanelReference.alpha;
		}
		
		if(alpha >= 0 && alpha != m_lastAlpha)
		{
			if(m_widget != null)
			{
				m_widget.alpha = alpha;
			}
			else if(m_panel != null)
			{
				m_panel.alpha = alpha;
			}
		}
	}
}
