/*
 * Fetches and parses the message-of-the-day feed. Load creates a temporary GameObject with a
 * MessageOfTheDayHelper, which downloads the document and calls LoadComplete. LoadComplete parses
 * every "item" element into a MessageOfTheDay and passes the valid ones to the caller's receiver.
 * Any failure to download or parse results in the receiver getting null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class MessageOfTheDayParser
{
	public const string Address = "http://motd.example/message_of_the_day.xml";
	
	public static void Load(MessageOfTheDayParser.MessageOfTheDayReceived listener)
	{
		GameObject loaderObject = new GameObject("MessageOfTheDayLoader");
		MessageOfTheDayHelper helper = loaderObject.AddComponent<MessageOfTheDayHelper>();
		helper.Load(new MessageOfTheDayParser.MessageOfTheDayLoaderEvent(MessageOfTheDayParser.LoadComplete), listener);
	}
	
	private static void LoadComplete(string data, bool p_success, MessageOfTheDayParser.MessageOfTheDayReceived receiver)
	{	
		// With no receiver, the result is dropped without parsing.
		if(receiver == null)
		{
			return;
		}
		
		if(!p_success)
		{
			receiver(null);
			return;
		}
		
		try
		{
			XmlDocument document = new XmlDocument();
			// With no resolver, external resources referenced by the document are not fetched.
			document.XmlResolver = null;
			// Skips any text before the first '<'. If the text has no '<', IndexOf returns -1 and
			// Substring throws, which the catch below turns into null.
			document.LoadXml(data.Substring(data.IndexOf('<')));
			XmlNodeList array = document.GetElementsByTagName("item");
			
			// GetElementsByTagName matches "item" elements at any depth. No matches counts as
			// failure.
			if(array == null || array.Count <= 0)
			{
				receiver(null);
				return;
			}
			
			List<MessageOfTheDayParser.MessageOfTheDay> arrayList = new List<MessageOfTheDayParser.MessageOfTheDay>();
			MessageOfTheDayParser.MessageOfTheDay message;
			
			foreach(XmlNode node in array)
			{
				message = new MessageOfTheDayParser.MessageOfTheDay(node);
				// Items missing a title, date or text are dropped. If every item is dropped, the
				// receiver still gets an empty list rather than null.
				if(message.valid)
				{
					arrayList.Add(message);
				}
			}
			receiver(arrayList);
		}
		catch(System.Exception e)
		{
			// Only the stack trace is logged, not the exception message.
			Debug.LogError("Failed to load message of the day: " + e.StackTrace);
			receiver(null);
		}
	}
	
	public delegate void MessageOfTheDayLoaderEvent(string data, bool p_success, MessageOfTheDayReceived receiver);
	public delegate void MessageOfTheDayReceived(List<MessageOfTheDay> data);

	public class MessageOfTheDayEntry
	{
		public string text;
		public Color color;

		private MessageOfTheDayEntry()
		{
		}

		public MessageOfTheDayEntry(string p_text)
		{
			this.text = p_text;
			this.color = Color.white;
		}

		public MessageOfTheDayEntry(string p_text, string p_color)
		{
			this.text = p_text;
			this.InitializeColor(p_color);
		}

		public MessageOfTheDayEntry(string p_text, Color p_color)
		{
			this.text = p_text;
			this.color = p_color;
		}

		/// <summary>
		/// Uses the node's InnerText as the text. The optional color attribute falls back to white
		/// when it is absent.
		/// </summary>
		public MessageOfTheDayEntry(XmlNode node)
		{
			this.text = node.InnerText;
			XmlNode colorAttribute = node.Attributes != null ? node.Attributes["color"] : null;
			this.InitializeColor(colorAttribute != null ? colorAttribute.InnerText : null);
		}

		private void InitializeColor(string p_color)
		{
			if(p_color == null)
			{
				this.color = Color.white;
				return;
			}

			// Matching is case-insensitive because of ToLower, and both spellings of grey are
			// accepted. Unknown names become white.
			switch(p_color.ToLower())
			{
				case "black":
				{
					this.color = Color.black;
					break;
				}

				case "blue":
				{
					this.color = Color.blue;
					break;
				}

				case "cyan":
				{
					this.color = Color.cyan;
					break;
				}

				case "gray":
				{
					this.color = Color.gray;
					break;
				}

				case "green":
				{
					this.color = Color.green;
					break;
				}

				case "grey":
				{
					this.color = Color.grey;
					break;
				}

				case "magenta":
				{
					this.color = Color.magenta;
					break;
				}

				case "red":
				{
					this.color = Color.red;
					break;
				}

				case "white":
				{
					this.color = Color.white;
					break;
				}

				case "yellow":
				{
					this.color = Color.yellow;
					break;
				}

				default:
				{
					this.color = Color.white;
					break;
				}
			}
		}
	}

	public class MessageOfTheDay
	{
		public MessageOfTheDayEntry title;
		public MessageOfTheDayEntry date;
		public MessageOfTheDayEntry text;
		public bool valid;

		private MessageOfTheDay()
		{
		}

		/// <summary>
		/// Looks only at direct children, matching their names case-sensitively. A repeated child
		/// replaces the earlier one, and the message stays valid only if all three children were
		/// found.
		/// </summary>
		public MessageOfTheDay(XmlNode node)
		{
			this.valid = true;
			foreach(XmlNode child in node.ChildNodes)
			{
				switch(child.Name)
				{
					case "title":
					{
						this.title = new MessageOfTheDayParser.MessageOfTheDayEntry(child);
						break;
					}

					case "date":
					{
						this.date = new MessageOfTheDayParser.MessageOfTheDayEntry(child);
						break;
					}

					case "text":
					{
						this.text = new MessageOfTheDayParser.MessageOfTheDayEntry(child);
						break;
					}
				}
			}
			if(this.title == null || this.date == null || this.text == null)
			{
				this.valid = false;
			}
		}
	}	
}
