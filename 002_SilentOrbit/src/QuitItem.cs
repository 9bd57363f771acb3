/*
 * On confirm, fades out over 0.5 s and then quits, taking control from the menu and stopping its
 * music while the fade runs.
 */
using UnityEngine;

public class QuitItem : MainMenuItem
{
	protected override void Awake()
	{
		base.Awake();
	}

	public override void OnConfirmSelection(AbstractControls aControls)
	{
		base.OnConfirmSelection(aControls);
		ChainsawSingleton<FadeTransition>.Instance.Show(0.5f, Application.Quit);
		// Removes the menu's input for the duration of the fade.
		MainMenu.Instance.HasControl = false;
		MainMenu.Instance.StopMenuMusic();
	}
}
