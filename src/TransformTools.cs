/*
 * Maps objects between two hierarchies by name path: GetPath builds a slash-separated path from a
 * node up to a root, and the GetSame overloads resolve that path with Transform.Find under another
 * root, such as a copy of the original.
 */
using UnityEngine;

public class TransformTools : MonoBehaviour
{
	public static string GetPath(Component p_node, Component p_root = null)
	{
		string l_path = p_node.transform.name;
		
		// The root's own name is left out: for R > A > B, GetPath(B, R) gives "A/B"; with no root,
		// the path runs up to the top-level object.
		if(p_node.transform.parent == (p_root == null ? null : p_root.transform))
		{
			return l_path;
		}
		else
		{
			return GetPath(p_node.transform.parent, p_root) + "/" + l_path;
		}
	}
	
	public static T GetSame<T>(Component p_root, Component p_originalRoot, T p_original) where T : Component
	{
		return (T) p_root.transform.Find(GetPath(p_original, p_originalRoot)).GetComponent<T>();
	}
	
	public static T GetSame<T>(GameObject p_root, GameObject p_originalRoot, T p_original) where T : Component
	{
		return (T) p_root.transform.Find(GetPath(p_original, p_originalRoot.transform)).GetComponent<T>();
	}
	
	public static GameObject GetSame(GameObject p_root, GameObject p_originalRoot, GameObject p_original)
	{
		return (GameObject) p_root.transform.Find(GetPath(p_original.transform, p_originalRoot.transform)).gameObject;
	}
	
	// Find a Component in Parents
	public static T FindInParents<T>(Transform p_object) where T : Component
	{
		// Checks the object itself first, then walks up its parents, returning null once no parent
		// remains.
		if(p_object == null)
		{
			return null;
		}
		
		T l_target = p_object.GetComponent<T>();

		if(l_target != null)
        {
			return l_target;
		}

		if(p_object.parent == null)
        {
			return null;
		}

		return FindInParents<T>(p_object.parent);
	}
}
