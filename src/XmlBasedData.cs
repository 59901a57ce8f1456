using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;
using UnityEngine;

// Data classes that loads (or intends to load) data from XML files inherit from this scriptable object
public class XmlBasedData : ScriptableObject {
	[HideInInspector]
	public UnityEngine.Object XmlData;	// XML data is a string

	/// <summary>
	/// The base imports nothing and reports success; subclasses override this.
	/// </summary>
	public virtual bool ImportDataFromXml() {
		return true;
	}
	
	/// <summary>
	/// Generates the hashtable from xml.
	/// <para></para>
	/// </summary>
	/// <returns>The hashtable from xml.</returns>
	/// <param name="p_nodeName">XML Node name corresponding to the object's first level in the hierarchy.</param>
	protected Hashtable GenerateHashtableFromXml(string p_nodeName)
	{
		if (XmlData == null)
		{
			return null;
		}
		string str = XmlData.ToString();
		if (string.IsNullOrEmpty(str))
		{
			return null;
		}
		try
		{
			XmlDocument document = new XmlDocument();
			// Without a resolver, external entities and DTDs are not fetched.
			document.XmlResolver = null;
			// Text before the first '<' is dropped; input without '<' makes Substring throw, which
			// is caught below.
			document.LoadXml(str.Substring(str.IndexOf('<')));	//Skip anything before the xml
			// Only the first matching element is used; no match passes null, which gives an empty
			// table.
			return ParseNode(document.DocumentElement.GetElementsByTagName(p_nodeName)[0]);
		}
		catch (Exception exception)
		{
			Debug.LogError("Failed to parse Xml data for the selected weapon.\n"+exception.Message+"\n"+exception.StackTrace);
		}
		return null;
	}

	private Hashtable ParseNode(XmlNode node)
	{
		Hashtable hashtable = new Hashtable();
		if (node == null)
		{
			return hashtable;
		}
		foreach (XmlNode node3 in node.ChildNodes)
		{
			string key = node3.Name;
			object value = null;
			if (node3.HasChildNodes)
			{
				// Several children or a single non-text child become a nested table; a lone text
				// child becomes its string.
				if (node3.ChildNodes.Count > 1)
				{
					value = ParseNode(node3);
				}
				else if (node3.ChildNodes[0].NodeType == XmlNodeType.Text)
				{
					value = node3.ChildNodes[0].Value;
				}
				else
				{
					value = ParseNode(node3);
				}
			}
			else
			{
				// Element nodes have a null Value, so empty tags map to null.
				value = node3.Value;
			}
			// Repeated keys gather tables into a List<Hashtable>; repeated string values are
			// dropped and the first is kept.
			if (hashtable.ContainsKey(key))
			{
				if (hashtable[key] is List<Hashtable> && !(value is string))
				{
					List<Hashtable> list = (List<Hashtable>) hashtable[key];
					list.Add((Hashtable) value);
					hashtable[key] = list;
				}
				else if (hashtable[key] is Hashtable && !(value is string))
				{
					List<Hashtable> list2 = new List<Hashtable>();
					Hashtable item = (Hashtable) hashtable[key];
					list2.Add(item);
					list2.Add((Hashtable) value);
					hashtable[key] = list2;
				}
			}
			else
			{
				hashtable.Add(key, value);
			}
		}
		return hashtable;
	}
}
