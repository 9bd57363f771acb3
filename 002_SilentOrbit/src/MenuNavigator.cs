/*
 * Routes the player back into the right menu after the menu scene reloads. GoBackToMenus raises
 * mGoingToMenus and clears mMenusInitialized before loading "StartMenus". When a level loads, the
 * OnLevelWasLoaded coroutine waits for MenusInitialized, checks unlocks and picks one return path
 * from the state in DataManager. Most paths hide leftover menus, start menu music and show one
 * target menu; if KnightUnlockMenu.NeedsShowing, they hide that target again and show the unlock
 * screen with the target as its nextMenu. Both flags are cleared at the end.
 */
using UnityEngine;
using System.Collections;

public class MenuNavigator : MonoBehaviour
{
    private static MenuNavigator mInstance;
	
    private bool mGoingToMenus;
	
    private bool mMenusInitialized;

	public static MenuNavigator Instance
    {
		get
        {
			return mInstance;
		}
	}

	private void Awake ()
    {
		mInstance = this;
	}
	
    /// <summary>
    /// Unity calls this after each scene load, and returning IEnumerator makes it run as a
    /// coroutine that can wait across frames. Loads not started through GoBackToMenus exit at once.
    /// </summary>
    private IEnumerator OnLevelWasLoaded(int aLevel)
    {
		if(!mGoingToMenus)
        {
			yield break;
		}

		// Polls once per frame until MenusInitialized becomes true, which MenuInitFlag.Start sets.
		while(!mMenusInitialized)
        {
			yield return null;
		}
		
		// The unlock check runs only when a first control exists to supply the user.
		if(ControlsManager.Instance.FirstControl != null)
        {
			PlatformManager.StatsTracker.CheckForUnlocks(ControlsManager.Instance.FirstControl.User);
		}
		
		// Branches are tried in this order: forced splash, pending invite, online with leaving not
		// yet handled, online with leaving handled, a Permadeath map, and local versus as the
		// default. For example, IsOnline true with OnlineLeavingHandled false goes to the lobby
		// selection menu.
		if(DataManager.Instance.ForceToSplashScreen)
        {
            ForceSplashScreen();
		}
		else if(DataManager.Instance.ForceMenuAfterInviteAccept)
        {
            // The flag is cleared before acting, so the redirect happens for one load only.
            DataManager.Instance.ForceMenuAfterInviteAccept = false;
            ForceMenuAfterPartyInviteAccept();
		}
		else if(DataManager.Instance.IsOnline && !DataManager.Instance.OnlineLeavingHandled)
        {
			BackFromOnlineWhenLeavingSteam ();
		}
		else if(DataManager.Instance.IsOnline && DataManager.Instance.OnlineLeavingHandled)
        {
			BackFromOnlineVersus();
		}
        else if(DataManager.Instance.CurrentMap != null && DataManager.Instance.CurrentMap.gameMode == EGameModes.Permadeath)
        {
            BackFromChallenge();
        }
		else
        {
			BackFromLocalVersus();
		}
		
        
        
        // Reset so that later scene loads are ignored until GoBackToMenus sets the flags again.
        mMenusInitialized = false;
        mGoingToMenus = false;
	}
    
    /// <summary>
    /// Unlike the Steam path, this path ends on a visible main menu. When needed, the unlock screen
    /// hides the online level select and returns to the main menu.
    /// </summary>
    private void BackFromOnlineWhenLeavingXbox()
    {
        NewLevelSelectionMenu.Instance.Hide();

        CharacterSelectionMenu.Instance.Hide();
        
        MainMenu.Instance.PlayMenuMusic();
        MainMenu.Instance.ForceStopAnim();
        MainMenu.Instance.Show();
        
        
        if (KnightUnlockMenu.Instance.NeedsShowing)
        {
            XboxOneOnlineLevelSelect.OnlineLevelSelectInstance.Hide();
            
            KnightUnlockMenu.Instance.nextMenu = MainMenu.Instance;
            KnightUnlockMenu.Instance.Show();
        }
    }
    
	private void BackFromOnlineWhenLeavingSteam()
    {
        NewLevelSelectionMenu.Instance.Hide();

        CharacterSelectionMenu.Instance.Hide();
        
        MainMenu.Instance.PlayMenuMusic();
		
        // The main menu object is deactivated and loses input while another menu is shown in its
        // place. The same three steps recur in the lobby, level select, online versus, challenge
        // and local versus paths.
        MainMenu.Instance.gameObject.SetActive(false);
        MainMenu.Instance.HasControl = false;
		MainMenu.Instance.ForceStopAnim();
        
		LobbySelectionMenu.Instance.Show();
        
		
		// Unlock screen can't be visible already.
		if (KnightUnlockMenu.Instance.NeedsShowing)
        {
			LobbySelectionMenu.Instance.Hide();
			
            KnightUnlockMenu.Instance.nextMenu = LobbySelectionMenu.Instance;
            KnightUnlockMenu.Instance.Show();
		}
	}
	
