/*
 * Pause menu entry that unpauses the game when confirmed. While selected, its label is shown
 * between dashes, rebuilt from the text captured in Awake.
 */
using UnityEngine;

public class ResumeGameItem : AbstractMenuItem
{
    private const string UI_LAYER = "UI";
    private const string LEFT_DASH = "- ";
    private const string RIGHT_DASH = " -";

    /*----------------------------------------------------*/

    private string mOriginalText;

    /*----------------------------------------------------*/

    public ResumeGameItem()
        : base()
    {

    }

    protected override void Awake()
    {
        base.Awake();
        // Stored once so Unselect restores the plain label and repeated selects never add extra
        // dashes.
        this.mOriginalText = this.mTextField.text;
    }

    public override void OnConfirmSelection(AbstractControls aControls)
    {
        // It passes true here, while the quit entry passes false.
        PauseManager.Instance.DoUnpause(true);
    }

    public override void Select()
    {
        this.mTextField.text = LEFT_DASH + this.mOriginalText + RIGHT_DASH;
        base.Select();
    }

    public override void Unselect()
    {
        this.mTextField.text = this.mOriginalText;
        base.Unselect();
    }
}
