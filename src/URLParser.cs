using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This clas will deal with all the parsing needed to obtain the GET data from Application.absoluteURL
/// </summary>
public class URLParser
  {
  /// <summary>
  /// The dictionary of key values.
  /// </summary>
  private Dictionary<string, string> m_values;
  /// <summary>
  /// The absolute URL.
  /// </summary>
  private string m_absoluteURL;
  /// <summary>
  /// The URL.
  /// </summary>
  private string m_url;

  /// <summary>
  /// Initializes a new instance of the <see cref="URLParser"/> class.
  /// </summary>
  public URLParser() : this(Application.absoluteURL)
    {

    }

  /// <summary>
  /// Initializes a new instance of the <see cref="URLParser"/> class.
  /// </summary>
  /// <param name="p_url">The URL to be parsed.</param>
  public URLParser(string p_url)
    {
    m_absoluteURL = p_url;

    // No '?' or a '?' as the last character leaves URL and the values null, so GetValue returns
    // null for every key.
    int index = p_url.IndexOf('?');
    if (index < 0 || index >= p_url.Length - 1)
      {
      return;
      }

    m_url = p_url.Substring(0, index);
    string getData = p_url.Substring(index + 1);
    // Example: "a=1&b=&c" keeps only a=1, since pairs with an empty key or value are dropped
    // below.
    string[] keyValues = getData.Split('&');

    if (keyValues == null || 0 >= keyValues.Length)
      {
      return;
      }

    m_values = new Dictionary<string, string>();
    string key, value, current;
    for (int x = 0; x < keyValues.Length; x++)
      {
      current = keyValues[x];
      if (string.IsNullOrEmpty(current))
        {
        continue;
        }

      // Splits on the first '=' only; later '=' signs stay in the value, so "k=a=b" gives k =
      // "a=b". Nothing is percent-decoded.
      bool isKey = true;
      key = string.Empty;
      value = string.Empty;
      for (int i = 0; i < current.Length; i++)
        {
        if (isKey)
          {
          if (current[i] == '=')
            {
            isKey = false;
            continue;
            }
          key += current[i];
          continue;
          }
        value += current[i];
        }

      if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
        {
        continue;
        }


      // A repeated key keeps its last value, so a query such as "k=1&k=2" gives k = "2".
      m_values[key] = value;
      }

    }

  /// <summary>
  /// Gets the absolute URL.
  /// </summary>
  /// <value>
  /// The absolute URL.
  /// </value>
  public string AbsoluteURL
    {
    get
      {
      return m_absoluteURL;
      }
    }

  /// <summary>
  /// Gets the URL.
  /// </summary>
  /// <value>
  /// The URL.
  /// </value>
  public string URL
    {
    get
      {
      return m_url;
      }
    }

  /// <summary>
  /// Gets the value with the specified key.
  /// </summary>
  /// <param name="p_key">The key to be searched for.</param>
  /// <returns>The value</returns>
  public string GetValue(string p_key)
    {
    // Returns null both when the key is absent and when nothing was parsed.
    if (m_values == null || 0 >= m_values.Count)
      {
      return null;
      }

    if (!m_values.ContainsKey(p_key))
      {
      return null;
      }

    return m_values[p_key];
    }

  public override string ToString()
    {
    StringBuilder builder = new StringBuilder();
    builder.AppendLine("Absolute URL: " + m_absoluteURL);
    builder.AppendLine("URL: " + m_url);
    builder.AppendLine("Data:");
    if (m_values == null || 0 >= m_values.Count)
      {
      builder.AppendLine("   Couldn't find any field.");
      }
    else
      {
      foreach (var kvp in m_values)
        {
        builder.AppendLine("   " + kvp.Key + " = " + kvp.Value);
        }
      }

    return builder.ToString();
    }
  }
