/*
 * Continue passes straight to FirstMatchController.Complete.
 */
using UnityEngine;

public class FirstMatchView : BallisticScreen
{
	protected FirstMatchController m_controller
	{
		get
		{
			return base.m_controller as FirstMatchController;
		}
	}
	
	public void Continue()
	{
		m_controller.Complete();
	}
}
