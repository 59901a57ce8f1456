/*
 * Adds deferred trigger calls to the confirmation modal. A request for the single or double
 * confirmation view made while this object is inactive is stored, replayed in OnEnable and then
 * reset to None. Title and content setters are inherited.
 */
using UnityEngine;

public class BuyProcessingModal : BuyConfirmationModal
{
	[SerializeField]
	private GameObject m_callBuyConfirmationDouble;
	[SerializeField]
	private GameObject m_callBuyConfirmationSingle;
	[SerializeField]
	private GameObject m_callModalOut;
	
	private BuyProcessingModal.CallState m_state;
	
	protected override void OnEnable ()
	{
		base.OnEnable ();
		
		// Replays the request stored while inactive. When nothing was stored, the state is None,
		// which matches no case, so nothing is sent.
		CallConfirmation(m_state);
		m_state = BuyProcessingModal.CallState.None;
	}
	
	public void SetChangingRegion()
	{
		SetTitle("changing_region");
		m_singlePurchase.SetNone();
	}
	
	public void CallConfirmationSingle()
	{
		CallConfirmation(BuyProcessingModal.CallState.CallSingle);
	}
	
	public void CallConfirmationDouble()
	{
		CallConfirmation(BuyProcessingModal.CallState.CallDouble);
	}
	
	public void CallOut()
	{
		// Fires only while the screen is visible and the out-trigger object is itself active.
		if(IsVisible && m_callModalOut != null && m_callModalOut.activeSelf)
		{
			m_callModalOut.SendMessage("OnClick");
		}
	}
	
	private void CallConfirmation(BuyProcessingModal.CallState p_state)
	{
		// Checks only this object's own active flag. A later request made while inactive
		// overwrites the stored one, so only the last request is replayed.
		if(!gameObject.activeSelf)
		{
			m_state = p_state;
			return;
		}
		
		switch(p_state)
		{
			case(BuyProcessingModal.CallState.CallDouble):
				m_callBuyConfirmationDouble.SendMessage("OnClick");
			break;
			case(BuyProcessingModal.CallState.CallSingle):
				m_callBuyConfirmationSingle.SendMessage("OnClick");
			break;
		}
	}
	
	private enum CallState
	{
		None,
		CallSingle,
		CallDouble
	}
}
