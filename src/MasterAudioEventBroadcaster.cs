using System.Collections.Generic;
using UnityEngine;

public class MasterAudioEventBroadcaster : MonoBehaviour
{
	private HashSet<GameObject> m_eventSounds;

	/// <summary>
	/// Children are collected once, including inactive ones; EventSounds added later are not
	/// reached.
	/// </summary>
	private void Awake ()
	{
		m_eventSounds = new HashSet<GameObject>();
		var eventSoundsList = GetComponentsInChildren<EventSounds>( true );

		foreach ( EventSounds eventSound in eventSoundsList )
		{
			m_eventSounds.Add( eventSound.gameObject );
		}
	}

	/// <summary>
	/// Sends the named event to every EventSounds object found among the children
	/// </summary>
	/// <param name="p_eventName">Name of the event to raise.</param>
	public void RaiseSoundEvent( string p_eventName )
	{
		foreach ( var eventSounds in m_eventSounds )
		{
			// Goes through SendMessage by name, so the receiver method must stay named
			// ReceiveEvent.
			eventSounds.SendMessage( "ReceiveEvent", p_eventName );
		}
	}
}
