/*
 * Pressing R switches the localization language to French (Canada) when that language is
 * available.
 */
using UnityEngine;

public class ForceLanguage : MonoBehaviour
{
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.R) && I2.Loc.LocalizationManager.HasLanguage("French (Canada)", true))
		{
			I2.Loc.LocalizationManager.CurrentLanguage = "French (Canada)";
		}
	}
}
