public static class TextMeshExtensions
{
	/// <summary>
	/// Sets the text after raising maxChars to its length, so a long name is not cut when the mesh
	/// commits; a null text becomes empty.
	/// </summary>
	public static void ValidateAndChangeText(this tk2dTextMesh aTextMesh, string aText)
	{
		aText = aText ?? string.Empty;
		if (aText.Length > aTextMesh.maxChars)
		{
			aTextMesh.maxChars = aText.Length;
		}
		aTextMesh.text = aText;
	}
}
