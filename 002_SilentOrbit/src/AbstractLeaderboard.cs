/*
 * Shared base for platform leaderboard back ends, with a timeout that reports failure when an
 * upload gets no answer. UploadLeaderboardScore stores the score and callback, marks the upload as
 * failed in advance and starts WaitForFailedCall. After mTimeToWaitForFailure seconds, if
 * mFailedUpload is still true, FailedLeaderboardCall passes the callback a null entry list and the
 * translated failure message. A derived upload that succeeds therefore has to clear mFailedUpload
 * before the timeout elapses.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractLeaderboard : AbstractPlatformLogic
{
    /// <summary>
    /// Bounds of a block of leaderboard ranks to fetch.
    /// </summary>
    public class EntryRange
    {
        public int start;
        public int end;

        public EntryRange(int aStartRange, int aEndRange)
        {
            start = aStartRange;
            end = aEndRange;
        }
    }

    protected Action<List<LeaderboardEntry>, string> mScoreUploadedCallback;
    protected AbstractChallengeScore mCurrentScoreToUpload;
    protected List<EntryRange> mRangesToDownload;
    protected LeaderboardEntry mCurrentPlayerEntry;
    protected List<List<LeaderboardEntry>> mEntriesToShow;
    protected bool mFailedUpload;
    protected bool mFailedTriggered;
    protected float mTimeToWaitForFailure = 5.0f;
    protected string mFailedMessage = "leaderboard_unavailable";

    protected AbstractLeaderboard()
    {
    }

    protected override void Init()
    {
        mRangesToDownload = new List<EntryRange>();
        mEntriesToShow = new List<List<LeaderboardEntry>>();
    }
    public virtual void UploadLeaderboardScore(PlatformUser aUser, AbstractChallengeScore aScore, Action<List<LeaderboardEntry>, string> aCallback)
    {
        // Resets the timeout state for this upload; mFailedTriggered turns true once the wait
        // ends, whatever the outcome.
        mFailedTriggered = false;
        mFailedUpload = true;
        mScoreUploadedCallback = aCallback;
        mCurrentScoreToUpload = aScore;
        ChainsawSingleton<ChainsawCoroutines>.Instance.StartCoroutine(WaitForFailedCall()); //fail after timeout if no feedback
    }

    protected System.Collections.IEnumerator WaitForFailedCall()
    {
        yield return new WaitForSeconds(mTimeToWaitForFailure);
        mFailedTriggered = true;
        if(mFailedUpload)
        {
        	FailedLeaderboardCall();
        }
    }

    protected virtual void FailedLeaderboardCall()
    {
        mScoreUploadedCallback.Raise(null, LocalizationManager.GetTermTranslation(mFailedMessage));
        mScoreUploadedCallback = null;
    }
}

public class LeaderboardEntry
{
    public string leaderboardName;
    public int[] additionalData;
    public int score;
    public string playerName;
    public uint rank;
    public string playerId;
}
