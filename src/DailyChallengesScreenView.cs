/*
 * Screen view whose only member narrows the base controller to its type.
 */
using UnityEngine;

public class DailyChallengesScreenView : BallisticScreen 
{
	protected DailyChallengesScreenController m_controller
    {
        get { return base.m_controller as DailyChallengesScreenController; }
    }
}
