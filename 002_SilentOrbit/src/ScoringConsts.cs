/*
 * Holds fixed score awards per objective and a streak table that maps consecutive kills to points.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoringConsts {
    public const int GRAIL_CAPTURE = 75;
    public const int FLAG_CAPTURE = 1;
	public const int GRAIL_WALL_DESTRUCTION = 1;
    public const int GLADIATOR_STAND_SCORE = 3;
    public const int DOMINATE_ZONE = 3;
	public const int SOUL_CAPTURE = 1;
    private static List<int> GRAIL_KILLS_VALUE = new List<int> { 5, 10, 15, 25, 50, 80, 100 };

    /// <summary>
    /// Counts are 1-based: 1 gives 5 and 7 or more gives 100; a count of 0 or less falls outside
    /// the list.
    /// </summary>
    public static int GetKillValue(int aNbrKillsInRow) {
        if (aNbrKillsInRow > GRAIL_KILLS_VALUE.Count)
            return GRAIL_KILLS_VALUE[GRAIL_KILLS_VALUE.Count - 1];

        return GRAIL_KILLS_VALUE[aNbrKillsInRow - 1];
    }
}
