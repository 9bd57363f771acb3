/*
 * Caches enum names in a static dictionary keyed by the boxed value, so ToString runs only once
 * for each distinct value.
 */
using System.Collections.Generic;

public static class Enums
{
	private static Dictionary<object, string> mEnumsNameLookup = new Dictionary<object, string>();

	public static string Stringify(this System.Enum aEnum)
	{
		string value = null;
		if (!mEnumsNameLookup.TryGetValue(aEnum, out value))
		{
			value = aEnum.ToString();
			mEnumsNameLookup.Add(aEnum, value);
		}
		return value;
	}
}
