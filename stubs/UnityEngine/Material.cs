// Stand-in for the game engine's scripting API (UnityEngine): Material, Shader, ProceduralMaterial and ProceduralProcessorUsage.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A shader by name. Find gives the same Shader for the same name; property names map to stable ids.
	/// </summary>
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		private static readonly Dictionary<string, int> s_propertyIds = new Dictionary<string, int>();

		/// <summary>The shader of that name (every name is available: the stand-in draws nothing).</summary>
		public static Shader Find(string p_name)
		{
			Shader l_shader;
			if (!s_shaders.TryGetValue(p_name, out l_shader) || l_shader == null)
			{
				l_shader = new Shader();
				l_shader.name = p_name;
				s_shaders[p_name] = l_shader;
			}
			return l_shader;
		}

		/// <summary>The id of a material property name (the same id for the same name).</summary>
		public static int PropertyToID(string p_name)
		{
			int l_id;
			if (!s_propertyIds.TryGetValue(p_name, out l_id))
			{
				l_id = s_propertyIds.Count + 1;
				s_propertyIds[p_name] = l_id;
			}
			return l_id;
		}
	}

	/// <summary>
	/// A material: a shader plus property values kept by name (colours, floats, vectors, textures). HasProperty
	/// is true for what was set and for _Color and _MainTex, which every material has here.
	/// </summary>
	public class Material : Object
	{
		private static readonly int s_colorId = Shader.PropertyToID("_Color");
		private static readonly int s_mainTexId = Shader.PropertyToID("_MainTex");

		/// <summary>The renderer whose own copy this is (Renderer.material), or null.</summary>
		internal Renderer m_owner;
		private Shader m_shader;
		private Dictionary<int, object> m_values = new Dictionary<int, object>();
		private Vector2 m_mainTextureOffset = Vector2.zero;
		private Vector2 m_mainTextureScale = Vector2.one;

		public Material(Shader p_shader)
		{
			m_shader = p_shader;
		}

		public Shader shader
		{
			get { return m_shader; }
			set { m_shader = value; }
		}

		#region Main properties

		/// <summary>The _Color property (white until set).</summary>
		public Color color
		{
			get { return GetColor(s_colorId); }
			set { SetColor(s_colorId, value); }
		}

		/// <summary>The _MainTex property.</summary>
		public Texture mainTexture
		{
			get { return Get<Texture>(s_mainTexId); }
			set { m_values[s_mainTexId] = value; }
		}

		public Vector2 mainTextureOffset
		{
			get { return m_mainTextureOffset; }
			set { m_mainTextureOffset = value; }
		}

		public Vector2 mainTextureScale
		{
			get { return m_mainTextureScale; }
			set { m_mainTextureScale = value; }
		}

		#endregion

		#region Properties by name or id

		public bool HasProperty(string p_name)
		{
			return HasProperty(Shader.PropertyToID(p_name));
		}

		public bool HasProperty(int p_id)
		{
			return p_id == s_colorId || p_id == s_mainTexId || m_values.ContainsKey(p_id);
		}

		public void SetColor(string p_name, Color p_color)
		{
			SetColor(Shader.PropertyToID(p_name), p_color);
		}

		public void SetColor(int p_id, Color p_color)
		{
			m_values[p_id] = p_color;
		}

		/// <summary>The colour set under the name (white for _Color, clear black for what was never set).</summary>
		public Color GetColor(string p_name)
		{
			return GetColor(Shader.PropertyToID(p_name));
		}

		public Color GetColor(int p_id)
		{
			object l_value;
			if (m_values.TryGetValue(p_id, out l_value) && l_value is Color)
			{
				return (Color)l_value;
			}
			return p_id == s_colorId ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetFloat(string p_name, float p_value)
		{
			SetFloat(Shader.PropertyToID(p_name), p_value);
		}

		public void SetFloat(int p_id, float p_value)
		{
			m_values[p_id] = p_value;
		}

		public void SetVector(int p_id, Vector4 p_value)
		{
			m_values[p_id] = p_value;
		}

		public void SetTexture(string p_name, Texture p_texture)
		{
			m_values[Shader.PropertyToID(p_name)] = p_texture;
		}

		private T Get<T>(int p_id) where T : class
		{
			object l_value;
			return m_values.TryGetValue(p_id, out l_value) ? l_value as T : null;
		}

		#endregion

		#region Copies

		/// <summary>A new material with this one's shader and values (Renderer.material and Instantiate use it).</summary>
		internal Material Copy()
		{
			return (Material)CloneObject();
		}

		internal override Object CloneObject()
		{
			Material l_copy = (Material)base.CloneObject();
			l_copy.m_owner = null;
			l_copy.m_values = new Dictionary<int, object>(m_values);
			return l_copy;
		}

		#endregion
	}

	/// <summary>Where procedural textures are generated (kept, nothing is generated).</summary>
	public enum ProceduralProcessorUsage
	{
		One = 1,
		Half = 2,
		All = 3
	}

	/// <summary>
	/// A material whose textures a procedural (substance) graph makes. Inputs are kept by name; rebuilding
	/// finishes at once, so it is never processing.
	/// </summary>
	public class ProceduralMaterial : Material
	{
		private static ProceduralProcessorUsage s_substanceProcessorUsage = ProceduralProcessorUsage.One;

		private Dictionary<string, object> m_inputs = new Dictionary<string, object>();

		/// <summary>
		/// A substance material of a scene; the host makes the ones its scenes hold (the engine makes them from
		/// substance assets, which are not to be had: a new one stands in for one with its art missing).
		/// </summary>
		public ProceduralMaterial(Shader p_shader) : base(p_shader)
		{
		}

		/// <summary>How many processor cores the texture generation may use.</summary>
		public static ProceduralProcessorUsage substanceProcessorUsage
		{
			get { return s_substanceProcessorUsage; }
			set { s_substanceProcessorUsage = value; }
		}

		public bool isProcessing
		{
			get { return false; }
		}

		public void SetProceduralFloat(string p_inputName, float p_value)
		{
			m_inputs[p_inputName] = p_value;
		}

		public void SetProceduralVector(string p_inputName, Vector4 p_value)
		{
			m_inputs[p_inputName] = p_value;
		}

		/// <summary>Regenerates the textures from the inputs (nothing to draw, so done at once).</summary>
		public void RebuildTextures()
		{
		}

		internal override Object CloneObject()
		{
			ProceduralMaterial l_copy = (ProceduralMaterial)base.CloneObject();
			l_copy.m_inputs = new Dictionary<string, object>(m_inputs);
			return l_copy;
		}
	}
}
