public static class StringUtil
{
	/// <summary>
	/// With aIsSeconds, aTime is whole seconds shown as minutes:seconds (125 gives "2:05");
	/// otherwise aTime is milliseconds and the milliseconds follow (12345 gives "0:12.345").
	/// </summary>
	public static string StringifyTime(int aTime, bool aIsSeconds)
	{
		if (aIsSeconds)
		{
			return string.Format("{0:0}:{1:00}", aTime / 60, aTime % 60);
		}
		int lSeconds = aTime / 1000;
		return string.Format("{0:0}:{1:00}.{2:000}", lSeconds / 60, lSeconds % 60, aTime % 1000);
	}
}
