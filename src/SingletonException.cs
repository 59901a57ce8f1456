using System;

/// <summary>
/// Custom exception type for use with Singleton
/// </summary>
public class SingletonException : Exception{

	
	#region Constructors

	public SingletonException() 
	{	
	}
	
	public SingletonException(string message): base(message) 
	{	
	}
	
	/// <summary>
	/// A null message makes Exception fall back to its default message.
	/// </summary>
	public SingletonException(Exception innerException) : base(null, innerException) 
	{	
	}
	
	public SingletonException(string message, Exception innerException): base(message, innerException) 
	{	
	}

	#endregion
}
