/*
 * Scoreboard for an eight-player elimination mode: Initialize builds one KillEmAllPlayer per slot
 * and pairs each Character with its "playerN" clip and "LeaderN" glow object. The public setters
 * update a player's remaining count or flag. After every count change, the player with the
 * strictly lowest count gets the leader marker, and a tie clears it. KillEmAllFlag animates flag
 * colour changes between skins.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using pumpkin.display;
using pumpkin.text;

public class KillEmAllUI : MonoBehaviour
{
    #region Consts
    private const string VISIBLE = "visible";
    private const string HIDE = "hide";
    private const string HIDDEN = "hidden";
    #endregion

    private static KillEmAllUI mInstance;
    private MovieClip mVisual;
    private List<KillEmAllPlayer> mPlayers;

    private KillEmAllPlayer mCurrentLeader;

    public static KillEmAllUI Instance
    {
        get
        {
            return mInstance;
        }
    }

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        mVisual = GetComponent<MovieClipBehaviour>().movieClip;
    }

    public void SetCharactersFlag(Character aPlayer, int aNewFlag)
    {
        // The character must be one passed to Initialize; otherwise Find returns null.
        KillEmAllPlayer player = mPlayers.Find(p => p.Character == aPlayer);
        player.SetFlagColor(aNewFlag);
    }

    public void SetNumberPlayersLeft(Character aPlayer, int aNbrPlayers)
    {
        KillEmAllPlayer player = mPlayers.Find((p) => { return p.Character == aPlayer; });
        player.SetNbrPlayersLeft(aNbrPlayers);
        HandleLeader();
    }

    private void HandleLeader()
    {
        KillEmAllPlayer leader = FindLeader();
        // Nothing changes when the leader is the same player, or when there is still no leader.
        if (leader == mCurrentLeader)
            return;

        if (mCurrentLeader != null)
            mCurrentLeader.Unleaderize();

        if (leader != null)
            leader.Leaderize();

        mCurrentLeader = leader;
    }

    private KillEmAllPlayer FindLeader()
    {
        // The lowest count wins, starting from a minimum of 1000, and a later player equal to the
        // current minimum cancels the lead. [3, 5, 3] gives no leader, while [5, 3, 5] gives the
        // second player, because the tie flag resets whenever a new minimum is found.
        int currentMin = 1000;
        KillEmAllPlayer leader = null;
        bool needUnleaderize = false;

        for (int i = 0; i < mPlayers.Count; i++)
        {
            KillEmAllPlayer player = mPlayers[i];
            if (player.PlayersLeft < currentMin)
            {
                currentMin = player.PlayersLeft;
                leader = player;
                needUnleaderize = false;
            }
            else if(player.PlayersLeft == currentMin)
            {
                needUnleaderize = true;
            }
        }

        return (needUnleaderize) ? null : leader;
    }

    public void Initialize(List<Character> aCharacters)
    {
        mPlayers = new List<KillEmAllPlayer>();
        // Expects at least eight characters and must run after Start, which sets mVisual; slot i
        // uses aCharacters[i - 1].
        for (int i = 1; i <= 8; i++)
        {
            GameObject go = this.gameObject.GetChildByName("Leader" + i);
            KillEmAllPlayer player = new KillEmAllPlayer(mVisual.getChildByName<MovieClip>("player" + i), aCharacters[i - 1], go);
            mPlayers.Add(player);
        }
    }

    #region Inner Classes

    public class KillEmAllPlayer
    {
        private KillEmAllFlag mFlag;
        private MovieClip mVisual;
        private Character mCharacter;
        private TextField mText;
        private MovieClip mLeader;
        private GameObject mLeaderGlow;
        /// <summary>
        /// Starts at 7, so players without an update tie with each other in FindLeader.
        /// </summary>
        private int mPlayersLeft = 7;

        public KillEmAllPlayer(MovieClip aVisual, Character aChar, GameObject aLeaderGlow)
        {
            mVisual = aVisual;
            mCharacter = aChar;
            mLeader = mVisual.getChildByName<MovieClip>("leader");
            mLeaderGlow = aLeaderGlow;

            Init();
        }

        private void Init()
        {
            mText = mVisual.getChildByName<TextField>("text");
            // The count text is tinted with the character's skin colour.
            mText.colorTransform = ColorUtil.GetColorFromSkinId(mCharacter.SkinId);

            mFlag = new KillEmAllFlag(mVisual.getChildByName<MovieClip>("flag"));

            // Every player starts with the marker and the glow hidden.
            Unleaderize();
        }

        public void Leaderize()
        {
            mLeaderGlow.SetActive(true);
            mLeader.visible = true;
        }

        public void Unleaderize()
        {
            mLeaderGlow.SetActive(false);
            mLeader.visible = false;
        }

        public void SetNbrPlayersLeft(int aNbrPlayer)
        {
            mPlayersLeft = aNbrPlayer;
            mText.text = aNbrPlayer + " LEFT";
        }

        public void SetFlagColor(int aPlayerSkinId)
        {
            mFlag.ChangeToTarget(aPlayerSkinId);
        }

        public Character Character { get { return mCharacter; } }

        public int PlayersLeft { get { return mPlayersLeft; } }
    }

    public class KillEmAllFlag : MovieClipWrapper
    {

        private int mSkinId;
        private int mNewSkinId;

        private bool mFirstSet = true;

        public KillEmAllFlag(MovieClip aVisual)
            : base(aVisual)
        {
            mVisual = aVisual;
            mSkinId = 1;
            // OnHidden and OnEnd are stored in the inherited mLabelActions map under the hidden
            // and end labels, and mLastLabel starts at the visible label.
            mLabelActions.Add(HIDDEN, OnHidden);
            mLabelActions.Add("end", OnEnd);
            mLastLabel = VISIBLE;

            Init();
        }

        private void OnEnd()
        {
            mVisual.stop();
        }

        private void OnHidden()
        {
            // Applies the skin queued by ChangeToTarget.
            mSkinId = mNewSkinId;
            SetColor();
        }

        private void OnVisible()
        {
            mVisual.stop();
        }

        private void Init()
        {
            SetColor();
            mVisual.gotoAndStop(VISIBLE);
        }

        private void SetColor()
        {
            MovieClip colorContainer = mVisual.getChildByName<MovieClip>("flag");
            // Frame numbers are one higher than skin ids: skin 0 shows frame 1, and the initial
            // skin 1 shows frame 2.
            colorContainer.gotoAndStop(mSkinId + 1);
        }

        public void ChangeToTarget(int aColor)
        {
            // The first call sets the colour at once without animating; later calls queue the new
            // skin and replay from the visible label.
            if (mFirstSet)
            {
                mSkinId = aColor;
                SetColor();
                mFirstSet = false;
                return;
            }

            mNewSkinId = aColor;
            mVisual.gotoAndPlay(VISIBLE);
        }

        public int SkinId { get { return mSkinId; } }
    }

    #endregion
}
