/*
 * Pause menu entry for leaving the current game. Confirming locks the menu and opens a
 * leave-confirmation popup. Accepting ends the platform session, quits the level and takes control
 * away from the menu. Declining unlocks the menu. Because the game is paused, Update measures real
 * time and unpauses about one second after leaving was accepted.
 */
using System;
using UnityEngine;

public class QuitGameItem : AbstractMenuItem
{
    private const string UI_LAYER = "UI";
    private bool mWaitingForTransition;
    private string mOriginalText;

    private float mStartTransitionTime;

    public QuitGameItem()
        : base()
    {

    }

    protected override void Awake()
    {
        base.Awake();
        // The undecorated label is captured once, so Select and Unselect rebuild from it and
        // repeated selection never stacks dashes.
        this.mOriginalText = this.mTextField.text;
    }

    public override void OnConfirmSelection(AbstractControls aControls)
    {
        // The menu stays locked while the popup is open; only OnDenyLeave unlocks it.
        this.mMenu.Locked = true;
        AudioController.Play(ESound.Cancel.ToString());

        PopupSpawner.Instance.ShowPopup(EPopupTypes.ONLINE_IN_GAME_LEAVE_CONFIRMATION, null, aControls, new Action(OnAcceptLeave), new Action(OnDenyLeave));
    }

    private void OnAcceptLeave()
    {
        // realtimeSinceStartup is used because it keeps running while the game is paused.
        mStartTransitionTime = Time.realtimeSinceStartup;
        mWaitingForTransition = true;

        PlatformManager.Core.EndSession(PlatformLeaveSessionReason.LEAVE);

        LevelManager.Instance.QuitGame();
        mMenu.HasControl = false;
        DataManager.Instance.OnlineLeavingHandled = false;
    }

    private void OnDenyLeave()
    {
        this.mMenu.Locked = false;
        AudioController.Play(ESound.Cancel.ToString());
    }

    public override void Select()
    {
        this.mTextField.text = "- " + this.mOriginalText + " -";
        base.Select();
    }

    public override void Unselect()
    {
        this.mTextField.text = this.mOriginalText;
        base.Unselect();
    }

    private void Update()
    {
        // The strict check fires on the first frame more than 1 second after acceptance. The flag
        // is cleared so it fires only once.
        if(mWaitingForTransition && mStartTransitionTime + 1f < Time.realtimeSinceStartup)
        {
            mWaitingForTransition = false;
            PauseManager.Instance.DoUnpause(false);
            ControlsManager.Instance.SetAllAutoClear(true);
        }
    }
}
