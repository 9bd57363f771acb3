/// <summary>
/// Fixed set of popup kinds, each pairing a type key with the Resources path of the prefab that
/// PopupSpawner instantiates. Several kinds share one prefab, so the instance passed to Show is
/// what tells them apart. PopupSpawner also uses these objects as dictionary keys, and Equals is
/// not overridden, so lookups compare by reference and callers must pass these same static objects.
/// </summary>
public class EPopupTypes
{
	/// <summary>
	/// ErrorPopup is the prefab for most kinds; the waiting and room kinds load WaitingPopup, only
	/// MATCHMAKING_POPUP loads CancelableWaitingPopup, and the two leave confirmations load
	/// ConfirmationPopup.
	/// </summary>
	public static EPopupTypes ERROR = new EPopupTypes("Error_Popup", "UI/Popup/ErrorPopup");

	public static EPopupTypes LOGGED_OUT_USER = new EPopupTypes("Logged_Out_User", "UI/Popup/ErrorPopup");

	public static EPopupTypes USER_ALREADY_SIGNED_IN = new EPopupTypes("User_Already_Signed_In_Popup", "UI/Popup/ErrorPopup");

	public static EPopupTypes MAIN_USER_SIGNOUT_IMPOSSIBLE = new EPopupTypes("No_Main_User_Signout", "UI/Popup/ErrorPopup");

	public static EPopupTypes MATCHMAKING_FAILED = new EPopupTypes("Matchmaking_Failed", "UI/Popup/ErrorPopup");

	public static EPopupTypes NO_XBOX_GOLD = new EPopupTypes("No_Live_Gold", "UI/Popup/ErrorPopup");

	public static EPopupTypes ONLINE_BANNED = new EPopupTypes("Online_Banned", "UI/Popup/ErrorPopup");

	public static EPopupTypes HOST_DISCONNECTED = new EPopupTypes("Host_Disconnected", "UI/Popup/ErrorPopup");

	public static EPopupTypes FAILED_REGISTER_MATCHMAKING = new EPopupTypes("Failed_Register_Matchmaking", "UI/Popup/ErrorPopup");

	public static EPopupTypes DLC_PURCHASED = new EPopupTypes("DLC_Purchased_Popup", "UI/Popup/ErrorPopup");

	public static EPopupTypes WAITING_STORAGE = new EPopupTypes("Waiting_Storage_Popup", "UI/Popup/WaitingPopup");

	public static EPopupTypes CREATING_ROOM_POPUP = new EPopupTypes("Creating_Room_Popup", "UI/Popup/WaitingPopup");

	public static EPopupTypes JOINING_INVITE_ROOM = new EPopupTypes("Joining_Room_Popup", "UI/Popup/WaitingPopup");

	public static EPopupTypes OPENING_STORE = new EPopupTypes("Opening_Store_Popup", "UI/Popup/WaitingPopup");

	public static EPopupTypes INVITE_MATCHMAKING_WAIT = new EPopupTypes("INVITE_MATCHMAKING_WAIT", "UI/Popup/WaitingPopup");

	public static EPopupTypes MATCHMAKING_POPUP = new EPopupTypes("Matchmaking_Popup", "UI/Popup/CancelableWaitingPopup");

	public static EPopupTypes HOST_LEFT_POPUP = new EPopupTypes("Host_Leave_Popup", "UI/Popup/WaitingPopup");

	public static EPopupTypes ONLINE_MENU_LEAVE_CONFIRMATION = new EPopupTypes("Online_Menu_Leave_Confirmation", "UI/Popup/ConfirmationPopup");

	public static EPopupTypes ONLINE_IN_GAME_LEAVE_CONFIRMATION = new EPopupTypes("Online_In_Game_Leave_Confirmation", "UI/Popup/ConfirmationPopup");

	public static EPopupTypes GAME_FULL = new EPopupTypes("Game_Full", "UI/Popup/ErrorPopup");

	public static EPopupTypes NO_USER_LINKED_CONTROLLER = new EPopupTypes("No_User_Controller", "UI/Popup/ErrorPopup");

	public static EPopupTypes INVITE_MATCH_FAILED = new EPopupTypes("Invite_match_failed", "UI/Popup/ErrorPopup");

	public static EPopupTypes STORE_ERROR = new EPopupTypes("Store_error", "UI/Popup/ErrorPopup");

	public static EPopupTypes XBOX_LIVE_UNREACHABLE = new EPopupTypes("Xbox_live_unreachable", "UI/Popup/ErrorPopup");

	/// <summary>
	/// Type key such as "Error_Popup"; the constructor stores both strings as given, without
	/// checks.
	/// </summary>
	private string mType;

	private string mResourcePath;

	public string Type
	{
		get
		{
			return mType;
		}
	}

	public string ResourcePath
	{
		get
		{
			return mResourcePath;
		}
	}

	public EPopupTypes(string aType, string aResourcePath)
	{
		mType = aType;
		mResourcePath = aResourcePath;
	}
}
