/*
 * Runs a mode where each player must kill every other player in a personal, shuffled order. The
 * server builds and broadcasts each killer's target list in InitGame; SetPlayerTargets stores a
 * list per player id, StartGame points each player at the head of its list, and Kill advances a
 * killer only when the current target dies. The first player to empty the list ends the game, and
 * RemoveCharacter purges a leaving player from every list and moves on any killer who was hunting
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using UdpKit;

public class SerialKillerLevelObjective : AbstractLevelObjective
{
	/// <summary>
	/// Remaining targets per killer id; the head entry is the current target.
	/// </summary>
	private Dictionary<int, List<Character>> mCharactersToKill;
	/// <summary>
	/// Current target per killer id.
	/// </summary>
	private Dictionary<int, Character> mTargets;
	private bool mIsInit;
	private bool mIsLastKillDone;
	private SerialKillerScoring mTempScoring;
	/// <summary>
	/// How many times each opponent appears in a killer's list.
	/// </summary>
	public int mKillCountForEachCharacter = 1;

	public SerialKillerLevelObjective()
	{}
	
	private void Awake ()
	{
		mCharactersToKill = new Dictionary<int, List<Character>>();
		mTargets = new Dictionary<int, Character>();
	}
	
	public void SetPlayerTargets(Character aPlayer, List<Character> aTargets)
	{
		// Add throws if the same player id is given twice.
		mCharactersToKill.Add(aPlayer.Id, aTargets);
		SpawnPointManager.Instance.GetSpawnPoint(aPlayer.Id).InitSerialKiller();
	}

	public override void InitGame ()
	{
		base.InitGame ();
		
		if (!BoltNetwork.isServer)
			return;
		
		List<Character> aCharacters = CharacterManager.Instance.CharactersWithoutNinjas;
		foreach (Character aCharacter in aCharacters)
		{
			List<Character> aTargets = new List<Character>();
			Character aKiller = aCharacter;

			foreach (Character aTarget in aCharacters)
			{
				if(aKiller != aTarget)
				{
					// Example: 4 players with a count of 2 give each killer its 3 opponents twice,
					// 6 entries.
					for (int i = 0; i < mKillCountForEachCharacter; i ++)
					{
						aTargets.Add(aTarget);
					}
				}
			}

			// Integer Random.Range excludes the maximum, so the list is shuffled 1 to 4 times.
			int aTimeToShuffle = Random.Range(1, 5);
			for(int i = 0; i < aTimeToShuffle; i ++)
			{
				aTargets.Shuffle();
			}
			
			SerialKillerTargetListProtocolToken aProtocolToken = new SerialKillerTargetListProtocolToken
			{
				targets = aTargets,
				killer = aKiller,
			};
			
			SerialKillerTargetListResponse aSetColorResponse = SerialKillerTargetListResponse.Create(Bolt.GlobalTargets.Everyone);
			aSetColorResponse.data = aProtocolToken;
			aSetColorResponse.Send();
		}
	}
	
	public override void StartGame()
	{
		base.StartGame();
		
		List<Character> aCharacters = CharacterManager.Instance.CharactersWithoutNinjas;
		foreach (Character aCharacter in aCharacters)
		{
			InitTarget (aCharacter);
		}
	}
	
	private void InitTarget (Character aTarget)
	{
		int aTargetId = aTarget.Id;
		// Every player id needs a list from SetPlayerTargets by now or the lookups throw; the flag
		// color is the target's SkinId plus 1.
		mTargets.Add (aTargetId, mCharactersToKill[aTargetId][0]);
		SpawnPointManager.Instance.GetSpawnPoint(aTargetId).SetSerialKillerFlagColor(mTargets[aTargetId].SkinId + 1);
		SpawnPointManager.Instance.GetSpawnPoint(aTargetId).ShowSerialKillerFlag();
		
		mTempScoring = (aTarget.Scoring as SerialKillerScoring);
		mTempScoring.SerialKill(mCharactersToKill[aTargetId].Count);
	}
	
	public void Kill (Character aKiller, Character aKilled)
	{
		if(mIsLastKillDone) return;
		// Kills by a Ninja are credited to its Owner.
		if(aKiller is Ninja)
		{
			aKiller = (aKiller as Ninja).Owner;
		}
		
		// Kills of anyone but the current target are ignored; Remove drops only the first matching
		// entry, so a repeated target stays listed.
		if(aKilled == mTargets[aKiller.Id])
		{
			mCharactersToKill[aKiller.Id].Remove(aKilled);
			if(mCharactersToKill[aKiller.Id].Count == 0)
			{
				// Only the first emptied list counts, and every later kill is ignored from here
				// on.
				mIsLastKillDone = true;
				
				Invoke("EndGame", 0.75f);
			}
			else
			{
				mTargets[aKiller.Id] = mCharactersToKill[aKiller.Id][0];
				SpawnPointManager.Instance.GetSpawnPoint(aKiller.Id).ChangeSerialKillerFlag(mTargets[aKiller.Id].SkinId + 1);
				AudioController.Play(ESound.SerialKill.ToString(), aKiller.transform.position, null);
			}
			
			mTempScoring = (aKiller.Scoring as SerialKillerScoring);
			mTempScoring.SerialKill(mCharactersToKill[aKiller.Id].Count);
		}
	}
	
	public void RemoveCharacter(int aCharacterId)
	{
		if(CharacterManager.Instance == null)
			return;

		foreach(KeyValuePair<int, List<Character>> kv in mCharactersToKill)
		{
			Character aCharacter = CharacterManager.Instance.GetCharacterById(kv.Key);
			if(aCharacter == null)
			{
				continue;
			}
			// Walks backwards so a removal does not shift the entries still to be visited; null
			// entries are purged too, and the score is refreshed after each removal.
			for(int i=kv.Value.Count-1; i>=0; i--)
			{
				if(kv.Value[i] == null || kv.Value[i].Id == aCharacterId)
				{
					kv.Value.Remove(kv.Value[i]);
					(aCharacter.Scoring as SerialKillerScoring).SerialKill(mCharactersToKill[aCharacter.Id].Count);
				}
			}
		}
		
		// Affected killers are collected first because Kill writes to mTargets, which cannot
		// change while it is being enumerated.
		List<STuple<Character, Character>> aCharactersToKill = new List<STuple<Character, Character>>();
		foreach(KeyValuePair<int, Character> kv in mTargets)
		{
			if(kv.Value == null || kv.Value.Id == aCharacterId)
			{
				aCharactersToKill.Add(new STuple<Character, Character>(CharacterManager.Instance.GetCharacterById(kv.Key), kv.Value));
			}
		}
		
		for(int i=0; i<aCharactersToKill.Count; i++)
		{
			// Kill finds the removed entry already gone from the list, so it only moves the killer
			// to its next target or ends the game if none remain.
			Kill(aCharactersToKill[i].item0, aCharactersToKill[i].item1);
		}
	}
	
	private void EndGame ()
	{
		mGameIsFinished = true;
	}
	
	public Character GetTarget (Character aCharacter)
	{
		// Throws if the character has no target entry.
		return mTargets[aCharacter.Id];
	}
}
