/*
 * Component that downloads the message-of-the-day document once, hands the outcome to the
 * listener, and then destroys its own GameObject. It survives scene loads so the download can
 * finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageOfTheDayHelper : MonoBehaviour
{
	private void Start()
	{
		GameObject.DontDestroyOnLoad(base.gameObject);
	}
	
	public void Load(MessageOfTheDayParser.MessageOfTheDayLoaderEvent listener, MessageOfTheDayParser.MessageOfTheDayReceived receiver)
	{
		// Without a listener nobody could receive the result, so the object removes itself without
		// starting a request.
		if(listener == null)
		{
			Destroy(base.gameObject);
			return;
		}
		base.StartCoroutine(LoadData(listener, receiver));
	}
	
	private IEnumerator LoadData(MessageOfTheDayParser.MessageOfTheDayLoaderEvent listener, MessageOfTheDayParser.MessageOfTheDayReceived receiver)
	{
		var con = new WWW("http://motd.example/message_of_the_day.xml");
		yield return con;

		// Every branch calls the listener before cleanup. On failure the listener gets the error
		// text or null, with the flag set to false.
		if(con.isDone)
		{
			if(string.IsNullOrEmpty(con.error))
			{
				listener(con.text, true, receiver);
			}
			else
			{
				listener(con.error, false, receiver);
			}
		}
		else
		{
			listener(null, false, receiver);
		}
		con.Dispose();
		con = null;
		Destroy(base.gameObject);
	}
	
}
