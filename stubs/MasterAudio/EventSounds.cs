// Stand-in for Master Audio (DarkTonic): EventSounds, the component that plays sounds on named events. It plays nothing; it keeps the events it gets.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives named sound events (sent by SendMessage "ReceiveEvent") and keeps their names.
/// </summary>
public class EventSounds : MonoBehaviour
{
	private List<string> m_receivedEvents = new List<string>();

	/// <summary>
	/// The event names received so far, oldest first.
	/// </summary>
	public List<string> ReceivedEvents
	{
		get { return m_receivedEvents; }
	}

	private void ReceiveEvent(string p_eventName)
	{
		m_receivedEvents.Add(p_eventName);
	}
}
