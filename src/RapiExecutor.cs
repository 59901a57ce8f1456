using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// One platform web call. Execute sends the prepared fields to the endpoint through WWW (a POST of the
/// fields, or a plain GET when there are none); once the reply is in, the OnComplete listeners get it as
/// JSON, or null when the call failed or the reply is not JSON. One instance per call, on its own
/// GameObject, which it destroys once done.
/// </summary>
public class RapiExecutor : MonoBehaviour
{
	private string m_endpoint;
	private RapiExecutorData m_data;
	private WWW m_connection;

	public event Action<JsonData, RapiExecutor> OnComplete;

	/// <summary>
	/// The full address the call goes to (base URL plus service path).
	/// </summary>
	public string Endpoint
	{
		get { return m_endpoint; }
	}

	/// <summary>
	/// The fields sent, null for a call without fields.
	/// </summary>
	public RapiExecutorData RawData
	{
		get { return m_data; }
	}

	public void Prepare(string p_endpoint, RapiExecutorData p_data)
	{
		m_endpoint = p_endpoint;
		m_data = p_data;
	}

	public void Execute()
	{
		if (m_data == null)
		{
			m_connection = new WWW(m_endpoint);
			return;
		}

		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> field in m_data.ListFields())
		{
			form.AddField(field.Key, field.Value);
		}
		m_connection = new WWW(m_endpoint, form);
	}

	private void Update()
	{
		if (m_connection == null || !m_connection.isDone)
		{
			return;
		}

		JsonData reply = ReadReply();
		m_connection.Dispose();
		m_connection = null;
		// Destroyed first: the destruction takes effect at the end of the frame, even if a listener throws.
		Destroy(gameObject);

		if (OnComplete != null)
		{
			OnComplete(reply, this);
		}
	}

	private JsonData ReadReply()
	{
		// The query string is left out of the log, as GET calls carry the access token there.
		string service = m_endpoint.Split('?')[0];
		if (!string.IsNullOrEmpty(m_connection.error))
		{
			Debug.LogWarning("RapiExecutor: call to " + service + " failed (" + m_connection.error + ").");
			return null;
		}

		string text = m_connection.text;
		if (string.IsNullOrEmpty(text))
		{
			Debug.LogWarning("RapiExecutor: call to " + service + " got an empty reply.");
			return null;
		}

		try
		{
			return JsonMapper.ToObject(text);
		}
		catch (JsonException ex)
		{
			Debug.LogWarning("RapiExecutor: call to " + service + " got a reply that is not JSON (" + ex.Message + ").");
			return null;
		}
	}

	#region Multiton

	private static int m_executorCount = 0;
	private static GameObject m_executorContainer;

	/// <summary>
	/// Each call makes a new executor on its own GameObject, under a shared container kept across scene
	/// loads.
	/// </summary>
	public static RapiExecutor GetExecutor()
	{
		if (m_executorContainer == null)
		{
			m_executorContainer = new GameObject("RapiExecutorContainer");
			DontDestroyOnLoad(m_executorContainer);
		}

		GameObject executorObject = new GameObject("RapiExecutor_" + m_executorCount);
		m_executorCount++;
		executorObject.transform.parent = m_executorContainer.transform;

		return executorObject.AddComponent<RapiExecutor>();
	}

	#endregion
}
