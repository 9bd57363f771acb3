/// <summary>
/// DLC descriptor pairing a name with an Xbox product ID string; marketplace checks take it as
/// their DLC argument.
/// </summary>
public class PossibleDLC
{
	private string mName;
	private string mXboxProductID;
	
	public PossibleDLC(string aName, string aXboxProductID)
	{
		mName				= aName;
		mXboxProductID		= aXboxProductID;
	}
	
	public static PossibleDLC MORE_MODES_AND_KNIGHTS	= new PossibleDLC("DLC1", "00000000-0000-0000-0000-000000000000");
	
	public string XboxProductID
	{
		get{
			return mXboxProductID;
		}
	}
	
	public string Name
	{
		get{
			return mName;
		}
	}
}
