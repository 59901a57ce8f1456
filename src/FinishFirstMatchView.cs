/*
 * View whose Continue action reports completion to its FinishFirstMatchController.
 */
using UnityEngine;

public class FinishFirstMatchView : BallisticScreen
{
	protected FinishFirstMatchController m_controller
	{
		get
		{
			return base.m_controller as FinishFirstMatchController;
		}
	}
	
	public void Continue()
	{
		m_controller.Complete();
	}
}
