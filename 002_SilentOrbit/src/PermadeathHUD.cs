/*
 * Keeps kill and wave counts for one live instance, reached through a static accessor that Awake
 * sets, and mirrors both counts into two child text meshes. Start looks up the "txtKills" and
 * "txtWave" children, so Kill and NextWave need Start to have run first. Waves start at 1.
 */
using UnityEngine;

public class PermadeathHUD : BaseChallengeHud
{
	static PermadeathHUD mInstance;
	tk2dTextMesh mWave;
	tk2dTextMesh mKill;
	
	
	int mNbrKills;
	int mNbrWaves = 1;
	
	public static PermadeathHUD Instance
	{
		get {return mInstance; }
	}
	
	void Awake ()
	{
		mInstance = this;
	}
	
	protected override void Start ()
	{
		mKill = gameObject.GetChildByName("txtKills").GetComponent<tk2dTextMesh>();
		mWave = gameObject.GetChildByName("txtWave").GetComponent<tk2dTextMesh>();
		
		mKill.text = mNbrKills.ToString() + " KILLS";
		mKill.Commit();
		mWave.text = "WAVE : " + mNbrWaves.ToString();
		mWave.Commit();
		base.Start ();
	}
	
	/// <summary>
	/// The stats tracker gets the running total rather than a step of one, so it receives this
	/// HUD's full count each time.
	/// </summary>
	public void Kill(Character aCharacter)
	{
		mNbrKills++;
		StatsTracker.Instance.UpdateStateWithPlayer(aCharacter, ETrackedStat.DarkKnightsKilled, mNbrKills);
		mKill.text = mNbrKills.ToString() + " KILLS";
		mKill.Commit();
	}
	public void NextWave()
	{
		mNbrWaves++;
		mWave.text = "WAVE : " + mNbrWaves.ToString();
		mWave.Commit();
	}
	
	public int NbrKills { get { return mNbrKills; } }
	public int NbrWaves { get { return mNbrWaves; } }
}