	/// <summary>
	/// Returns to the online level select, with the same unlock-screen handoff as the other paths.
	/// </summary>
	private void BackToOnlineLevelSelect()
    {
        NewLevelSelectionMenu.Instance.Hide();

        CharacterSelectionMenu.Instance.Hide();
        
        MainMenu.Instance.PlayMenuMusic();
        
        MainMenu.Instance.gameObject.SetActive(false);
        MainMenu.Instance.HasControl = false;
        MainMenu.Instance.ForceStopAnim();
        
        XboxOneOnlineLevelSelect.OnlineLevelSelectInstance.Show();
        
        
        // Unlock screen can't be visible already.
        if (KnightUnlockMenu.Instance.NeedsShowing)
        {
            XboxOneOnlineLevelSelect.OnlineLevelSelectInstance.Hide();
            
            KnightUnlockMenu.Instance.nextMenu = XboxOneOnlineLevelSelect.OnlineLevelSelectInstance;
            KnightUnlockMenu.Instance.Show();
        }
    }
    
    /// <summary>
    /// Shows the main menu with control but hides its items, then sets the game status to the
    /// splash screen.
    /// </summary>
    private void ForceSplashScreen()
    {
        NewLevelSelectionMenu.Instance.Hide();

        CharacterSelectionMenu.Instance.Hide();
        
        MainMenu.Instance.PlayMenuMusic();
		
        MainMenu.Instance.Show();
        MainMenu.Instance.HasControl = true;
        MainMenu.Instance.ForceHideMenu ();
        
        GameStatus.SetGameStatus( EGameStatus.SPLASH_SCREEN );
    }
    
    /// <summary>
    /// Only hides leftover menus and starts the music. What to show next is left to listeners of
    /// the MENU_FORCED_AFTER_PARTY_INVITE event.
    /// </summary>
    private void ForceMenuAfterPartyInviteAccept()
    {
        NewLevelSelectionMenu.Instance.Hide();
        CharacterSelectionMenu.Instance.Hide();
        
        MainMenu.Instance.PlayMenuMusic();
        
        GlobalEvents.Dispatch ("MENU_FORCED_AFTER_PARTY_INVITE");
    }
    
	private void BackFromOnlineVersus()
    {
        NewLevelSelectionMenu.Instance.Hide();

        CharacterSelectionMenu.Instance.Hide();
        
        MainMenu.Instance.PlayMenuMusic();
		
        MainMenu.Instance.gameObject.SetActive(false);
        MainMenu.Instance.HasControl = false;
        MainMenu.Instance.ForceStopAnim();
        
		LobbyLevelSelectMenu.LobbyInstance.Show();
        
        
        // Unlock screen can't be visible already.
        if (KnightUnlockMenu.Instance.NeedsShowing)
        {
            LobbyLevelSelectMenu.LobbyInstance.Hide();
            
            KnightUnlockMenu.Instance.nextMenu = LobbyLevelSelectMenu.LobbyInstance;
            KnightUnlockMenu.Instance.Show();
        }
    }
    
    /// <summary>
    /// Permadeath return: reloads the challenge character slots from saved data and goes to the
    /// challenges menu.
    /// </summary>
    private void BackFromChallenge()
    {
        ChallengeCharacterSelect.ChallengeInstance.Hide();
        ChallengeCharacterSelect.ChallengeInstance.LoadSlotsWithData();
        
        MainMenu.Instance.PlayMenuMusic();
        
        MainMenu.Instance.gameObject.SetActive(false);
        MainMenu.Instance.HasControl = false;
        MainMenu.Instance.ForceStopAnim();
        
        ChallengesMenu.Instance.Show();
        
        if (KnightUnlockMenu.Instance.NeedsShowing)
        {
            ChallengesMenu.Instance.Hide();

            KnightUnlockMenu.Instance.nextMenu = ChallengesMenu.Instance;
            KnightUnlockMenu.Instance.Show();
        }
    }

    /// <summary>
    /// Restores the local setup. The level selection menu is shown and refilled with the last
    /// choices, character slots and teams are reloaded, and MENU_LOADED is dispatched with the main
    /// menu.
    /// </summary>
    private void BackFromLocalVersus()
    {
        NewLevelSelectionMenu.Instance.Show();
        NewLevelSelectionMenu.Instance.FillWithData();
        
        CharacterSelectionMenu.Instance.Hide();
        CharacterSelectionMenu.Instance.LoadSlotsWithData();
        
        NewTeamSelectionMenu.Instance.FillWithCurrentData();
        
        MainMenu.Instance.PlayMenuMusic();
		
        MainMenu.Instance.gameObject.SetActive(false);
        MainMenu.Instance.HasControl = false;
        MainMenu.Instance.ForceStopAnim();
		
		GlobalEvents.Dispatch ("MENU_LOADED", MainMenu.Instance);

        // Unlock screen can't be visible already.
        if (KnightUnlockMenu.Instance.NeedsShowing)
        {
            NewLevelSelectionMenu.Instance.Hide();
            
            KnightUnlockMenu.Instance.nextMenu = NewLevelSelectionMenu.Instance;
            KnightUnlockMenu.Instance.Show();
        }
    }
	
	public void GoBackToMenus()
    {
		GoBackToMenus (true);
	}
	
	/// <summary>
	/// Clearing mMenusInitialized before the load makes the coroutine wait for the new scene's
	/// flag. With aLoadScene false, only the flags change and no scene is loaded here.
	/// </summary>
	public void GoBackToMenus(bool aLoadScene)
    {
		mMenusInitialized = false;
		mGoingToMenus = true;
		
		if(aLoadScene)
        {
			Application.LoadLevelAsync("StartMenus");
		}
	}

	public bool MenusInitialized
    {
		get
        {
			return mMenusInitialized;
		}
		set
        {
			mMenusInitialized = value;
		}
	}
	
	public bool GoingToMenus
    {
		get
        {
			return mGoingToMenus;
		}
	}
}
