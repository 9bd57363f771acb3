/*
 * Keeps integer statistics for each registered player, each tagged with a team id, and answers
 * which player or team leads in a given statistic. A player must be registered before updates for
 * it count. Additive updates stop once the level reports the game finished, while forced values
 * still apply.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatsManager : MonoBehaviour
{
    public class PlayerStats
    {
        private Dictionary<EStats, int> mStats;
        private int mTeamId;
        private int mId;

        public PlayerStats(int aId, int aTeamId)
        {
            mStats = new Dictionary<EStats, int>();
            mTeamId = aTeamId;
            mId = aId;
        }

        public void UpdateStat(EStats aStat, int aChange)
        {
            // A stat starts at zero on its first update, so a change of 3 to an unseen stat stores
            // 3.
            if (!mStats.ContainsKey(aStat))
                mStats.Add(aStat, 0);

            mStats[aStat] += aChange;
        }

        public int GetStat(EStats aStat)
        {
            int aValue = 0;
            // Missing stats read as zero.
            if (mStats.TryGetValue(aStat, out aValue))
            { return aValue; }
            return 0;

        }

        public void SetStat(EStats aStat, int aValue)
        {
            mStats[aStat] = aValue;
        }

        public int TeamId
        {
            get { return mTeamId; }
        }

        public int Id
        {
            get { return mId; }
        }
    }

    private static StatsManager mInstance;
    private Dictionary<int, PlayerStats> mAllStats;

    public static StatsManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    void Awake()
    {
        mInstance = this;
        mAllStats = new Dictionary<int, PlayerStats>();
    }

    public void RegisterPlayer(int aPlayerId, int aTeamId)
    {
        // Registering again keeps the existing record and its original team id.
        if (mAllStats.ContainsKey(aPlayerId))
            return;

        mAllStats.Add(aPlayerId, new PlayerStats(aPlayerId, aTeamId));
    }

    public void UpdateStatForPlayer(int aPlayerId, EStats aStat, int aValue)
    {
        if (!mAllStats.ContainsKey(aPlayerId) || LevelManager.Instance.GameFinished)
            return;

        mAllStats[aPlayerId].UpdateStat(aStat, aValue);
    }

    public void ForceStatToPlayer(int aPlayerId, EStats aStat, int aValue)
    {
        if (!mAllStats.ContainsKey(aPlayerId))
            return;

        mAllStats[aPlayerId].SetStat(aStat, aValue);
    }

    public int GetBestPlayerStat(EStats aStat)
    {
        // Only strictly positive values can win, and a tie keeps whichever player the enumeration
        // reached first; -1 is returned when no one is above zero. Example: values 3, 5, 5 return
        // the first player with 5.
        int aHighestScore = 0;
        int aBestId = -1;

        foreach (PlayerStats aPlayer in mAllStats.Values)
        {
            int aStatValue = aPlayer.GetStat(aStat);

            if (aStatValue > aHighestScore)
            {
                aHighestScore = aStatValue;
                aBestId = aPlayer.Id;
            }
        }
        return aBestId;
    }

    public void ForceStatValue(EStats aStat, int aValue)
    {
        foreach (KeyValuePair<int, PlayerStats> aPlayer in mAllStats)
        {
            aPlayer.Value.SetStat(aStat, aValue);
        }
    }

    public int GetBestTeamStat(EStats aStat)
    {
        // Sums the stat per team first, then picks the highest total above zero, returning 0 when
        // there is none. Example: a team 1 with players at 2 and 4 totals 6, so a team 2 at 7 wins
        // and 2 is returned.
        Dictionary<int, int> aTeamScores = new Dictionary<int, int>();

        foreach (PlayerStats aPlayer in mAllStats.Values)
        {
            int aStatValue = aPlayer.GetStat(aStat);
            int aTeamId = aPlayer.TeamId;

            if (!aTeamScores.ContainsKey(aTeamId))
                aTeamScores.Add(aTeamId, 0);

            aTeamScores[aTeamId] = aTeamScores[aTeamId] + aStatValue;
        }

        int aHighestScore = 0;
        int aBestId = 0;

        foreach (int aTeamId in aTeamScores.Keys)
        {
            if (aTeamScores[aTeamId] > aHighestScore)
            {
                aHighestScore = aTeamScores[aTeamId];
                aBestId = aTeamId;
            }
        }

        return aBestId;
    }

    public PlayerStats GetPlayerStats(int aPlayerId)
    {
        // Throws for an unregistered id.
        return mAllStats[aPlayerId];
    }
}
