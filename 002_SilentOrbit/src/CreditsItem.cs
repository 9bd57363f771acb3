public class CreditsItem : MainMenuItem
{
    public override void OnConfirmSelection(ControlsController.AbstractControls aControls)
    {
        // Base confirm handling is not called here.
        mMenu.TransitionToNextMenu(CreditsMenu.Instance);
    }
}
