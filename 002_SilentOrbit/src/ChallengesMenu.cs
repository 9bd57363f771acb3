/*
 * Provides challenge level selection as a static instance that is set in Awake and deactivated
 * after Start. Show binds input to the first playing character's controls and refreshes the items.
 * Cancelling returns to the challenge character select. Once the game transition is shown, the AI
 * is set to easy, and the game starts through KSNetworkUtils when a kmap file exists for the map;
 * otherwise the scene loads directly.
 */
using UnityEngine;

public class ChallengesMenu : AbstractMenuWithItems
{
	private static ChallengesMenu mInstance;
	public static ChallengesMenu Instance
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

	protected override void Start()
	{
		base.Start();

		gameObject.SetActive(false);
	}

	protected override void DoCancel()
	{
		base.DoCancel();

		TransitionToNextMenu(ChallengeCharacterSelect.ChallengeInstance);
	}

	protected override void OnTransitionShownForGame()
	{
		base.OnTransitionShownForGame();

		DataManager.Instance.AIDifficulty = EAiDifficulty.Easy;

		if(MapsManager.Instance.IsKmapFileExistForLevel(DataManager.Instance.CurrentMap.mapScene))
		{
			KSNetworkUtils.StartGame();
		}
		else
		{
			Application.LoadLevel(DataManager.Instance.CurrentMap.mapScene);
		}
	}

	public override void Show()
	{
		mControls = new AbstractControls[]{ControlsManager.Instance.GetControlsForData(DataManager.Instance.PlayingCharacters[0].controlData)};

		ControlsVisual.Instance.SetTexts("challenges_start", "all_back");
		
		ControlsVisual.Instance.ForceToType(mControls[0]);
		
		DataManager.Instance.IsOnline = false;

		(mItems[0] as ChallengesMenuItem).InitializeItems();

		base.Show();

		GameStatus.SetGameStatus(EGameStatus.CHALLENGE_LEVEL_SELECT);
	}
}
