/*
 * An AI character that resets itself during initialisation, stays dead, and gets its weapons half
 * a second later. Deactivation stops its goals and pathfinding and applies the dark-knight
 * pathfinding adjustment.
 */
using UnityEngine;

public class PermadeathDKAI : CharacterAI {

	public PermadeathDKAI() : base() {
	}

	protected override void Initialization() {
		Reset();
		mInitialized = true;
		IsAlive = false;
		Invoke("DelayedAttachWeapons", 0.5f);
	}

	protected override void InitArmsRace() {
	}

	protected override void InitSoulHunter() {
	}

	public override void Deactivate() {
		mGoalManager.Deactivate();
		mPathfinding.Stop();
		mPathfinding.FixForDarkKnight();
	}
}
