/// <summary>
/// What a GlobalEvents listener receives: the name it was dispatched under and the arguments given
/// to Dispatch, in order.
/// </summary>
public class GlobalEventObject
{
	public string name;
	public object[] parameters;

	public GlobalEventObject(string aName, object[] aParameters)
	{
		name = aName;
		parameters = aParameters;
	}
}
