/// <summary>
/// Array helpers.
/// </summary>
public static class pbUtil
{
	/// <summary>
	/// A new array with the items of p_first followed by those of p_second.
	/// </summary>
	public static T[] Concat<T>(T[] p_first, T[] p_second)
	{
		T[] l_result = new T[p_first.Length + p_second.Length];
		p_first.CopyTo(l_result, 0);
		p_second.CopyTo(l_result, p_first.Length);
		return l_result;
	}
}
