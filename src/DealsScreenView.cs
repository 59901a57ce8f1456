/*
 * Screen view whose only member narrows the base controller to its type.
 */
using UnityEngine;

public class DealsScreenView : BallisticScreen 
{
	protected DealsScreenController m_controller
    {
        get { return base.m_controller as DealsScreenController; }
    }
}
