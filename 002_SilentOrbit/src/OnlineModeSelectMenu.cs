/// <summary>
/// Online mode selection menu reachable through a static instance set in Awake; it hides itself on
/// Start and reads input from the first control only, fetched again on every Show. Cancelling sets
/// the quit flag and moves to the player join menu once that flag reads true.
/// </summary>
public class OnlineModeSelectMenu : AbstractMenuWithItems
{
	private static OnlineModeSelectMenu mInstance;

	private bool mLookingForMatch = false;
	private bool mTransitionShown = false;
	private bool mHasQuitOnline = false;

	public static OnlineModeSelectMenu Instance { get { return mInstance; } }

	private void Awake()
	{
		mInstance = this;
	}

	protected override void Start()
	{
		base.Start();
		Hide();
	}

	protected override void FetchControls()
	{
		mControls = new AbstractControls[1] { ControlsManager.Instance.FirstControl };
	}

	public override void Show()
	{
		base.Show();
		FetchControls();
	}

	protected override void DoCancel()
	{
		mHasQuitOnline = true;
		TransitionToNextMenuWithCondition(PlayerJoinMultiMenu.Instance, IsReadyToHideTransition);
	}

	private bool IsReadyToHideTransition()
	{
		return mHasQuitOnline;
	}
}
