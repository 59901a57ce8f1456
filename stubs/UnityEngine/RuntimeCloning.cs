// Stand-in for the game engine's scripting API (UnityEngine): the runtime's cloning (Instantiate) and scene data stand-in (Host.Place).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static partial class Runtime
	{
		#region Instantiate

		internal static Object Instantiate(Object p_original)
		{
			if (Object.IsNull(p_original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject l_source = p_original as GameObject ?? (p_original is Component ? ((Component)p_original).m_gameObject : null);
			if (l_source == null)
			{
				Object l_copy = p_original is ScriptableObject ? CloneScriptableObject((ScriptableObject)p_original) : p_original.CloneObject();
				l_copy.name = p_original.name + "(Clone)";
				return l_copy;
			}
			Dictionary<Object, Object> l_map = new Dictionary<Object, Object>();
			BeginBatch();
			GameObject l_clone = CloneHierarchy(l_source, l_map);
			foreach (KeyValuePair<Object, Object> l_pair in new List<KeyValuePair<Object, Object>>(l_map))
			{
				if (l_pair.Key is Component && !(l_pair.Key is Transform))
				{
					CopyComponentFields((Component)l_pair.Key, (Component)l_pair.Value, l_map);
				}
			}
			l_clone.name = l_source.name + "(Clone)";
			l_clone.m_transform.m_localPosition = l_source.m_transform.position;
			l_clone.m_transform.m_localRotation = l_source.m_transform.rotation;
			EndBatch(null);
			return l_map[p_original];
		}

		internal static Object Instantiate(Object p_original, Vector3 p_position, Quaternion p_rotation)
		{
			if (Object.IsNull(p_original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (!(p_original is GameObject) && !(p_original is Component))
			{
				return Instantiate(p_original);
			}
			BeginBatch();
			Object l_copy = Instantiate(p_original);
			Transform l_transform = l_copy is GameObject ? ((GameObject)l_copy).m_transform : ((Component)l_copy).transform;
			l_transform.m_localPosition = p_position;
			l_transform.m_localRotation = p_rotation;
			EndBatch(null);
			return l_copy;
		}

		/// <summary>Copies the objects and components (fields not yet) of the hierarchy; p_map gets source to clone for each.</summary>
		private static GameObject CloneHierarchy(GameObject p_source, Dictionary<Object, Object> p_map)
		{
			GameObject l_clone = new GameObject(p_source.name);
			l_clone.m_activeSelf = p_source.m_activeSelf;
			l_clone.tag = p_source.tag;
			l_clone.layer = p_source.layer;
			p_map[p_source] = l_clone;
			Transform l_transform = l_clone.m_transform;
			l_transform.m_localPosition = p_source.m_transform.m_localPosition;
			l_transform.m_localRotation = p_source.m_transform.m_localRotation;
			l_transform.m_localScale = p_source.m_transform.m_localScale;
			p_map[p_source.m_transform] = l_transform;
			foreach (Component l_component in p_source.m_components)
			{
				if (l_component is Transform || l_component.m_destroyed)
				{
					continue;
				}
				Component l_copy = (Component)Activator.CreateInstance(l_component.GetType(), true);
				if (l_component is Behaviour)
				{
					((Behaviour)l_copy).m_enabled = ((Behaviour)l_component).m_enabled;
				}
				Attach(l_clone, l_copy);
				p_map[l_component] = l_copy;
			}
			foreach (Transform l_child in p_source.m_transform.m_children)
			{
				GameObject l_childClone = CloneHierarchy(l_child.m_gameObject, p_map);
				l_childClone.m_transform.m_parent = l_transform;
				l_transform.m_children.Add(l_childClone.m_transform);
			}
			return l_clone;
		}

		private static ScriptableObject CloneScriptableObject(ScriptableObject p_source)
		{
			ScriptableObject l_copy = (ScriptableObject)Activator.CreateInstance(p_source.GetType(), true);
			foreach (FieldInfo l_field in SerializedFields(p_source.GetType(), typeof(ScriptableObject)))
			{
				CopyField(l_field, p_source, l_copy, null, 0);
			}
			ScriptableObject.SendCreated(l_copy);
			return l_copy;
		}

		/// <summary>
		/// Script components: the serialized fields, with references into the cloned hierarchy remapped. Engine
		/// components (declared in this stand-in's UnityEngine namespace): all their own fields, likewise.
		/// </summary>
		private static void CopyComponentFields(Component p_source, Component p_copy, Dictionary<Object, Object> p_map)
		{
			Type l_type = p_source.GetType();
			bool l_engine = l_type.Assembly == typeof(Component).Assembly && l_type.Namespace == "UnityEngine";
			IEnumerable<FieldInfo> l_fields = l_engine ? AllOwnFields(l_type) : SerializedFields(l_type, typeof(MonoBehaviour));
			foreach (FieldInfo l_field in l_fields)
			{
				if (l_engine && !IsSerializableType(l_field.FieldType))
				{
					l_field.SetValue(p_copy, l_field.GetValue(p_source));
				}
				else
				{
					CopyField(l_field, p_source, p_copy, p_map, 0);
				}
			}
		}

		private static IEnumerable<FieldInfo> AllOwnFields(Type p_type)
		{
			for (Type l_type = p_type; l_type != typeof(Behaviour) && l_type != typeof(Component) && l_type != typeof(MonoBehaviour); l_type = l_type.BaseType)
			{
				foreach (FieldInfo l_field in l_type.GetFields(c_instanceFlags | BindingFlags.DeclaredOnly))
				{
					if (!l_field.IsInitOnly)
					{
						yield return l_field;
					}
				}
			}
		}

		/// <summary>The fields the engine serializes: instance, not readonly, not [NonSerialized], public or [SerializeField]; from the type down to p_stop.</summary>
		internal static IEnumerable<FieldInfo> SerializedFields(Type p_type, Type p_stop)
		{
			for (Type l_type = p_type; l_type != null && l_type != p_stop && l_type != typeof(object); l_type = l_type.BaseType)
			{
				foreach (FieldInfo l_field in l_type.GetFields(c_instanceFlags | BindingFlags.DeclaredOnly))
				{
					// Compiler-generated backing fields are skipped here even when marked [field:
					// SerializeField], whereas Unity serializes such an auto-property field.
					if (l_field.IsInitOnly || l_field.IsDefined(typeof(NonSerializedAttribute), false) || l_field.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
					{
						continue;
					}
					if (l_field.IsPublic || l_field.IsDefined(typeof(SerializeField), true))
					{
						yield return l_field;
					}
				}
			}
		}

		/// <summary>A [Serializable] class of the game's own (not the .NET library's, not an engine object).</summary>
		internal static bool IsSerializableClass(Type p_type)
		{
			return p_type.IsClass && !p_type.IsArray && p_type != typeof(string) && p_type.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(p_type) && !typeof(Delegate).IsAssignableFrom(p_type)
				&& p_type.Assembly != typeof(object).Assembly && !p_type.IsAbstract && !(p_type.Namespace ?? "").StartsWith("System");
		}

		internal static bool IsListType(Type p_type)
		{
			return p_type.IsGenericType && p_type.GetGenericTypeDefinition() == typeof(List<>);
		}

		private static bool IsSerializableType(Type p_type)
		{
			// Any value type counts as serialized here. Unity serializes only primitives, enums,
			// its own structs such as Vector3, and the game's own structs marked [Serializable].
			if (p_type.IsPrimitive || p_type.IsEnum || p_type == typeof(string) || p_type.IsValueType || typeof(Object).IsAssignableFrom(p_type))
			{
				return true;
			}
			if (p_type.IsArray)
			{
				return p_type.GetArrayRank() == 1 && !p_type.GetElementType().IsArray && IsSerializableType(p_type.GetElementType());
			}
			if (IsListType(p_type))
			{
				return IsSerializableType(p_type.GetGenericArguments()[0]);
			}
			return IsSerializableClass(p_type);
		}

		private static void CopyField(FieldInfo p_field, object p_source, object p_copy, Dictionary<Object, Object> p_map, int p_depth)
		{
			if (!IsSerializableType(p_field.FieldType))
			{
				return;
			}
			p_field.SetValue(p_copy, CopyValue(p_field.GetValue(p_source), p_field.FieldType, p_map, p_depth));
		}

		/// <summary>A serialized value's copy: engine objects remapped into the clone, arrays/lists/plain classes copied deep.</summary>
		private static object CopyValue(object p_value, Type p_type, Dictionary<Object, Object> p_map, int p_depth)
		{
			if (p_value == null)
			{
				return null;
			}
			if (p_value is Object)
			{
				Object l_mapped;
				return p_map != null && p_map.TryGetValue((Object)p_value, out l_mapped) ? l_mapped : p_value;
			}
			if (p_type.IsValueType || p_value is string || p_depth > 7)
			{
				return p_value;
			}
			if (p_type.IsArray)
			{
				Array l_source = (Array)p_value;
				Type l_element = p_type.GetElementType();
				Array l_array = Array.CreateInstance(l_element, l_source.Length);
				for (int i = 0; i < l_source.Length; i++)
				{
					l_array.SetValue(CopyValue(l_source.GetValue(i), l_element, p_map, p_depth + 1), i);
				}
				return l_array;
			}
			if (IsListType(p_type))
			{
				IList l_source = (IList)p_value;
				Type l_element = p_type.GetGenericArguments()[0];
				IList l_list = (IList)Activator.CreateInstance(p_type);
				foreach (object l_item in l_source)
				{
					l_list.Add(CopyValue(l_item, l_element, p_map, p_depth + 1));
				}
				return l_list;
			}
			object l_copy = NewPlain(p_value.GetType());
			foreach (FieldInfo l_field in SerializedFields(p_value.GetType(), null))
			{
				CopyField(l_field, p_value, l_copy, p_map, p_depth + 1);
			}
			return l_copy;
		}

		/// <summary>A new instance of a plain class (its parameterless constructor when it has one).</summary>
		internal static object NewPlain(Type p_type)
		{
			if (p_type.GetConstructor(c_instanceFlags, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(p_type, true);
			}
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(p_type);
		}

		#endregion

		#region Place (scene data stand-in)

		/// <summary>Host.Place: finds or makes the path, adds T, fills its serialized fields, then wakes what was made.</summary>
		internal static T Place<T>(string p_path) where T : Component
		{
			List<Component> l_order = new List<Component>();
			BeginBatch();
			Transform l_parent = null;
			foreach (string l_part in p_path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Transform l_found = null;
				if (l_parent == null)
				{
					foreach (GameObject l_object in LiveGameObjects())
					{
						if (l_object.m_transform.m_parent == null && l_object.name == l_part)
						{
							l_found = l_object.m_transform;
							break;
						}
					}
				}
				else
				{
					l_found = l_parent.Find(l_part);
				}
				if (l_found == null)
				{
					l_found = new GameObject(l_part).m_transform;
					if (l_parent != null)
					{
						l_found.m_parent = l_parent;
						l_parent.m_children.Add(l_found);
					}
				}
				l_parent = l_found;
			}
			if (typeof(T) == typeof(Transform))
			{
				// Every object has its transform already: the path itself is what was asked for.
				EndBatch(l_order);
				return (T)(Component)l_parent;
			}
			T l_component = (T)AddComponent(l_parent.m_gameObject, typeof(T));
			foreach (Component l_required in l_parent.m_gameObject.m_components)
			{
				if (l_required != l_component && s_batchPending.Contains(l_required))
				{
					l_order.Add(l_required);
				}
			}
			FillFields(l_component, typeof(T), l_parent, l_order, 0);
			l_order.Add(l_component);
			EndBatch(l_order);
			return l_component;
		}

		/// <summary>
		/// Fills the null serialized fields of p_target as scene data would: "" for strings, empty arrays/lists,
		/// new plain [Serializable] objects (filled in turn), and, for Component/GameObject fields the game's code
		/// declares (not the stand-ins'), a blank child object named after the field carrying the component type
		/// (filled in turn, to a small depth). Made components go to p_order, children first.
		/// </summary>
		private static void FillFields(object p_target, Type p_type, Transform p_owner, List<Component> p_order, int p_depth)
		{
			Type l_stop = p_target is MonoBehaviour ? typeof(MonoBehaviour) : p_target is Component ? typeof(Component) : null;
			foreach (FieldInfo l_field in SerializedFields(p_target.GetType(), l_stop))
			{
				Type l_type = l_field.FieldType;
				object l_value = l_field.GetValue(p_target);
				if (l_type == typeof(string))
				{
					if (l_value == null)
					{
						l_field.SetValue(p_target, "");
					}
				}
				else if (l_type.IsArray)
				{
					if (l_value == null && l_type.GetArrayRank() == 1)
					{
						l_field.SetValue(p_target, Array.CreateInstance(l_type.GetElementType(), 0));
					}
				}
				else if (IsListType(l_type))
				{
					if (l_value == null)
					{
						l_field.SetValue(p_target, Activator.CreateInstance(l_type));
					}
				}
				else if (IsSerializableClass(l_type))
				{
					if (l_value == null && p_depth < 4)
					{
						l_value = NewPlain(l_type);
						l_field.SetValue(p_target, l_value);
					}
					if (l_value != null && p_depth < 4)
					{
						FillFields(l_value, l_type, p_owner, p_order, p_depth + 1);
					}
				}
				else if ((l_type == typeof(GameObject) || typeof(Component).IsAssignableFrom(l_type)) && l_value == null && p_depth < 4 && !l_type.IsAbstract
					&& l_field.DeclaringType.Assembly != typeof(Component).Assembly)
				{
					GameObject l_child = new GameObject(l_field.Name);
					l_child.m_transform.m_parent = p_owner;
					p_owner.m_children.Add(l_child.m_transform);
					if (l_type == typeof(GameObject))
					{
						l_field.SetValue(p_target, l_child);
					}
					else if (l_type == typeof(Transform))
					{
						l_field.SetValue(p_target, l_child.m_transform);
					}
					else
					{
						int l_before = l_child.m_components.Count;
						Component l_component = AddComponent(l_child, l_type);
						for (int i = l_before; i < l_child.m_components.Count; i++)
						{
							if (l_child.m_components[i] != l_component)
							{
								p_order.Add(l_child.m_components[i]);
							}
						}
						FillFields(l_component, l_type, l_child.m_transform, p_order, p_depth + 1);
						p_order.Add(l_component);
						l_field.SetValue(p_target, l_component);
					}
				}
			}
		}

		#endregion
	}
}
