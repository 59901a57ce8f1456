using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Draws a line graph into a texture: the points, in order, spread evenly from the left edge to the right, each at
/// the height of its value between min (bottom) and max (top), joined by lines of LineColor on BackgroundColor.
/// </summary>
public class GraphPlotter : MonoBehaviour
{
	/// <summary>Scene data: the texture's size in pixels.</summary>
	public int Width = 256;
	public int Height = 128;
	public Color LineColor = Color.white;
	public Color BackgroundColor = new Color(0f, 0f, 0f, 0f);

	private Texture2D m_texture;
	private Vector2 m_highestPoint;

	/// <summary>
	/// Plots the points given as numbers joined by ',' (e.g. "1200,1350,1310"), values clamped to p_min..p_max, and
	/// returns the texture (the same one each call).
	/// </summary>
	public Texture Plot(string p_points, float p_min, float p_max)
	{
		List<float> l_values = new List<float>();
		foreach (string l_part in p_points.Split(','))
		{
			if (l_part.Trim().Length > 0)
			{
				l_values.Add(float.Parse(l_part, CultureInfo.InvariantCulture));
			}
		}

		if (m_texture == null)
		{
			m_texture = new Texture2D(Width, Height, TextureFormat.ARGB32, false);
		}
		for (int x = 0; x < Width; x++)
		{
			for (int y = 0; y < Height; y++)
			{
				m_texture.SetPixel(x, y, BackgroundColor);
			}
		}

		m_highestPoint = Vector2.zero;
		float l_highest = float.MinValue;
		Vector2 l_previous = Vector2.zero;
		for (int i = 0; i < l_values.Count; i++)
		{
			Vector2 l_point = new Vector2(
				l_values.Count > 1 ? (float)i / (l_values.Count - 1) : 0f,
				p_max > p_min ? Mathf.Clamp01((l_values[i] - p_min) / (p_max - p_min)) : 0f);
			if (l_values[i] > l_highest)
			{
				l_highest = l_values[i];
				m_highestPoint = l_point;
			}
			if (i > 0)
			{
				DrawLine(l_previous, l_point);
			}
			l_previous = l_point;
		}
		m_texture.Apply();
		return m_texture;
	}

	/// <summary>Where the highest point of the last plot is: x and y from 0 (left, bottom) to 1 (right, top).</summary>
	public Vector2 GetHighestPointPercent()
	{
		return m_highestPoint;
	}

	private void DrawLine(Vector2 p_from, Vector2 p_to)
	{
		int l_steps = Mathf.Max(Width, Height);
		for (int i = 0; i <= l_steps; i++)
		{
			float l_factor = (float)i / l_steps;
			int l_x = Mathf.RoundToInt(Mathf.Lerp(p_from.x, p_to.x, l_factor) * (Width - 1));
			int l_y = Mathf.RoundToInt(Mathf.Lerp(p_from.y, p_to.y, l_factor) * (Height - 1));
			m_texture.SetPixel(l_x, l_y, LineColor);
		}
	}
}
