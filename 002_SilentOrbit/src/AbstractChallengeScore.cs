/*
 * Challenge results are packed into one leaderboard integer and can be unpacked again.
 * AbstractChallengeScore supplies neutral defaults: a zero score, null extra data, an empty
 * leaderboard name and null from CreateFromScore. ChallengeBossScore and ChallengeDarkKnightScore
 * encode kills and time as kills * 10,000,000 + (9,000,000 - time). So more kills always rank
 * higher, and at equal kills a shorter time ranks higher, as long as time stays between 0 and
 * 9,000,000. The boss subclasses differ only in the leaderboard name they report.
 */
using UnityEngine;

public class AbstractChallengeScore
{
    public AbstractChallengeScore()
    {
    }

    public virtual int Score
    {
        get
        {
            return 0;
        }
    }

    public virtual int[] AdditionalInfo
    {
        get
        {
            return null;
        }
    }

    public virtual string LeaderboardName
    {
        get
        {
            return string.Empty;
        }
    }

    public virtual AbstractChallengeScore CreateFromScore(int aScore)
    {
        return null;
    }
}

public class ChallengeBossScore : AbstractChallengeScore
{
    private int mKills;
    private int mTime;

    /// <summary>
    /// Decodes a packed score. Example: 38,999,880 gives kills = floor(3.899988) = 3 and time =
    /// |38,999,880 - 30,000,000 - 9,000,000| = 120. That is the inverse of Score for 3 kills in
    /// 120.
    /// </summary>
    public ChallengeBossScore(int aScore)
    {
        mKills = Mathf.FloorToInt(aScore / 10000000f);
        mTime = Mathf.Abs(aScore - 10000000 * mKills - 9000000);
    }

    public ChallengeBossScore(int aKills, int aTime)
    {
        mKills = aKills;
        mTime = aTime;
    }

    /// <summary>
    /// Reads the array in the order AdditionalInfo writes it: time first, then kills.
    /// </summary>
    public ChallengeBossScore(int[] aAdditionalInfo)
    {
        mTime = aAdditionalInfo[0];
        mKills = aAdditionalInfo[1];
    }

    public override int Score
    {
        get
        {
            return mKills * 10000000 + (9000000 - mTime);
        }
    }

    public override int[] AdditionalInfo
    {
        get
        {
            return new int[] { mTime, mKills };
        }
    }

    /// <summary>
    /// Returns a plain ChallengeBossScore even when called on a subclass, since none of the boss
    /// subclasses overrides this method.
    /// </summary>
    public override AbstractChallengeScore CreateFromScore(int aScore)
    {
        return new ChallengeBossScore(aScore);
    }
}

public class ChallengeNestLightningScore : ChallengeBossScore
{
    private const string LEADERBOARD_NAME = "NEST_CHALLENGE";

    public ChallengeNestLightningScore(int aKills, int aTime)
    : base(aKills, aTime)
    {
    }

    public override string LeaderboardName
    {
        get
        {
            return LEADERBOARD_NAME;
        }
    }
}

public class ChallengeWormScore : ChallengeBossScore
{
    private const string LEADERBOARD_NAME = "WORM_CHALLENGE";

    public ChallengeWormScore(int aKills, int aTime)
    : base(aKills, aTime)
    {
    }

    public override string LeaderboardName
    {
        get
        {
            return LEADERBOARD_NAME;
        }
    }
}

public class ChallengeShieldScore : ChallengeBossScore
{
    private const string LEADERBOARD_NAME = "SHIELD_CHALLENGE";

    public ChallengeShieldScore(int aKills, int aTime)
    : base(aKills, aTime)
    {
    }

    public override string LeaderboardName
    {
        get
        {
            return LEADERBOARD_NAME;
        }
    }
}

public class ChallengeDragonScore : ChallengeBossScore
{
    private const string LEADERBOARD_NAME = "DRAGON_CHALLENGE";

    public ChallengeDragonScore(int aKills, int aTime)
    : base(aKills, aTime)
    {
    }

    public override string LeaderboardName
    {
        get
        {
            return LEADERBOARD_NAME;
        }
    }
}

public class ChallengeCrystalorScore : ChallengeBossScore
{
    private const string LEADERBOARD_NAME = "CRYSTALOR_CHALLENGE";

    public ChallengeCrystalorScore(int aKills, int aTime)
    : base(aKills, aTime)
    {
    }

    public override string LeaderboardName
    {
        get
        {
            return LEADERBOARD_NAME;
        }
    }
}

/// <summary>
/// Uses the same packing as ChallengeBossScore, plus a wave number that travels in the extra data
/// but not in the packed integer.
/// </summary>
public class ChallengeDarkKnightScore : AbstractChallengeScore
{
    private const string LEADERBOARD_NAME = "DARK_KNIGHT_CHALLENGE";
    private int mKills;
    private int mTime;
    private int mWave;

    public ChallengeDarkKnightScore(int aScore)
    {
        mKills = Mathf.FloorToInt(aScore / 10000000f);
        mTime = Mathf.Abs(aScore - 10000000 * mKills - 9000000);
        // The packed integer holds no wave, so the wave is rebuilt from kills, and Max keeps it at
        // least 1.
        mWave = Mathf.Max(1, ComputeWave(mKills));
    }

    public ChallengeDarkKnightScore(int aKills, int aTime, int aWave)
    {
        mKills = aKills;
        mTime = aTime;
        mWave = aWave;
    }

    /// <summary>
    /// The order here is kills, time, wave, matching AdditionalInfo below and differing from
    /// ChallengeBossScore's time-first layout.
    /// </summary>
    public ChallengeDarkKnightScore(int[] aAdditionalInfo)
    {
        mKills = aAdditionalInfo[0];
        mTime = aAdditionalInfo[1];
        mWave = aAdditionalInfo[2];
    }

    /// <summary>
    /// Returns the first i whose running sum 0 + 1 + ... + i exceeds the kill count. Example: 5
    /// kills gives sums 0, 1, 3, 6, so i = 3, while 0 kills returns 1. Falls through to 0 when no
    /// sum up to i = 29 exceeds the count.
    /// </summary>
    private int ComputeWave(int aKills)
    {
        int total = 0;
        for (int i = 0; i < 30; i++)
        {
            total += i;
            if (total > aKills)
                return i;
        }

        return 0;
    }

    public override int Score
    {
        get
        {
            return mKills * 10000000 + (9000000 - mTime);
        }
    }

    public override int[] AdditionalInfo
    {
        get
        {
            return new int[] { mKills, mTime, mWave };
        }
    }

    public override string LeaderboardName
    {
        get
        {
            return LEADERBOARD_NAME;
        }
    }

    public override AbstractChallengeScore CreateFromScore(int aScore)
    {
        return new ChallengeDarkKnightScore(aScore);
    }
}
