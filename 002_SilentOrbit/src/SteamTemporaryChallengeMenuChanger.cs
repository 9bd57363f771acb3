/*
 * On Awake, clears every child challenge's unlock requirement and renames the Permadeath_01 to
 * Permadeath_06 entries to Challenge1 to Challenge6, which fixes their order under
 * ChallengesMenuItem's name sort. The sixth entry is deactivated, so InitializeItems drops it from
 * the carousel.
 */
using UnityEngine;

public class SteamTemporaryChallengeMenuChanger : ChainsawBehaviour
{
	void Awake()
	{
		ChallengeSubItem[] lItems = GetComponentsInChildren<ChallengeSubItem>(true);

		for(int i = 0; i < lItems.Length; i ++)
		{
			lItems[i].requiredChallengeComplete = null;

			switch(lItems[i].sceneName)
			{
			case "Permadeath_01":
				lItems[i].gameObject.name = "Challenge1";
			break;
			case "Permadeath_02":
				lItems[i].gameObject.name = "Challenge2";
			break;
			case "Permadeath_03":
				lItems[i].gameObject.name = "Challenge3";
			break;
			case "Permadeath_04":
				lItems[i].gameObject.name = "Challenge4";
			break;
			case "Permadeath_05":
				lItems[i].gameObject.name = "Challenge5";
			break;
			case "Permadeath_06":
				lItems[i].gameObject.name = "Challenge6";
				lItems[i].gameObject.SetActive(false);
			break;
			}
		}
	}
}
