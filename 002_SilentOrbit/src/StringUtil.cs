public static class StringUtil
{
	/// <summary>
	/// aTime is milliseconds, as the HUD and the leaderboards keep it. With aIsSeconds only whole
	/// seconds are shown (125000 gives "2:05"); otherwise the milliseconds follow (12345 gives "0:12.345").
	/// </summary>
	public static string StringifyTime(int aTime, bool aIsSeconds)
	{
		int lSeconds = aTime / 1000;
		if (aIsSeconds)
		{
			return string.Format("{0:0}:{1:00}", lSeconds / 60, lSeconds % 60);
		}
		return string.Format("{0:0}:{1:00}.{2:000}", lSeconds / 60, lSeconds % 60, aTime % 1000);
	}
}
