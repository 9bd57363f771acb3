public static class TextMeshExtensions
{
	/// <summary>
	/// Sets the text, a null text (a name not yet known) becoming empty.
	/// </summary>
	public static void ValidateAndChangeText(this tk2dTextMesh aTextMesh, string aText)
	{
		aTextMesh.text = aText ?? string.Empty;
	}
}
