using System.Collections.Generic;

/// <summary>
/// Helpers for lists.
/// </summary>
public static class ListExtensions
{
	/// <summary>
	/// The elements' strings joined by p_separator: [1, 2, 3] with "," gives "1,2,3".
	/// </summary>
	public static string ToFormattedString<T>(this List<T> p_list, string p_separator)
	{
		return string.Join(p_separator, p_list);
	}
}
