/// <summary>
/// Singleton behaviour with no members of its own; its Instance is set when the component awakes.
/// </summary>
public class ChainsawCoroutines : ChainsawSingleton<ChainsawCoroutines>
{
}
