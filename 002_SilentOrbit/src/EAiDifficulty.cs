/// <summary>
/// Bot difficulty. None (0) means no bots; the AI formulas use the int value, so each step up
/// changes reaction times, leads and path quality.
/// </summary>
public enum EAiDifficulty
{
	None = 0,
	Easy,
	Medium,
	Hard,
	Extreme
}
