/*
 * Keeps the match's character registries and answers the nearest, filter and ranking queries that
 * run over them. InitPlayerList fills the lists from Player and AI tagged objects and hooks
 * StartGame, which fires once, enables player input and activates every AI. Add and remove calls
 * then keep the lists in step as ninjas and AIs come and go. The query methods share scratch
 * fields and two scratch lists, so a returned list or cached value is overwritten by the next
 * query that uses the same field. At the end of a match, score snapshots are gathered into
 * OfflineCharacterData, which is then sorted for ranking and used to pick the winner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bolt;
using Smooth.Slinq;
using UnityEngine;

public class CharacterManager : ChainsawBehaviour {
	/// <summary>
	/// Awake sets this, so Instance returns the most recently awakened manager.
	/// </summary>
	private static CharacterManager mInstance;

	/// <summary>
	/// Holds every registered character: tagged players and AIs, plus ninjas and AIs added later.
	/// </summary>
	private List<Character> mCharacters;
	/// <summary>
	/// Filled only from tagged objects in InitPlayerList and shrunk only by RemoveCharacter; ninjas
	/// and AddCharacterAI entries never enter it, so friendly queries, team counts and scoring skip
	/// them.
	/// </summary>
	private List<Character> mCharactersWithoutNinjas;
	/// <summary>
	/// Player-tagged characters only; StartGame enables their PlayerControls.
	/// </summary>
	private List<Character> mPlayers;
	private List<Character> mNinjas;
    private List<CharacterAI> mCharacterAIs;
    /// <summary>
    /// Rebuilt from scratch on every CheckForMinionsAchievement call.
    /// </summary>
    private Dictionary<Character, int> mNinjaOwners;

    /// <summary>
    /// Scratch state reused by the query methods; GetFarthestCharacterFromOthersAlive uses the _2,
    /// _3 and _4 fields because GetClosestCharacterAlive overwrites _1 while it runs.
    /// </summary>
    private Character mTempCharacter_1;
    private Character mTempCharacter_2;
	private CharacterAI mTempCharacterAI_1;
	private Ninja mTempNinja_1;
	
	/// <summary>
	/// Returned directly by several queries, so a caller must copy it before making another query
	/// that clears it.
	/// </summary>
	private List<Character> mTempCharacterList_1;
	private List<CharacterAI> mTempCharacterAIList_1;

    private float mTempFloat_1;
    private float mTempFloat_2;
    private float mTempFloat_3;
    private float mTempFloat_4;
	/// <summary>
	/// Hard is kept only until Start reads the configured difficulty from DataManager.
	/// </summary>
	private EAiDifficulty mAiDifficulty = EAiDifficulty.Hard;
	private List<OfflineCharacterData> mOfflineCharacterData;
	
	private void Awake() {
		mInstance = this;
		mTempCharacterList_1 = new List<Character>();
		mTempCharacterAIList_1 = new List<CharacterAI>();
		mOfflineCharacterData = new List<OfflineCharacterData>();
		mNinjaOwners = new Dictionary<Character, int>();
		
		mCharacters = new List<Character>();
		mCharactersWithoutNinjas = new List<Character>();
		mPlayers = new List<Character>();
		mNinjas = new List<Character>();
        mCharacterAIs = new List<CharacterAI>();
	}

    protected override void OnDestroy() {
        base.OnDestroy();
        // Removes the subscription in case the game never started and StartGame never unsubscribed
        // itself.
        LevelManager.Instance.OnGameStart -= StartGame;
    }

    private void Start() {
		mAiDifficulty = DataManager.Instance.AIDifficulty;
	}
	
	/// <summary>
	/// Resets the character lists but leaves mOfflineCharacterData untouched.
	/// </summary>
	public void InitPlayerList() {
		mCharacters.Clear();
		mCharactersWithoutNinjas.Clear();
		mPlayers.Clear();
		mNinjas.Clear();
        mCharacterAIs.Clear();

        // Each Player-tagged object is expected to carry a Character component and is entered in
        // three lists.
        GameObject[] players = GameObject.FindGameObjectsWithTag(Enums.Stringify(ETag.Player));
		for (int i = 0; i < players.Length; i++) {
            mCharacters.Add(players[i].GetComponent<Character>());
            mCharactersWithoutNinjas.Add(players[i].GetComponent<Character>());
            mPlayers.Add(players[i].GetComponent<Character>());
		}

		GameObject[] kinematicPlayers = GameObject.FindGameObjectsWithTag(Enums.Stringify(ETag.AI));
		for (int i = 0; i < kinematicPlayers.Length; i++) {
			mCharacters.Add(kinematicPlayers[i].GetComponent<Character>());
            mCharactersWithoutNinjas.Add(kinematicPlayers[i].GetComponent<Character>());
            // An AI-tagged object is always registered as a Character, but its CharacterAI lookup
            // may be null.
            mCharacterAIs.Add(kinematicPlayers[i].GetComponent<CharacterAI>());

            // Pops the null entry just added, so mCharacterAIs holds only real CharacterAI
            // components.
            if (mCharacterAIs[mCharacterAIs.Count - 1] == null) {
                mCharacterAIs.RemoveAt(mCharacterAIs.Count - 1);
            }
		}

		// StartGame unsubscribes itself when it runs, making the start handling one-shot.
		LevelManager.Instance.OnGameStart += StartGame;
	}

	/// <summary>
	/// Leaves mPlayers and mCharacterAIs as they are.
	/// </summary>
	public void RemoveCharacter(Character aCharacter) {
		mCharactersWithoutNinjas.Remove(aCharacter);
		mCharacters.Remove(aCharacter);
	}

	/// <summary>
	/// A ninja joins mCharacters and mCharacterAIs but not mCharactersWithoutNinjas.
	/// </summary>
	public void AddNinja(Ninja aNinja) {
		mNinjas.Add(aNinja);
		mCharacters.Add(aNinja);
		mCharacterAIs.Add(aNinja);
		
		CheckForMinionsAchievement();
	}
	
	/// <summary>
	/// Counts live ninjas per owner each time one is added. For example, an owner reaching 8 ninjas
	/// who is handled on this peer triggers the unlock request, and it is requested again on every
	/// later add while the count stays at 8 or more.
	/// </summary>
	private void CheckForMinionsAchievement() {
		mNinjaOwners.Clear();
		for (int i = 0; i < mNinjas.Count; i++) {
			mTempNinja_1 = mNinjas[i] as Ninja;
			if (!mNinjaOwners.ContainsKey(mTempNinja_1.Owner)) {
				mNinjaOwners.Add(mTempNinja_1.Owner, 1);
			}
			else {
				mNinjaOwners[mTempNinja_1.Owner]++;
			}
		}

		foreach (KeyValuePair<Character, int> pair in mNinjaOwners) {
			if (pair.Value >= 8 && pair.Key.IsCharacterIsHandledByMe) {
				PlatformManager.Achievements.UnlockAchievement(pair.Key.Controls, EPlatformAchievement.MINIONS_ARMY);
			}
		}
	}
	
	public void RemoveNinja(Ninja aNinja) {
		mNinjas.Remove(aNinja);
		mCharacters.Remove(aNinja);
		mCharacterAIs.Remove(aNinja);
	}

	public void AddCharacterAI(CharacterAI aCharacterAI) {
		mCharacters.Add(aCharacterAI);
		mCharacterAIs.Add(aCharacterAI);
	}
	
	public void RemoveCharacterAI(CharacterAI aCharacterAI) {
		mCharacters.Remove(aCharacterAI);
		mCharacterAIs.Remove(aCharacterAI);
	}
	
	public void SetDifficulty(EAiDifficulty aDifficulty) {
		mAiDifficulty = aDifficulty;
	}
	
	public void MegakillAll() {
		Characters.Slinq()
			.ForEach((character) => character.MegaKill());
	}
	
	/// <summary>
	/// Takes the top-ranked snapshot and finds the character with the same Id, returning null if
	/// none matches. It needs at least one offline entry, or characters[0] throws.
	/// </summary>
	public Character GetWinningCharacter() {
		List<OfflineCharacterData> characters = GetCharactersOrderedByScore();
		return CharactersWithoutNinjas.Slinq()
			.FirstOrDefault((t, characterIdToFind) => t.Id == characterIdToFind, characters[0].id);
	}

	/// <summary>
	/// Team maps use team sorting; otherwise CharacterOrderer sorts the snapshots for the current
	/// game mode.
	/// </summary>
	public List<OfflineCharacterData> GetCharactersOrderedByScore() {
		if (DataManager.Instance.CurrentMap.teamGame) {
			return GetSortedCharactersTeam();
		}
		return CharacterOrderer.GetSortedCharactersForGameMode(mOfflineCharacterData, DataManager.Instance.CurrentMap.gameMode);
	}

	private List<OfflineCharacterData> GetSortedCharactersTeam() {
		// Sorts a copy so the stored snapshot order is not changed.
		List<OfflineCharacterData> characters = new List<OfflineCharacterData>(mOfflineCharacterData);
		
		// Only team ids 1 and 2 are ranked; entries with any other team id are left out of the
		// result.
		List<OfflineCharacterData> teamOne = characters.Where(data => data.teamId == 1).OrderByDescending(o => o.score).ToList();
		List<OfflineCharacterData> teamTwo = characters.Where(data => data.teamId == 2).OrderByDescending(o => o.score).ToList();

		List<OfflineCharacterData> sortedCharacters = new List<OfflineCharacterData>();

		if (teamOne.Count > 0 && teamTwo.Count > 0) {
			// GetTeamScore sums the whole team, so comparing the first members compares team
			// totals. Example: team one scores 10 and 5, team two scores 12; 15 >= 12 gives the
			// order 10, 5, 12. A tie puts team one first.
			if (teamOne[0].GetTeamScore() >= teamTwo[0].GetTeamScore()) {
				sortedCharacters.AddRange(teamOne);
				sortedCharacters.AddRange(teamTwo);
			}
			else {
				sortedCharacters.AddRange(teamTwo);
				sortedCharacters.AddRange(teamOne);
			}
		}
		else if (teamOne.Count == 0 && teamTwo.Count > 0) {
			sortedCharacters.AddRange(teamTwo);
		}
		else if (teamTwo.Count == 0 && teamOne.Count > 0) {
			sortedCharacters.AddRange(teamOne);
		}
		
		// Empty when neither team has entries.
		return sortedCharacters;
	}
	
	private void StartGame() {
		LevelManager.Instance.OnGameStart -= StartGame;

		foreach(Character character in mPlayers) {
            character.GetComponent<PlayerControls>().mIsEnabled = true;
		}
        
        ActivateAllAI();
	}

    /// <summary>
    /// Also activates ninjas and AIs added after init, since they share mCharacterAIs.
    /// </summary>
    public void ActivateAllAI() {
        for (int i = 0; i < mCharacterAIs.Count; ++i) {
			mCharacterAIs[i].Activate();
		}
    }

    public void DeactivateAllAI() {
        for (int i = 0; i < mCharacterAIs.Count; ++i) {
			mCharacterAIs[i].Deactivate();
		}
    }

    public void KillNinjas() {
		for (int i = 0; i < mNinjas.Count; ++i) {
			mNinjas[i].Suicide(true);
		}
	}

	/// <summary>
	/// Includes ninjas and AIs.
	/// </summary>
	public void KillAll() {
		for (int i = 0; i < mCharacters.Count; ++i) {
			mCharacters[i].Suicide(true);
		}
	}
	
	public void BlockAllRespawn() {
		for (int i = 0; i < mCharacters.Count; ++i) {
			mCharacters[i].CanRespawn = false;
		}
	}
	
	public void UnblockAllRespawn() {
		for (int i = 0; i < mCharacters.Count; ++i) {
			mCharacters[i].CanRespawn = true;
		}
	}

    /// <summary>
    /// The result includes enemy ninjas and is the shared scratch list.
    /// </summary>
    public List<Character> GetEnemiesAlive(int aSelfTeam) {
		mTempCharacterList_1.Clear();
		for (int i = 0; i < mCharacters.Count; ++i) {
			if (mCharacters[i] != null && mCharacters[i].IsAlive && mCharacters[i].TeamId != aSelfTeam) {
                mTempCharacterList_1.Add(mCharacters[i]);
			}
		}
		return mTempCharacterList_1;
	}
    
	public List<Character> GetEnemiesInRangeAlive(int aSelfTeam, float aRange, Vector3 aPosition) {
        mTempCharacterList_1.Clear();
		// Squared once so that each check compares against sqrMagnitude without a square root. For
		// example, range 3 becomes 9, and a character exactly 3 away is excluded by the strict
		// less-than.
		aRange *= aRange;
		for (int i = 0; i < mCharacters.Count; ++i) {
			if (mCharacters[i] != null && mCharacters[i].IsAlive && mCharacters[i].TeamId != aSelfTeam) {
				if ((mCharacters[i].transform.position - aPosition).sqrMagnitude < aRange) {
                    mTempCharacterList_1.Add(mCharacters[i]);
				}
			}
		}
		return mTempCharacterList_1;
	}

	public void DisableAllCharacters() {
		foreach (Character character in mCharacters) {
			character.gameObject.SetActive(false);
		}
	}
	
    /// <summary>
    /// Takes no team filter, so the result may be any living character. The 1e9 starting value
    /// means characters farther than about 31623 units are never chosen.
    /// </summary>
    public Character GetClosestTowerPlayerAlive(Vector3 aPosition) {
		mTempCharacter_1 = null;
		mTempFloat_1 = 1000000000f;
		for (int i = 0; i < mCharacters.Count; ++i) {
			if (mCharacters[i] != null && mCharacters[i].IsAlive) {
				mTempFloat_2 = (mCharacters[i].transform.position - aPosition).sqrMagnitude;
				if (mTempFloat_2 < mTempFloat_1) {
					mTempFloat_1 = mTempFloat_2;
					mTempCharacter_1 = mCharacters[i];
				}
			}
		}
		return mTempCharacter_1;
	}
	
	public Character GetClosestCharacterAlive(Character aSelfCharacter) {
		mTempCharacter_1 = null;
		mTempFloat_1 = 1000000000f;
		for (int i = 0; i < mCharacters.Count; ++i) {
			// Excludes the caller itself so it does not report itself at distance zero.
			if ((mCharacters[i] != null) && (aSelfCharacter != mCharacters[i]) && mCharacters[i].IsAlive) {
				mTempFloat_2 = (mCharacters[i].transform.position - aSelfCharacter.transform.position).sqrMagnitude;
				if (mTempFloat_2 < mTempFloat_1) {
					mTempFloat_1 = mTempFloat_2;
					mTempCharacter_1 = mCharacters[i];
				}
			}
		}
		return mTempCharacter_1;
	}
	
    public Character GetClosestEnemyAlive(int aSelfTeam, Vector3 aPosition) {
		mTempCharacter_1 = null;
		mTempFloat_1 = 1000000000f;
		for (int i = 0; i < mCharacters.Count; ++i) {
			if (mCharacters[i] != null && mCharacters[i].IsAlive && mCharacters[i].TeamId != aSelfTeam) {
				mTempFloat_2 = (mCharacters[i].transform.position - aPosition).sqrMagnitude;
				if (mTempFloat_2 < mTempFloat_1) {
					mTempFloat_1 = mTempFloat_2;
					mTempCharacter_1 = mCharacters[i];
				}
			}
		}
		return mTempCharacter_1;
	}
	
	public Character GetClosestEnemyAliveNotInJail(int aSelfTeam, Vector3 aPosition) {
		mTempCharacter_1 = null;
		mTempFloat_1 = 1000000000f;
		for (int i = 0; i < mCharacters.Count; ++i) {
			if (mCharacters[i] != null && mCharacters[i].IsAlive && mCharacters[i].TeamId != aSelfTeam && !mCharacters[i].IsJailed) {
				mTempFloat_2 = (mCharacters[i].transform.position - aPosition).sqrMagnitude;
				if (mTempFloat_2 < mTempFloat_1) {
					mTempFloat_1 = mTempFloat_2;
					mTempCharacter_1 = mCharacters[i];
				}
			}
		}
		return mTempCharacter_1;
	}
	
	public Character GetClosestEnemyAliveExceptSpecificCharacter(int aSelfTeam, Vector3 aPosition, Character aExceptCharacter) {
		mTempCharacter_1 = null;
		mTempFloat_1 = 1000000000f;
		for (int i = 0; i < mCharacters.Count; ++i) {
			if (mCharacters[i] != null && mCharacters[i].IsAlive && mCharacters[i].TeamId != aSelfTeam && mCharacters[i] != aExceptCharacter) {
				mTempFloat_2 = (mCharacters[i].transform.position - aPosition).sqrMagnitude;
				if (mTempFloat_2 < mTempFloat_1) {
					mTempFloat_1 = mTempFloat_2;
					mTempCharacter_1 = mCharacters[i];
				}
			}
		}
		return mTempCharacter_1;
	}
	
	/// <summary>
	/// Finds the living non-ninja whose nearest living neighbour is farthest away. Neighbours are
	/// searched in mCharacters, so a nearby ninja does count. The result is null when fewer than
	/// two characters are alive or when all of them share one position.
	/// </summary>
	public Character GetFarthestCharacterFromOthersAlive() {
		mTempFloat_3 = 0;
		mTempCharacter_2 = null;
		mTempCharacterList_1.Clear();
		
		for (int i = 0; i < mCharactersWithoutNinjas.Count; ++i) {
			if (mCharactersWithoutNinjas[i] != null && mCharactersWithoutNinjas[i].IsAlive) {
				mTempCharacterList_1.Add(mCharactersWithoutNinjas[i]);
			}
		}
		
		for (int i = 0; i < mTempCharacterList_1.Count; ++i) {
			// This call overwrites mTempCharacter_1 and mTempFloat_1/2.
			mTempCharacter_1 = GetClosestCharacterAlive(mTempCharacterList_1[i]);
			if (mTempCharacter_1 != null) {
				mTempFloat_4 = (mTempCharacter_1.transform.position - mTempCharacterList_1[i].transform.position).sqrMagnitude;
				if (mTempFloat_4 > mTempFloat_3) {
					mTempFloat_3 = mTempFloat_4;
					mTempCharacter_2 = mTempCharacterList_1[i];
				}
				
				// If B is A's nearest neighbour, B's own nearest distance is at most |AB| and so
				// cannot strictly beat A. B is therefore dropped when it is still ahead in the
				// list. Removing only later entries keeps index i valid.
				if (mTempCharacterList_1.IndexOf(mTempCharacter_1) > i) {
					mTempCharacterList_1.Remove(mTempCharacter_1);
				}
			}
			else {
				// No neighbour means the current character is the only one alive, so there is
				// nothing to measure.
				break;
			}
		}
		return mTempCharacter_2;
	}
	
	public Character GetClosestEnemyInRangeAlive(int aSelfTeam, float aRange, Vector3 aPosition) {
		mTempCharacter_1 = null;
		// Seeding the best distance with the squared range makes anything at or beyond the range
		// unselectable, giving null when none is closer.
		mTempFloat_1 = (aRange * aRange);
		for (int i = 0; i < mCharacters.Count; ++i) {
			if (mCharacters[i] != null && mCharacters[i].IsAlive && mCharacters[i].TeamId != aSelfTeam) {
				mTempFloat_2 = (mCharacters[i].transform.position - aPosition).sqrMagnitude;
				if (mTempFloat_2 < mTempFloat_1) {
					mTempFloat_1 = mTempFloat_2;
					mTempCharacter_1 = mCharacters[i];
				}
			}
		}
		return mTempCharacter_1;
	}
	
	/// <summary>
	/// Counts dead characters too, and has no null check on entries.
	/// </summary>
	public int GetNbrPlayerInTeam(int aTeamId) {
		int returnVal = 0;
		for (int i = 0; i < mCharactersWithoutNinjas.Count; ++i) {
			if (mCharactersWithoutNinjas[i].TeamId == aTeamId) {
				++returnVal;
			}
		}
		return returnVal;
	}
	
    /// <summary>
    /// Fills the same scratch list as GetEnemiesAlive, so either call clears the other's result.
    /// </summary>
    public List<Character> GetFriendliesAlive(int aSelfTeam) {
        mTempCharacterList_1.Clear();
		for (int i = 0; i < mCharactersWithoutNinjas.Count; ++i) {
			if (mCharactersWithoutNinjas[i] != null && mCharactersWithoutNinjas[i].IsAlive && mCharactersWithoutNinjas[i].TeamId == aSelfTeam) {
                mTempCharacterList_1.Add(mCharactersWithoutNinjas[i]);
			}
		}
		return mTempCharacterList_1;
	}
	
    /// <summary>
    /// Shares mTempCharacterAIList_1 with GetFriendliesAiAlive. The team is taken from the caller's
    /// mTeamId field.
    /// </summary>
    public List<CharacterAI> GetFriendliesAiAliveExceptSelf(CharacterAI aSelfCharacter) {
        mTempCharacterAIList_1.Clear();
		for (int i = 0; i < mCharacterAIs.Count; ++i) {
			if (mCharacterAIs[i] != null && aSelfCharacter != mCharacterAIs[i] && mCharacterAIs[i].IsAlive && mCharacterAIs[i].TeamId == aSelfCharacter.mTeamId) {
                mTempCharacterAIList_1.Add(mCharacterAIs[i]);
			}
		}
		return mTempCharacterAIList_1;
	}
	
	public List<CharacterAI> GetFriendliesAiAlive(int aSelfTeam) {
        mTempCharacterAIList_1.Clear();
		for (int i = 0; i < mCharacterAIs.Count; ++i) {
			if (mCharacterAIs[i] != null && mCharacterAIs[i].IsAlive && mCharacterAIs[i].TeamId == aSelfTeam) {
                mTempCharacterAIList_1.Add(mCharacterAIs[i]);
			}
		}
		return mTempCharacterAIList_1;
	}
	
	public Character GetClosestFriendlyAliveInRange(Character aSelfCharacter, float aRange) {
		mTempCharacter_1 = null;
		mTempFloat_1 = (aRange * aRange);
		for (int i = 0; i < mCharactersWithoutNinjas.Count; ++i) {
			if ((mCharactersWithoutNinjas[i] != null) && (mCharactersWithoutNinjas[i] != aSelfCharacter) && mCharactersWithoutNinjas[i].IsAlive && mCharactersWithoutNinjas[i].TeamId == aSelfCharacter.TeamId) {
				mTempFloat_2 = (mCharactersWithoutNinjas[i].transform.position - aSelfCharacter.transform.position).sqrMagnitude;
				if (mTempFloat_2 < mTempFloat_1) {
					mTempFloat_1 = mTempFloat_2;
					mTempCharacter_1 = mCharactersWithoutNinjas[i];
				}
			}
		}
		return mTempCharacter_1;
	}

    public Character GetClosestFriendlyAlive(Character aSelfCharacter) {
		mTempCharacter_1 = null;
		mTempFloat_1 = 1000000000f;
		for (int i = 0; i < mCharactersWithoutNinjas.Count; ++i) {
			if ((mCharactersWithoutNinjas[i] != null) && (mCharactersWithoutNinjas[i] != aSelfCharacter) && mCharactersWithoutNinjas[i].IsAlive && mCharactersWithoutNinjas[i].TeamId == aSelfCharacter.TeamId) {
				mTempFloat_2 = (mCharactersWithoutNinjas[i].transform.position - aSelfCharacter.transform.position).sqrMagnitude;
				if (mTempFloat_2 < mTempFloat_1) {
					mTempFloat_1 = mTempFloat_2;
					mTempCharacter_1 = mCharactersWithoutNinjas[i];
				}
			}
		}
		return mTempCharacter_1;
	}
	
	public Character GetClosestFriendlyAliveNotInJail(Character aSelfCharacter) {
		mTempCharacter_1 = null;
		mTempFloat_1 = 1000000000f;
		for (int i = 0; i < mCharactersWithoutNinjas.Count; ++i) {
			if (mCharactersWithoutNinjas[i] != null && mCharactersWithoutNinjas[i] != aSelfCharacter && mCharactersWithoutNinjas[i].IsAlive && mCharactersWithoutNinjas[i].TeamId == aSelfCharacter.TeamId && !mCharactersWithoutNinjas[i].IsJailed) {
				mTempFloat_2 = (mCharactersWithoutNinjas[i].transform.position - aSelfCharacter.transform.position).sqrMagnitude;
				if (mTempFloat_2 < mTempFloat_1) {
					mTempFloat_1 = mTempFloat_2;
					mTempCharacter_1 = mCharactersWithoutNinjas[i];
				}
			}
		}
		return mTempCharacter_1;
	}
	
	/// <summary>
	/// Team and self-exclusion come from aSelfCharacter, but distance is measured from aPosition.
	/// </summary>
	public Character GetClosestFriendlyAlive(Character aSelfCharacter, Vector3 aPosition) {
		mTempCharacter_1 = null;
		mTempFloat_1 = 1000000000f;
		for (int i = 0; i < mCharactersWithoutNinjas.Count; ++i) {
			if ((mCharactersWithoutNinjas[i] != null) && (mCharactersWithoutNinjas[i] != aSelfCharacter) && mCharactersWithoutNinjas[i].IsAlive && mCharactersWithoutNinjas[i].TeamId == aSelfCharacter.TeamId) {
				mTempFloat_2 = (mCharactersWithoutNinjas[i].transform.position - aPosition).sqrMagnitude;
				if (mTempFloat_2 < mTempFloat_1) {
					mTempFloat_1 = mTempFloat_2;
					mTempCharacter_1 = mCharactersWithoutNinjas[i];
				}
			}
		}
		return mTempCharacter_1;
	}

    /// <summary>
    /// Searches mCharacterAIs, so ninjas on the team are candidates.
    /// </summary>
    public CharacterAI GetClosestFriendlyAIAlive(int aSelfTeam, Vector3 aPosition) {
		mTempCharacterAI_1 = null;
		mTempFloat_1 = 1000000000f;
		for (int i = 0; i < mCharacterAIs.Count; ++i) {
			if ((mCharacterAIs[i] != null) && mCharacterAIs[i].IsAlive && mCharacterAIs[i].TeamId == aSelfTeam) {
				mTempFloat_2 = (mCharacterAIs[i].transform.position - aPosition).sqrMagnitude;
				if (mTempFloat_2 < mTempFloat_1) {
					mTempFloat_1 = mTempFloat_2;
					mTempCharacterAI_1 = mCharacterAIs[i];
				}
			}
		}
		return mTempCharacterAI_1;
	}

	/// <summary>
	/// Returns the first match in list order, not the nearest one.
	/// </summary>
	public Character GetFriendlyWithCapturable(int aSelfTeam) {
		mTempCharacter_1 = null;
		for (int i = 0; i < mCharacters.Count; ++i) {
			if (mCharacters[i] != null && mCharacters[i].IsAlive && mCharacters[i].TeamId == aSelfTeam && mCharacters[i].HasCapturable) {
				mTempCharacter_1 = mCharacters[i];
				break;
			}
		}
		return mTempCharacter_1;
	}
	
	public Character GetCharacterById(int aId) {
		return CharactersWithoutNinjas.Slinq()
			.FirstOrDefault((character, idToFind) => character.Id == idToFind, aId);
	}

	/// <summary>
	/// Returns 100000000 when no living character qualifies. A null exclusion array, as passed by
	/// the single-argument overload, excludes nobody.
	/// </summary>
	public float GetClosestPlayerDistanceSqr(Vector3 aPosition, params Character[] aExcludeCharacters) {
		mTempFloat_1 = 100000000;
		for (int i = 0; i < mCharacters.Count; ++i) {
			if ((mCharacters[i] == null) || !mCharacters[i].IsAlive || ((aExcludeCharacters != null) && IsCharacterExcluded(aExcludeCharacters, mCharacters[i]))) {
				continue;
			}
			mTempFloat_2 = (mCharacters[i].transform.position - aPosition).sqrMagnitude;
			if (mTempFloat_2 < mTempFloat_1) {
				mTempFloat_1 = mTempFloat_2;
			}
		}
		return mTempFloat_1;
	}
	
	private bool IsCharacterExcluded(Character[] aExcluded, Character aCharacter) {
		if (aExcluded == null || aExcluded.Length == 0) {
			return false; 
		}
		// Linear scan comparing references; the character is passed as an argument so the lambda
		// captures nothing.
		return aExcluded.Slinq().Any((t, characterToCheck) => t == characterToCheck, aCharacter);
	}

	public float GetClosestPlayerDistanceSqr(Vector3 aPosition) {
		return GetClosestPlayerDistanceSqr(aPosition, null);
	}

	/// <summary>
	/// Appends without clearing, so calling it twice duplicates snapshots. PermadeathDKAI
	/// characters get no snapshot.
	/// </summary>
	public void FetchOfflineCharacterData() {
		for (int i = 0; i < mCharactersWithoutNinjas.Count; i++) {
			Character character = mCharactersWithoutNinjas[i];
			if (character is PermadeathDKAI) {
				continue;
			}
			
			AddOfflineCharacterData(character);
		}
	}

	public void BroadcastFinalScores() {
		for (int i = 0; i < mCharactersWithoutNinjas.Count; i++) {
			Character character = mCharactersWithoutNinjas[i];
			// Each peer reports only the characters it handles, so each score is sent by one peer.
			if (character is PermadeathDKAI || !character.IsCharacterIsHandledByMe) {
				continue;
			}
			
			// A Bolt event addressed only to the server, carrying the character's entity and its
			// current Score.
			FinalScoreNotification notification = FinalScoreNotification.Create(GlobalTargets.OnlyServer);
			notification.character = character.entity;
			notification.score = character.Score;
			
			notification.Send();
		}
	}

	public void AddOfflineCharacterData(Character aCharacter) {
		mOfflineCharacterData.Add(new OfflineCharacterData(aCharacter));
	}

	/// <summary>
	/// Completion is judged purely by count. Snapshots arrive through FetchOfflineCharacterData or
	/// AddOfflineCharacterData.
	/// </summary>
	public bool HasReceivedAllFinalScores() {
		return mOfflineCharacterData.Count == mCharactersWithoutNinjas.Count;
	}
	
	public EAiDifficulty AiDifficulty {
		get { return mAiDifficulty; }
	}

	public static CharacterManager Instance {
		get { return mInstance; }
	}

	public List<Character> Characters {
		get { return mCharacters; }
	}

	public List<Character> CharactersWithoutNinjas {
		get { return mCharactersWithoutNinjas; }
	}

	public List<OfflineCharacterData> OfflineCharacters {
		get { return mOfflineCharacterData; }
	}

	public List<Character> Players {
		get { return mPlayers; }
	}
}

/// <summary>
/// Holds a copy of a character's id, team, skin, score, name and controls taken when it was built,
/// so ranking can run over these copies instead of the live characters.
/// </summary>
public class OfflineCharacterData {
	public int id;
	public int teamId;
	public int skinId;
	public int score;
	public string playerName;
	public AbstractControls controls;

	public OfflineCharacterData(Character aCharacter) {
		id = aCharacter.Id;
		teamId = aCharacter.TeamId;
		skinId = aCharacter.SkinId;
		score = aCharacter.Scoring.Score;
		playerName = aCharacter.UserName;
		
		// controls stays null for characters without PlayerControls.
		PlayerControls control = aCharacter.GetComponent<PlayerControls>();
		if (control != null) {
			controls = control.Controls;
		}
	}
	
	/// <summary>
	/// Sums the score of every snapshot sharing this teamId, read from the manager's list on each
	/// call, so CharacterManager.Instance must exist. Example: snapshots with team 1 scoring 4 and
	/// 6 give 10 for either of them.
	/// </summary>
	public int GetTeamScore() {
		List<OfflineCharacterData> characters = CharacterManager.Instance.OfflineCharacters;
		
		int scoreSum = 0;
		
		for (int i = 0; i < characters.Count; i++) {
			if (characters[i].teamId == teamId) {
				scoreSum += characters[i].score;
			}
		}
		
		return scoreSum;
	}
}
