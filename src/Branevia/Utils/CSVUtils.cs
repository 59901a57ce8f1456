/*
 * Reads one CSV record from a StreamReader into fields, handling quoted fields with doubled
 * quotes, and wraps output values in quotes with CSVEscape.
 */
using System.Collections.Generic;
using System.IO;

namespace Branevia.Utils
{
	public class CSVUtils
	{
		public static string[] SplitCSVFields(StreamReader sr, bool trim = false)
		{
			List<string> fields = new List<string>();
			bool lineEnded = false;

			while (!lineEnded)
			{
				// A field counts as quoted only if its very first character is a quote; a quote
				// later in an unquoted field is kept literally.
				bool inQuotes = false;
				if (sr.Peek() == '"')
				{
					inQuotes = true;
					sr.Read();
				}

				string field = string.Empty;
				while (!lineEnded)
				{
					bool endOfStream = sr.EndOfStream;
					char current = (char)sr.Read();

					if (current == ',' && !inQuotes)
					{
						break;
					}

					// EndOfStream is sampled before the read, so at stream end the character
					// returned by the failed read is never appended. Runs of CR and LF are
					// consumed together, so blank lines between records are skipped.
					if (((current == '\r' || current == '\n') && !inQuotes) || endOfStream)
					{
						while (sr.Peek() == '\r' || sr.Peek() == '\n')
						{
							sr.Read();
						}
						lineEnded = true;
					}
					else if (current == '"' && inQuotes && sr.Peek() != '"')
					{
						inQuotes = false;
					}
					else if (current == '"' && inQuotes && sr.Peek() == '"')
					{
						field += current;
						sr.Read();
					}
					else
					{
						field += current;
					}
				}

				if (trim)
				{
					fields.Add(field.Trim());
				}
				else
				{
					fields.Add(field);
				}
			}

			return fields.ToArray();
		}

		public static string CSVEscape(string str)
		{
			return "\"" + str.Replace("\"", "\"\"") + "\"";
		}
	}
}
