/// <summary>
/// A pair of values.
/// </summary>
public class STuple<T0, T1>
{
	public T0 item0;
	public T1 item1;

	public STuple(T0 aItem0, T1 aItem1)
	{
		item0 = aItem0;
		item1 = aItem1;
	}
}
