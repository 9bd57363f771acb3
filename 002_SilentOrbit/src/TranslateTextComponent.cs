/*
 * At Start, sets the text mesh to the uppercased translation of the term and commits it.
 */
using UnityEngine;
using I2.Loc;

public class TranslateTextComponent : MonoBehaviour
{
	public string textTranslation;

	void Start ()
	{
		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		textMesh.text = LocalizationManager.GetTermTranslation(textTranslation, false).ToUpper();
		textMesh.Commit();
	}
}
