// Stand-in for the game engine's scripting API (UnityEngine): Texture, Texture2D, TextureFormat, MovieTexture (pixels kept in memory, nothing drawn).
using System;

namespace UnityEngine
{
	/// <summary>Base of the texture assets: a named image of a size.</summary>
	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;

		internal Texture()
		{
		}

		public int width
		{
			get { return m_width; }
		}

		public int height
		{
			get { return m_height; }
		}
	}

	/// <summary>Pixel formats of Texture2D (the stand-in keeps every format as float colours).</summary>
	public enum TextureFormat
	{
		ARGB32 = 5
	}

	/// <summary>A 2D texture whose pixels live in memory (allocated on first pixel access).</summary>
	public class Texture2D : Texture
	{
		private Color[] m_pixels;

		public Texture2D(int p_width, int p_height, TextureFormat p_format, bool p_mipmap)
			: this(p_width, p_height)
		{
		}

		internal Texture2D(int p_width, int p_height)
		{
			m_width = p_width;
			m_height = p_height;
		}

		#region Pixels

		/// <summary>The pixel at (x, y), counted from the bottom-left; coordinates outside wrap around (repeat).</summary>
		public Color GetPixel(int p_x, int p_y)
		{
			if (m_pixels == null)
			{
				return new Color(0f, 0f, 0f, 0f);
			}
			return m_pixels[Index(p_x, p_y)];
		}

		public void SetPixel(int p_x, int p_y, Color p_color)
		{
			if (m_pixels == null)
			{
				m_pixels = new Color[m_width * m_height];
			}
			m_pixels[Index(p_x, p_y)] = p_color;
		}

		/// <summary>Uploads the pixels to the graphics card in the engine; here they are already where they are read from.</summary>
		public void Apply()
		{
		}

		/// <summary>Copies from the screen in the engine; the stand-in renders nothing, so the pixels stay as they are.</summary>
		public void ReadPixels(Rect p_source, int p_destX, int p_destY)
		{
		}

		private int Index(int p_x, int p_y)
		{
			int l_x = ((p_x % m_width) + m_width) % m_width;
			int l_y = ((p_y % m_height) + m_height) % m_height;
			return l_y * m_width + l_x;
		}

		#endregion

		#region Image files

		/// <summary>
		/// A blank texture of the size written in a PNG or JPEG header (pixels are not decoded); 2x2 when the
		/// bytes are no image whose size can be told.
		/// </summary>
		internal static Texture2D FromImageBytes(byte[] p_bytes)
		{
			int l_width;
			int l_height;
			if (!ReadPngSize(p_bytes, out l_width, out l_height) && !ReadJpegSize(p_bytes, out l_width, out l_height))
			{
				l_width = 2;
				l_height = 2;
			}
			return new Texture2D(l_width, l_height);
		}

		private static bool ReadPngSize(byte[] p_bytes, out int p_width, out int p_height)
		{
			p_width = 0;
			p_height = 0;
			byte[] l_signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (p_bytes == null || p_bytes.Length < 24)
			{
				return false;
			}
			for (int i = 0; i < l_signature.Length; i++)
			{
				if (p_bytes[i] != l_signature[i])
				{
					return false;
				}
			}
			// The first chunk is IHDR: length (4), "IHDR" (4), width (4, big-endian), height (4).
			p_width = ReadBigEndian(p_bytes, 16, 4);
			p_height = ReadBigEndian(p_bytes, 20, 4);
			return p_width > 0 && p_height > 0;
		}

		private static bool ReadJpegSize(byte[] p_bytes, out int p_width, out int p_height)
		{
			p_width = 0;
			p_height = 0;
			if (p_bytes == null || p_bytes.Length < 4 || p_bytes[0] != 0xFF || p_bytes[1] != 0xD8)
			{
				return false;
			}
			int l_pos = 2;
			while (l_pos + 4 <= p_bytes.Length)
			{
				if (p_bytes[l_pos] != 0xFF)
				{
					return false;
				}
				byte l_marker = p_bytes[l_pos + 1];
				if (l_marker == 0xFF)
				{
					l_pos++;
					continue;
				}
				if (l_marker == 0xD8 || l_marker == 0x01 || (l_marker >= 0xD0 && l_marker <= 0xD7))
				{
					l_pos += 2;
					continue;
				}
				int l_length = ReadBigEndian(p_bytes, l_pos + 2, 2);
				bool l_startOfFrame = l_marker >= 0xC0 && l_marker <= 0xCF && l_marker != 0xC4 && l_marker != 0xC8 && l_marker != 0xCC;
				if (l_startOfFrame)
				{
					if (l_pos + 9 > p_bytes.Length)
					{
						return false;
					}
					// Segment: length (2), precision (1), height (2), width (2).
					p_height = ReadBigEndian(p_bytes, l_pos + 5, 2);
					p_width = ReadBigEndian(p_bytes, l_pos + 7, 2);
					return p_width > 0 && p_height > 0;
				}
				l_pos += 2 + l_length;
			}
			return false;
		}

		private static int ReadBigEndian(byte[] p_bytes, int p_offset, int p_count)
		{
			int l_value = 0;
			for (int i = 0; i < p_count; i++)
			{
				l_value = (l_value << 8) | p_bytes[p_offset + i];
			}
			return l_value;
		}

		#endregion
	}

	/// <summary>A video texture; it plays nothing here, it only remembers that it was started.</summary>
	public class MovieTexture : Texture
	{
		internal bool m_isPlaying;

		internal MovieTexture()
		{
		}

		public void Play()
		{
			m_isPlaying = true;
		}
	}
}
