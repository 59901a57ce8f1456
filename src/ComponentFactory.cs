using UnityEngine;

/// <summary>
/// A class that helps instantiate components and parent them insted of a transform.
/// </summary>
public class ComponentFactory<T> where T : MonoBehaviour
{
    /// <summary>
    /// Finds the component in the scene, or creates it on a new game object.
    /// </summary>
    /// <param name="p_parent">The transform to whom it will be parented.</param>
    /// <param name="p_create">If the component don't exists and create is false then nothing will be created.</param>
    public static T Get( Transform p_parent, bool p_create )
    {
        // Searches the whole scene; the first found instance is returned regardless of its parent.
        T component = (T)GameObject.FindObjectOfType(typeof(T));

        // With p_create false a missing component yields null, and a found one is never
        // reparented.
        if( component != null || !p_create )
        {
            return component;
        }

        // The new game object is named after the component type; with a null parent it stays at
        // scene root.
        GameObject go = new GameObject( typeof(T).Name );
        component = go.AddComponent<T>();

        if( p_parent != null )
        {
            go.transform.parent = p_parent;
        }


        return component;
    }

    public static T Get(Transform p_parent )
    {
        return Get( p_parent, true );
    }
}
