/*
 * Goal trigger for one team. On the ball's owner, any trigger contact credits the opposing team's
 * last toucher through a network notification, and further contacts are ignored for three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoccerGoal : ChainsawBehaviour, IContainsAdditionalData {
    private const string SOCCER_ID = "SoccerGoalId";

    public int mTeamId;
    private bool mIsScored;
    private SoccerBall mSoccerBall;

    void Start() {
        StartCoroutine(WaitForStartGame());
    }

    IEnumerator WaitForStartGame() {
        // mSoccerBall is looked up only once the level reports that the game has started.
        while (LevelManager.Instance == null || !LevelManager.Instance.GameStarted) {
            yield return null;
        }

        mSoccerBall = FindObjectOfType<SoccerBall>();
    }

    void OnTriggerStay(Collider aCollider) {
        if (!mSoccerBall.entity.isOwner)
            return;
        // mIsScored debounces, since OnTriggerStay fires every physics step while the ball stays
        // inside.
        if (!mIsScored) {
            mIsScored = true;
            Goal();
        }
    }

    private void Goal() {
        // Team 1's goal credits team 2; any other id credits team 1.
        int lOpponentsTeam = mTeamId == 1 ? 2 : 1;

        Character lScorer = mSoccerBall.GetLastHitCharacterForTeam(lOpponentsTeam);
        // Nobody on that team can be credited yet: the goal stays open and is tried again.
        if (lScorer == null) {
            mIsScored = false;
            return;
        }

        ScoreSoccerGoalNotification lGoalNotification = ScoreSoccerGoalNotification.Create(Bolt.GlobalTargets.Everyone);
        lGoalNotification.scorer = lScorer.entity;
        lGoalNotification.Send();

        // Ready clears the flag three seconds later.
        Invoke("Ready", 3f);
    }

    private void Ready() {
        mIsScored = false;
    }

    public void AddAdditionalData(Dictionary<string, object> aData) {
        aData.Add(SOCCER_ID, mTeamId);
    }

    public void FillWithAdditionalData(Dictionary<string, object> aData) {
        mTeamId = (int)aData[SOCCER_ID];
    }
}
