/// <summary>
/// Main menu entry that moves the menu to the credits screen when confirmed.
/// </summary>
public class CreditsItem : MainMenuItem
{
    public override void OnConfirmSelection(AbstractControls aControls)
    {
        mMenu.TransitionToNextMenu(CreditsMenu.Instance);
    }
}
