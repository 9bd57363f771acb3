/*
 * Shows remaining lives for up to numberOfPlayers slots: Start collects the "player_N" clips into
 * PlayerLivesSlot wrappers, and SetColorForPlayer and SetLivesForPlayer address those slots by
 * 1-based player id.
 */
using System.Collections.Generic;
using UnityEngine;
using pumpkin.display;
using pumpkin.text;

public class LivesUI : ChainsawBehaviour
{
    private static LivesUI mInstance;
    /// <summary>
    /// Must be set before Start runs, because only this many slots are built.
    /// </summary>
    public int numberOfPlayers;
    private List<PlayerLivesSlot> mPlayers;

    private MovieClip mVisual;

    public static LivesUI Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        mVisual = GetComponent<MovieClipBehaviour>().movieClip;
        GetPlayerSlots();
    }

    private void GetPlayerSlots()
    {
        mPlayers = new List<PlayerLivesSlot>();
        for (int i = 1; i <= numberOfPlayers; i++)
        {
            mPlayers.Add(new PlayerLivesSlot(mVisual.getChildByName<MovieClip>("player_" + i)));
        }
    }

    public void SetColorForPlayer(int aId, Color aCharacterColor)
    {
        // Ids above the slot count are ignored; ids are 1-based, so id 1 is mPlayers[0].
        if (aId > mPlayers.Count)
            return;

        PlayerLivesSlot playerSlot = mPlayers[aId - 1];
        // Tints the whole slot clip.
        playerSlot.Visual.colorTransform = aCharacterColor;
    }

    public void SetLivesForPlayer(int aId, int aLives)
    {
        if (aId > mPlayers.Count)
            return;

        PlayerLivesSlot playerSlot = mPlayers[aId - 1];
        playerSlot.SetLives(aLives);
    }

    public class PlayerLivesSlot
    {
        private MovieClip mVisual;
        private MovieClip mMore;
        private TextField mMoreTxt;
        private MovieClip mThree;
        private MovieClip mTwo;
        private MovieClip mOne;

        public PlayerLivesSlot(MovieClip aVisual)
        {
            mVisual = aVisual;
            Init();
        }

        private void Init()
        {
            mMore = mVisual.getChildByName<MovieClip>("more");
            mMoreTxt = mMore.getChildByName<TextField>("txt");
            mThree = mVisual.getChildByName<MovieClip>("three");
            mTwo = mVisual.getChildByName<MovieClip>("two");
            mOne = mVisual.getChildByName<MovieClip>("one");
        }

        public void SetLives(int aNbrLives)
        {
            // One, two or three lives each show a matching icon; above three, only the "more" clip
            // shows with its counter, so 5 reads "X 5". Zero or fewer hides all four.
            mMore.visible = (aNbrLives > 3);
            mThree.visible = (aNbrLives == 3);
            mTwo.visible = (aNbrLives == 2);
            mOne.visible = (aNbrLives == 1);

            // The counter text is updated even when the "more" clip is hidden.
            mMoreTxt.text = "X " + aNbrLives;
        }

        public MovieClip Visual { get { return mVisual; } }
    }
}
