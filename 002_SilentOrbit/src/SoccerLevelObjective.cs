/*
 * Runs soccer rounds on top of the timed objective. The first StartGame starts the base game and
 * caches the players; each later call, on the server, re-enables respawn and resets those cached
 * players. Goal disables respawn, waits a second, kills everyone, waits another, resets positions
 * on the server and asks LevelManager for a new round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoccerLevelObjective : TimedLevelObjective
{
	private bool mIsFirstSpawnDone;
	private List<Character> mCharacters;
	
	public SoccerLevelObjective() {}
	
	public override void StartGame ()
	{
		if(mIsFirstSpawnDone)
		{
			if(BoltNetwork.isServer)
			{
				for(int i=0; i<mCharacters.Count; i++)
				{
					mCharacters[i].CanRespawn = true;
					mCharacters[i].DoReset();
				}
			}
		}
		else
		{
			base.StartGame();
			// Cached once, so players who join later are not reset by later rounds.
			mCharacters = CharacterManager.Instance.CharactersWithoutNinjas;
			mIsFirstSpawnDone = true;
		}
	}
	
    public void Goal()
	{
		StartCoroutine(RestartCoroutine());
	}
	
	private IEnumerator RestartCoroutine()
	{
		for (int i = 0; i < CharacterManager.Instance.Characters.Count; i++)
		{
			CharacterManager.Instance.Characters[i].CanRespawn = false;
		}
		
		// Wait for a second and then kill everyone. So we can play an animation
		yield return new WaitForSeconds(1f);
		KillAllCharacters();
		
		yield return new WaitForSeconds(1f);
		
		if(BoltNetwork.isServer)
		{
			//Reset all positions
			for(int i=0; i<mCharacters.Count; i++)
			{
				mCharacters[i].ResetPositionServer();
			}
		}
		
		LevelManager.Instance.StartNewRound();
	}
	
    private void KillAllCharacters()
    {
        for (int i = 0; i < CharacterManager.Instance.Characters.Count; i++)
        {
            CharacterManager.Instance.Characters[i].Suicide(false);
        }
    }
}
