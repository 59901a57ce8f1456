using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The form fields of one platform web call, sent by RapiExecutor as the POST body. A field added twice
/// keeps the last value.
/// </summary>
public class RapiExecutorData
{
	private Dictionary<string, string> m_fields = new Dictionary<string, string>();

	public void AddField(string p_name, string p_value)
	{
		m_fields[p_name] = p_value;
	}

	public void AddField(string p_name, int p_value)
	{
		m_fields[p_name] = p_value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A copy of the fields, in the order they were added.
	/// </summary>
	public Dictionary<string, string> ListFields()
	{
		return new Dictionary<string, string>(m_fields);
	}
}
