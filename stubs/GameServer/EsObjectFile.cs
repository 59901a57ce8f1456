// Stand-in for the game server (ElectroServer 5 with the game's plugins): the reading of its data files
// (GameServer/Data/*.json beside the stand-in) into EsObjects with the value types the client's mappers read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Electrotank.Electroserver5.Api;

namespace GameServer
{
	/// <summary>
	/// Reads EsObjects written as JSON objects whose member names carry the value type: "name:type". Types: bool,
	/// byte, short, int, long, float, string, obj (a nested EsObject) and the arrays bool[], byte[], short[], int[],
	/// long[], float[], double[], string[], obj[]. Whole numbers may also be written as "0x..." strings (packed
	/// values). Members whose name starts with '#' are comments.
	/// </summary>
	internal static class EsObjectFile
	{
		/// <summary>The folder of the data files: GameServer/Data under the application's folder.</summary>
		public static string DataFolder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "GameServer", "Data"); }
		}

		/// <summary>Parses a data file of the data folder; the caller disposes the document.</summary>
		public static JsonDocument Open(string p_fileName)
		{
			JsonDocumentOptions l_options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			return JsonDocument.Parse(File.ReadAllText(Path.Combine(DataFolder, p_fileName)), l_options);
		}

		/// <summary>The EsObjects of a JSON array of typed objects.</summary>
		public static List<EsObject> ToList(JsonElement p_array)
		{
			List<EsObject> l_list = new List<EsObject>();
			foreach (JsonElement l_element in p_array.EnumerateArray())
			{
				l_list.Add(ToEsObject(l_element));
			}
			return l_list;
		}

		public static EsObject ToEsObject(JsonElement p_object)
		{
			EsObject l_object = new EsObject();
			foreach (JsonProperty l_member in p_object.EnumerateObject())
			{
				if (l_member.Name.StartsWith("#"))
				{
					continue;
				}
				int l_colon = l_member.Name.LastIndexOf(':');
				if (l_colon < 0)
				{
					throw new FormatException("No value type in member \"" + l_member.Name + "\"");
				}
				Set(l_object, l_member.Name.Substring(0, l_colon), l_member.Name.Substring(l_colon + 1), l_member.Value);
			}
			return l_object;
		}

		private static void Set(EsObject p_object, string p_name, string p_type, JsonElement p_value)
		{
			switch (p_type)
			{
				case "bool": p_object.setBoolean(p_name, p_value.GetBoolean()); break;
				case "byte": p_object.setByte(p_name, (byte)Whole(p_value)); break;
				case "short": p_object.setShort(p_name, unchecked((short)Whole(p_value))); break;
				case "int": p_object.setInteger(p_name, unchecked((int)Whole(p_value))); break;
				case "long": p_object.setLong(p_name, Whole(p_value)); break;
				case "float": p_object.setFloat(p_name, p_value.GetSingle()); break;
				case "string": p_object.setString(p_name, p_value.GetString()); break;
				case "obj": p_object.setEsObject(p_name, ToEsObject(p_value)); break;
				case "bool[]": p_object.setBooleanArray(p_name, Array(p_value, l_item => l_item.GetBoolean())); break;
				case "byte[]": p_object.setByteArray(p_name, Array(p_value, l_item => (byte)Whole(l_item))); break;
				case "short[]": p_object.setShortArray(p_name, Array(p_value, l_item => unchecked((short)Whole(l_item)))); break;
				case "int[]": p_object.setIntegerArray(p_name, Array(p_value, l_item => unchecked((int)Whole(l_item)))); break;
				case "long[]": p_object.setLongArray(p_name, Array(p_value, Whole)); break;
				case "float[]": p_object.setFloatArray(p_name, Array(p_value, l_item => l_item.GetSingle())); break;
				case "double[]": p_object.setDoubleArray(p_name, Array(p_value, l_item => l_item.GetDouble())); break;
				case "string[]": p_object.setStringArray(p_name, Array(p_value, l_item => l_item.GetString())); break;
				case "obj[]": p_object.setEsObjectArray(p_name, ToList(p_value).ToArray()); break;
				default: throw new FormatException("Unknown value type \"" + p_type + "\" of \"" + p_name + "\"");
			}
		}

		/// <summary>A whole number: a JSON number, or a string "0x..." in hexadecimal.</summary>
		private static long Whole(JsonElement p_value)
		{
			if (p_value.ValueKind == JsonValueKind.String)
			{
				return long.Parse(p_value.GetString().Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			return p_value.GetInt64();
		}

		private static T[] Array<T>(JsonElement p_array, Func<JsonElement, T> p_read)
		{
			List<T> l_items = new List<T>();
			foreach (JsonElement l_item in p_array.EnumerateArray())
			{
				l_items.Add(p_read(l_item));
			}
			return l_items.ToArray();
		}
	}
}
