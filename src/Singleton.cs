using System;
using System.Reflection;
using System.Security.Permissions;

/// <summary>
/// Generic class for use with non-MonoBehavior singletons
/// </summary>
/// <typeparam name="T"></typeparam>
public static class Singleton<T> where T : class 
{

	#region Variables
	
	/// <summary>
	/// The singleton instance
	/// </summary>
	private static T m_instance;
	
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
				ConstructorInfo ci = null;
				
				try
				{
					// NonPublic without Public means a class whose only parameterless constructor
					// is public is rejected below.
					ci = typeof(T).GetConstructor(BindingFlags.Instance |
					                              BindingFlags.NonPublic, 
					                              null, 
					                              new Type[0], 
					                              null);
				}
				catch (Exception e)
				{
					throw new SingletonException(e);
				}
				
				// Internal constructors are refused too, so T needs a private or protected
				// parameterless constructor.
				if (null == ci || ci.IsAssembly)
				{
					throw new SingletonException(string.Format("A private or protected constructor is missing for '{0}'.", typeof(T).Name));
				}
				
				// Built once on first access and kept for the life of the domain.
				m_instance = (T)ci.Invoke(null);

			}
			
			return m_instance;
		}
	}
	
	#endregion
}
