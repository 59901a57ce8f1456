using UnityEngine;

/// <summary>
/// Weapon purchase screen whose only member downcasts the base controller.
/// </summary>
public class BuyWeaponModal : BallisticScreen {
	
	private PurchaseModalController m_controller
	{
		get
		{
			return base.m_controller as PurchaseModalController;
		}
	}
}
