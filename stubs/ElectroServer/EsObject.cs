// Stand-in for the ElectroServer 5 client API (Electrotank.Electroserver5.Api): EsObject, the typed key/value container every message carries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Electrotank.Electroserver5.Api
{
	/// <summary>
	/// A typed key/value container. Each variable keeps the type it was set with: a getter of another
	/// type throws InvalidCastException, a getter without default throws KeyNotFoundException for a
	/// missing name, a getter with default returns the default for a missing name.
	/// </summary>
	public class EsObject
	{
		/// <summary>One stored variable: the type it was set with and its value (may be null).</summary>
		private sealed class Variable
		{
			public readonly Type Type;
			public readonly object Value;

			public Variable(Type p_type, object p_value)
			{
				Type = p_type;
				Value = p_value;
			}
		}

		private static readonly Dictionary<Type, string> m_typeNames = new Dictionary<Type, string>
		{
			{ typeof(byte), "byte" }, { typeof(short), "short" }, { typeof(int), "integer" }, { typeof(long), "long" },
			{ typeof(float), "float" }, { typeof(bool), "boolean" }, { typeof(string), "string" }, { typeof(EsObject), "EsObject" },
			{ typeof(byte[]), "byte array" }, { typeof(short[]), "short array" }, { typeof(int[]), "integer array" },
			{ typeof(long[]), "long array" }, { typeof(float[]), "float array" }, { typeof(double[]), "double array" },
			{ typeof(bool[]), "boolean array" }, { typeof(string[]), "string array" }, { typeof(EsObject[]), "EsObject array" },
		};

		private readonly Dictionary<string, Variable> m_variables = new Dictionary<string, Variable>();

		#region Variables
		public bool variableExists(string p_name)
		{
			return m_variables.ContainsKey(p_name);
		}

		public void removeVariable(string p_name)
		{
			m_variables.Remove(p_name);
		}

		/// <summary>Copies every variable of p_other into this object, replacing variables of the same name.</summary>
		public void addAll(EsObject p_other)
		{
			foreach (KeyValuePair<string, Variable> l_pair in p_other.m_variables)
			{
				m_variables[l_pair.Key] = l_pair.Value;
			}
		}
		#endregion

		#region Scalars
		public void setByte(string p_name, byte p_value) { Set(p_name, p_value); }
		public byte getByte(string p_name) { return Get<byte>(p_name); }
		public byte getByte(string p_name, byte p_default) { return Get(p_name, p_default); }

		public void setShort(string p_name, short p_value) { Set(p_name, p_value); }
		public short getShort(string p_name) { return Get<short>(p_name); }
		public short getShort(string p_name, short p_default) { return Get(p_name, p_default); }

		public void setInteger(string p_name, int p_value) { Set(p_name, p_value); }
		public int getInteger(string p_name) { return Get<int>(p_name); }
		public int getInteger(string p_name, int p_default) { return Get(p_name, p_default); }

		public void setLong(string p_name, long p_value) { Set(p_name, p_value); }
		public long getLong(string p_name) { return Get<long>(p_name); }
		public long getLong(string p_name, long p_default) { return Get(p_name, p_default); }

		public void setFloat(string p_name, float p_value) { Set(p_name, p_value); }
		public float getFloat(string p_name) { return Get<float>(p_name); }
		public float getFloat(string p_name, float p_default) { return Get(p_name, p_default); }

		public void setBoolean(string p_name, bool p_value) { Set(p_name, p_value); }
		public bool getBoolean(string p_name) { return Get<bool>(p_name); }
		public bool getBoolean(string p_name, bool p_default) { return Get(p_name, p_default); }

		public void setString(string p_name, string p_value) { Set(p_name, p_value); }
		public string getString(string p_name) { return Get<string>(p_name); }
		public string getString(string p_name, string p_default) { return Get(p_name, p_default); }

		public void setEsObject(string p_name, EsObject p_value) { Set(p_name, p_value); }
		public EsObject getEsObject(string p_name) { return Get<EsObject>(p_name); }
		#endregion

		#region Arrays
		public void setByteArray(string p_name, byte[] p_value) { Set(p_name, p_value); }
		public byte[] getByteArray(string p_name) { return Get<byte[]>(p_name); }
		public byte[] getByteArray(string p_name, byte[] p_default) { return Get(p_name, p_default); }

		public void setShortArray(string p_name, short[] p_value) { Set(p_name, p_value); }
		public short[] getShortArray(string p_name, short[] p_default) { return Get(p_name, p_default); }

		public void setIntegerArray(string p_name, int[] p_value) { Set(p_name, p_value); }
		public int[] getIntegerArray(string p_name) { return Get<int[]>(p_name); }
		public int[] getIntegerArray(string p_name, int[] p_default) { return Get(p_name, p_default); }

		public void setLongArray(string p_name, long[] p_value) { Set(p_name, p_value); }
		public long[] getLongArray(string p_name) { return Get<long[]>(p_name); }
		public long[] getLongArray(string p_name, long[] p_default) { return Get(p_name, p_default); }

		public void setFloatArray(string p_name, float[] p_value) { Set(p_name, p_value); }
		public float[] getFloatArray(string p_name, float[] p_default) { return Get(p_name, p_default); }

		public void setDoubleArray(string p_name, double[] p_value) { Set(p_name, p_value); }
		public double[] getDoubleArray(string p_name) { return Get<double[]>(p_name); }

		public void setBooleanArray(string p_name, bool[] p_value) { Set(p_name, p_value); }
		public bool[] getBooleanArray(string p_name, bool[] p_default) { return Get(p_name, p_default); }

		public void setStringArray(string p_name, string[] p_value) { Set(p_name, p_value); }
		public string[] getStringArray(string p_name) { return Get<string[]>(p_name); }
		public string[] getStringArray(string p_name, string[] p_default) { return Get(p_name, p_default); }

		public void setEsObjectArray(string p_name, EsObject[] p_value) { Set(p_name, p_value); }
		public EsObject[] getEsObjectArray(string p_name) { return Get<EsObject[]>(p_name); }
		public EsObject[] getEsObjectArray(string p_name, EsObject[] p_default) { return Get(p_name, p_default); }
		#endregion

		#region Text
		public override string ToString()
		{
			return tostring(string.Empty);
		}

		/// <summary>
		/// Multi-line text of all variables ("name (type) = value"); p_indent is put before the closing
		/// brace and, with three more spaces, before each variable line. Nested objects indent further.
		/// </summary>
		public string tostring(string p_indent)
		{
			StringBuilder l_text = new StringBuilder();
			AppendTo(l_text, p_indent);
			return l_text.ToString();
		}

		private void AppendTo(StringBuilder p_text, string p_indent)
		{
			string l_inner = p_indent + "   ";
			p_text.Append("{\n");
			foreach (KeyValuePair<string, Variable> l_pair in m_variables)
			{
				p_text.Append(l_inner).Append(l_pair.Key).Append(" (").Append(m_typeNames[l_pair.Value.Type]).Append(") = ");
				AppendValue(p_text, l_pair.Value.Value, l_inner);
				p_text.Append('\n');
			}
			p_text.Append(p_indent).Append('}');
		}

		private static void AppendValue(StringBuilder p_text, object p_value, string p_indent)
		{
			if (p_value == null)
			{
				p_text.Append("null");
			}
			else if (p_value is EsObject)
			{
				((EsObject)p_value).AppendTo(p_text, p_indent);
			}
			else if (p_value is string)
			{
				p_text.Append('"').Append((string)p_value).Append('"');
			}
			else if (p_value is bool)
			{
				p_text.Append((bool)p_value ? "true" : "false");
			}
			else if (p_value is Array)
			{
				p_text.Append('[');
				bool l_first = true;
				foreach (object l_item in (Array)p_value)
				{
					p_text.Append(l_first ? string.Empty : ", ");
					AppendValue(p_text, l_item, p_indent);
					l_first = false;
				}
				p_text.Append(']');
			}
			else
			{
				p_text.Append(Convert.ToString(p_value, CultureInfo.InvariantCulture));
			}
		}
		#endregion

		#region Internals
		/// <summary>
		/// A deep copy: nested objects and arrays are copied too. The stand-in transport hands copies
		/// across, as a real connection would hand over what it serialised.
		/// </summary>
		internal EsObject Copy()
		{
			EsObject l_copy = new EsObject();
			foreach (KeyValuePair<string, Variable> l_pair in m_variables)
			{
				l_copy.m_variables[l_pair.Key] = new Variable(l_pair.Value.Type, CopyValue(l_pair.Value.Value));
			}
			return l_copy;
		}

		private static object CopyValue(object p_value)
		{
			if (p_value is EsObject)
			{
				return ((EsObject)p_value).Copy();
			}
			if (p_value is EsObject[])
			{
				EsObject[] l_source = (EsObject[])p_value;
				EsObject[] l_copy = new EsObject[l_source.Length];
				for (int i = 0; i < l_source.Length; i++)
				{
					l_copy[i] = (l_source[i] == null) ? null : l_source[i].Copy();
				}
				return l_copy;
			}
			if (p_value is Array)
			{
				return ((Array)p_value).Clone();
			}
			return p_value;
		}

		private void Set<T>(string p_name, T p_value)
		{
			m_variables[p_name] = new Variable(typeof(T), p_value);
		}

		private T Get<T>(string p_name)
		{
			Variable l_variable;
			if (!m_variables.TryGetValue(p_name, out l_variable))
			{
				throw new KeyNotFoundException("EsObject has no variable \"" + p_name + "\".");
			}
			if (l_variable.Type != typeof(T))
			{
				throw new InvalidCastException("EsObject variable \"" + p_name + "\" is " + m_typeNames[l_variable.Type] + ", asked as " + m_typeNames[typeof(T)] + ".");
			}
			return (T)l_variable.Value;
		}

		private T Get<T>(string p_name, T p_default)
		{
			return m_variables.ContainsKey(p_name) ? Get<T>(p_name) : p_default;
		}
		#endregion
	}
}
