using UnityEngine;

/// <summary>
/// Generic class for use with MonoBehaviour singletons
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	
	#region Variables
	
	/// <summary>
	/// The singleton instance
	/// </summary>
	protected static T m_instance = null;

	#endregion

	
	#region Getters & Setters

	/// <summary>
	/// The instance of the object
	/// </summary>
	public static T Instance
	{
		get
		{
			if (null == m_instance)
			{
				// Each closed type T has its own static instance. If none is in the scene, a new
				// GameObject named after the type is created.
				m_instance = (T) FindObjectOfType(typeof(T));
				
				if (null == m_instance)
				{
					GameObject gameObj = new GameObject(typeof(T).ToString());
					m_instance = gameObj.AddComponent<T>();
				}
			}
			
			return m_instance;
		}
	}

	#endregion

	
	#region Handlers
	
	/// <summary>
	/// OnEnable override.
	/// </summary>
	protected virtual void OnEnable()
	{
		// Only the duplicate component is destroyed, not its GameObject. Enabling never registers
		// this object; only the Instance getter sets m_instance.
		if ( null != m_instance && this != m_instance)
		{
			Destroy (this);
		}
	}

	/// <summary>
	/// OnDestroy override.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if ( m_instance == this )
		{
			m_instance = null;
		}
	}

	#endregion


}
