// Stand-in for the game engine's scripting API (UnityEngine): Color (float channels) and Color32 (byte channels).
using System;

namespace UnityEngine
{
	/// <summary>An RGBA colour with float channels (0..1).</summary>
	[Serializable]
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float p_r, float p_g, float p_b, float p_a)
		{
			r = p_r;
			g = p_g;
			b = p_b;
			a = p_a;
		}

		/// <summary>An opaque colour.</summary>
		public Color(float p_r, float p_g, float p_b)
		{
			r = p_r;
			g = p_g;
			b = p_b;
			a = 1f;
		}

		#region Named colours

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

		#endregion

		#region Math

		/// <summary>Perceived brightness (0.299 r + 0.587 g + 0.114 b).</summary>
		public float grayscale
		{
			get { return 0.299f * r + 0.587f * g + 0.114f * b; }
		}

		/// <summary>Linear interpolation of all channels, t clamped to 0..1.</summary>
		public static Color Lerp(Color p_a, Color p_b, float p_t)
		{
			p_t = Mathf.Clamp01(p_t);
			return new Color(p_a.r + (p_b.r - p_a.r) * p_t, p_a.g + (p_b.g - p_a.g) * p_t, p_a.b + (p_b.b - p_a.b) * p_t, p_a.a + (p_b.a - p_a.a) * p_t);
		}

		public static Color operator +(Color p_a, Color p_b)
		{
			return new Color(p_a.r + p_b.r, p_a.g + p_b.g, p_a.b + p_b.b, p_a.a + p_b.a);
		}

		public static Color operator *(Color p_color, float p_d)
		{
			return new Color(p_color.r * p_d, p_color.g * p_d, p_color.b * p_d, p_color.a * p_d);
		}

		public static Color operator *(float p_d, Color p_color)
		{
			return new Color(p_color.r * p_d, p_color.g * p_d, p_color.b * p_d, p_color.a * p_d);
		}

		/// <summary>True when all channels are (almost) equal.</summary>
		public static bool operator ==(Color p_a, Color p_b)
		{
			float l_dr = p_a.r - p_b.r;
			float l_dg = p_a.g - p_b.g;
			float l_db = p_a.b - p_b.b;
			float l_da = p_a.a - p_b.a;
			return l_dr * l_dr + l_dg * l_dg + l_db * l_db + l_da * l_da < 1e-10f;
		}

		public static bool operator !=(Color p_a, Color p_b)
		{
			return !(p_a == p_b);
		}

		public override bool Equals(object p_other)
		{
			if (!(p_other is Color))
			{
				return false;
			}
			Color l_other = (Color)p_other;
			return r.Equals(l_other.r) && g.Equals(l_other.g) && b.Equals(l_other.b) && a.Equals(l_other.a);
		}

		public override int GetHashCode()
		{
			return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
		}

		#endregion
	}

	/// <summary>An RGBA colour with byte channels (0..255).</summary>
	[Serializable]
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		/// <summary>
		/// The alpha byte is internal in this stub, so code outside the library cannot read or set
		/// it directly, unlike Unity, where Color32.a is a public field like r, g and b.
		/// </summary>
		internal byte a;

		public Color32(byte p_r, byte p_g, byte p_b, byte p_a)
		{
			r = p_r;
			g = p_g;
			b = p_b;
			a = p_a;
		}

		/// <summary>Channels clamped to 0..1 and scaled to 0..255 (rounded).</summary>
		public static implicit operator Color32(Color p_color)
		{
			return new Color32(ToByte(p_color.r), ToByte(p_color.g), ToByte(p_color.b), ToByte(p_color.a));
		}

		public static implicit operator Color(Color32 p_color)
		{
			return new Color(p_color.r / 255f, p_color.g / 255f, p_color.b / 255f, p_color.a / 255f);
		}

		private static byte ToByte(float p_channel)
		{
			return (byte)Math.Round(Mathf.Clamp01(p_channel) * 255f);
		}
	}
}
