/// <summary>
/// What a GlobalEvents listener receives: the arguments given to Dispatch, in order.
/// </summary>
public class GlobalEventObject
{
	public object[] parameters;

	public GlobalEventObject(object[] aParameters)
	{
		parameters = aParameters;
	}
}
