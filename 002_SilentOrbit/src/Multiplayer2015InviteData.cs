/// <summary>
/// Immutable holder for one invite: a numeric id, the accepter and inviter UIDs and a handle
/// string, all set in the constructor and exposed through read-only properties.
/// </summary>
public class Multiplayer2015InviteData
{
	private int mId;

	private string mAccepterUID;

	private string mInviterUID;

	private string mHandle;

	public Multiplayer2015InviteData(int aId, string aAccepterUid, string aInviterUID, string aHandle)
	{
		mId = aId;
		mAccepterUID = aAccepterUid;
		mInviterUID = aInviterUID;
		mHandle = aHandle;
	}

	public int Id
	{
		get
		{
			return mId;
		}
	}

	public string AccepterUid
	{
		get
		{
			return mAccepterUID;
		}
	}

	public string InviterUID
	{
		get
		{
			return mInviterUID;
		}
	}

	public string Handle
	{
		get
		{
			return mHandle;
		}
	}
}
