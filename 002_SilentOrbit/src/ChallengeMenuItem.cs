/// <summary>
/// Main menu entry that runs the base confirm handling and then moves the menu to the challenge
/// character selection screen.
/// </summary>
public class ChallengeMenuItem : MainMenuItem
{
    protected override void Awake()
    {
        base.Awake();
    }

    public override void OnConfirmSelection(AbstractControls aControls)
    {
        base.OnConfirmSelection(aControls);
        mMenu.TransitionToNextMenu(ChallengeCharacterSelect.ChallengeInstance);
    }
}
