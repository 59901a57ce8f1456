namespace com.branevia.ballistic.model.utils
{
	/// <summary>
	/// Time constants: server times and expiry dates are in milliseconds.
	/// </summary>
	public static class TimeUtils
	{
		public const long ONE_SECOND_MILLISECONDS = 1000;
	}
}
