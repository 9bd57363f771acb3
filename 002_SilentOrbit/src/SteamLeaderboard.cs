/*
 * Uploads a challenge score to a Steam leaderboard, then downloads entries to show. The chain runs
 * on async results. Upload finds or creates the board, OnLeaderBoardFound uploads with keep-best,
 * and OnUploadedScore builds two ranges and requests each. Every OnDownloadScore appends one list
 * to mEntriesToShow and decrements mTotalToDownload. At zero, the caller's callback gets a single
 * list built from those lists. Progress is carried in fields inherited from AbstractLeaderboard:
 * mCurrentScoreToUpload, mEntriesToShow, mRangesToDownload and mScoreUploadedCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class SteamLeaderboard : AbstractLeaderboard
{
    #region int values
    /// <summary>
    /// Each CallResult is bound to its handler once in Init and armed again by Set for every new
    /// API call.
    /// </summary>
    private CallResult<LeaderboardFindResult_t>             mFindLeaderboardResult;
    /// <summary>
    /// One CallResult per range index, created on first need and reused on later uploads, so each
    /// outstanding download has its own.
    /// </summary>
    private List<CallResult<LeaderboardScoresDownloaded_t>> mDownloadedCallbacks;
    private CallResult<LeaderboardScoreUploaded_t>          mUploadScoreCallback;

    /// <summary>
    /// Number of range downloads still pending; results go to the caller only when it reaches zero.
    /// </summary>
    private int mTotalToDownload;
    #endregion

    #region constructors

    public SteamLeaderboard()
    {
        
    }
    #endregion

    #region methods
    protected override void Init()
    {
        base.Init();

        mFailedMessage = "leaderboard_steam_unavailable";

        mFindLeaderboardResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderBoardFound);
        mUploadScoreCallback = CallResult<LeaderboardScoreUploaded_t>.Create(OnUploadedScore);
        mDownloadedCallbacks = new List<CallResult<LeaderboardScoresDownloaded_t>>();
    }
    public override void UploadLeaderboardScore(PlatformUser aUser, AbstractChallengeScore aScore, Action<List<LeaderboardEntry>, string> aCallback)
    {
        base.UploadLeaderboardScore(aUser, aScore, aCallback);

        // The board ranks higher scores first and displays them as plain numbers.
        SteamAPICall_t call = SteamUserStats.FindOrCreateLeaderboard(aScore.LeaderboardName, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending,
        ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
        mFindLeaderboardResult.Set(call);
    }
    private void OnLeaderBoardFound(LeaderboardFindResult_t pCallback, bool aSuccess)
    {
        // The score's extra ints go up with it; their count also sizes the detail buffers on
        // download.
        int[] lScore = mCurrentScoreToUpload.AdditionalInfo;
        // KeepBest leaves the stored entry unchanged when the new score is not better.
        SteamAPICall_t call = SteamUserStats.UploadLeaderboardScore(pCallback.m_hSteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, mCurrentScoreToUpload.Score, lScore, lScore.Length);
        mUploadScoreCallback.Set(call);
    }
    private void OnUploadedScore(LeaderboardScoreUploaded_t pCallback, bool aSuccess)
    {
        // Lists from a previous upload are cleared before this round's downloads append to it.
        mEntriesToShow.Clear();
        int lLeaderboardCount = SteamUserStats.GetLeaderboardEntryCount(pCallback.m_hSteamLeaderboard);

        GetLeaderboardsToDownload(pCallback.m_nGlobalRankNew, lLeaderboardCount);
        DownloadAllEntries(pCallback.m_hSteamLeaderboard);
    }
    private void DownloadAllEntries(SteamLeaderboard_t aLeaderboard)
    {
        // Set before any request is issued, so each completed download counts down to exactly
        // zero.
        mTotalToDownload = mRangesToDownload.Count;
        for(int i = 0; i < mRangesToDownload.Count; ++i)
        {
            if(mDownloadedCallbacks.Count <= i)
            {
                mDownloadedCallbacks.Add(CallResult<LeaderboardScoresDownloaded_t>.Create(OnDownloadScore));
            }

            SteamAPICall_t call;
            SteamEntryRange lRange = mRangesToDownload[i] as SteamEntryRange;
            call = SteamUserStats.DownloadLeaderboardEntries(aLeaderboard, lRange.dataRequestType, lRange.start, lRange.end);
            mDownloadedCallbacks[i].Set(call);
        }

        // All requests are issued by now, so the ranges are no longer needed.
        mRangesToDownload.Clear();
    }
    private void GetLeaderboardsToDownload(int playerRank, int aLeaderboardCount)
    {
        mRangesToDownload.Clear();
        // Two fixed ranges: global ranks 1 through 8, and the user's neighbourhood from two above
        // to two below.
        mRangesToDownload.Add(new SteamEntryRange(1, 8, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal));
        mRangesToDownload.Add(new SteamEntryRange(-2, 2, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser));
    }
    private void OnDownloadScore(LeaderboardScoresDownloaded_t pCallback, bool aSuccess)
    {
        --mTotalToDownload;
        List<LeaderboardEntry> lEntries = new List<LeaderboardEntry>();

        LeaderboardEntry_t lSteamEntry;
        for(int i = 0; i < pCallback.m_cEntryCount; ++i)
        {
            // A new detail buffer for each entry, since each LeaderboardEntry keeps the array it
            // is given.
            int[] lAdditionnalData = new int[mCurrentScoreToUpload.AdditionalInfo.Length];
            SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, out lSteamEntry, lAdditionnalData, mCurrentScoreToUpload.AdditionalInfo.Length);

            lEntries.Add(CreateEntryFromSteamEntry(lSteamEntry, lAdditionnalData));
        }
        mEntriesToShow.Add(lEntries);

        if(mScoreUploadedCallback != null && mTotalToDownload <= 0)
        {
            int lRank = 0;
            // With two lists, the player's rank is taken from the second one to arrive.
            // GetPlayerRank gives -1 when the player is absent.
            if(mEntriesToShow.Count > 1)
            {
                lRank = GetPlayerRank(SteamUser.GetSteamID(), mEntriesToShow[1]);
            }
            else
            {
                lRank = GetPlayerRank(SteamUser.GetSteamID(), mEntriesToShow[0]);
            }

            PlatformManager.Instance.StopCoroutine("WaitForFailedCall");

            // A rank below 8, including -1, shows the top list alone. Otherwise, for example at
            // rank 20, ranks 1 to 3 are followed by the around-user list, roughly ranks 18 to 22.
            if(lRank < 8)
            {
                mScoreUploadedCallback(mEntriesToShow[0], null);
            }
            else
            {
                List<LeaderboardEntry> lEntries2 = new List<LeaderboardEntry>();
                lEntries2.AddRange(mEntriesToShow[0].GetRange(0, 3));
                lEntries2.AddRange(mEntriesToShow[1]);

                mScoreUploadedCallback(lEntries2, null);
            }

            // Cleared after use so the callback fires once per upload.
            mScoreUploadedCallback = null;
        }
    }

    /// <summary>
    /// Linear search, parsing each stored playerId string back to a ulong for comparison; returns
    /// -1 when absent.
    /// </summary>
    private int GetPlayerRank(CSteamID aId, List<LeaderboardEntry> aEntries)
    {
        for(int i = 0; i < aEntries.Count; ++i)
        {
            if(UInt64.Parse(aEntries[i].playerId) == aId.m_SteamID)
            {
                return (int)aEntries[i].rank;
            }
        }

        return -1;
    }

    private LeaderboardEntry CreateEntryFromSteamEntry(LeaderboardEntry_t aSteamEntry, int[] aAdditionalData)
    {
        LeaderboardEntry lResult = new LeaderboardEntry();

        lResult.additionalData      = aAdditionalData;
        lResult.leaderboardName     = mCurrentScoreToUpload.LeaderboardName;
        lResult.playerName          = SteamFriends.GetFriendPersonaName(aSteamEntry.m_steamIDUser);
        lResult.rank                = (uint)aSteamEntry.m_nGlobalRank;
        lResult.score               = aSteamEntry.m_nScore;
        // Stored as a decimal string, which GetPlayerRank parses back to compare ids.
        lResult.playerId            = aSteamEntry.m_steamIDUser.m_SteamID.ToString();

        return lResult;
    }
    #endregion

    /// <summary>
    /// Adds the Steam request kind to a range; for the around-user request, start and end are
    /// offsets relative to the user.
    /// </summary>
    public class SteamEntryRange : EntryRange
    {
        public ELeaderboardDataRequest dataRequestType;

        public SteamEntryRange(int aStartRange, int aEndRange, ELeaderboardDataRequest aDataRequestType) : base(aStartRange, aEndRange)
        {
            dataRequestType = aDataRequestType;
        }
    }
}
