/*
 * Implements the grail capturable. Pickup hides its mesh, glow and particle dots and plays the
 * take sound, plus a stolen sound when it left its base. Drop and capture bring all three back and
 * restart the dots. Capture also records a grail-capture stat for the capturing character.
 */
using UnityEngine;

public class Graal : Capturable
{
	private const string GLOW_FX = "GlowFx";
	private const string ROTATED = "Rotated";
	private const string GLOW_STR = "Glow";

	private ParticleSystem mDotsFX;
	private Renderer mGlow;
	private Renderer mRenderer;

	//------------------------------//
	//---Unity  Methods  -----------//
	//------------------------------//

	protected override void Awake()
	{
		mDotsFX = gameObject.GetChildByName(GLOW_FX).GetComponent<ParticleSystem>();
		mCapturableType = ECapturable.Graal;
		mRenderer = gameObject.GetChildByName(ROTATED).GetComponent<Renderer>();
		mGlow = gameObject.GetChildByName(GLOW_STR).GetComponent<Renderer>();
		// The three child components are looked up before the base class runs its own Awake.
		base.Awake();
	}

	//------------------------------//
	//---- Pickup Logic -----------//
	//------------------------------//

	protected override void ExtraPickupLogic (Character aCharacter)
	{
		mRenderer.enabled = false;
		// The stolen announcement plays only when the grail is taken from its base.
		if(mIsAtBase)
		{
			AudioController.Play(ESound.GrailStolen.ToString());
		}
        AudioController.Play(ESound.TakeGrail.ToString(), transform.position);
		mDotsFX.Stop();
		// Clear removes particles already emitted, so none linger where the grail was picked up.
		mDotsFX.Clear ();
		mGlow.enabled = false;
	}

	//-----------------------------//
	//---- Drop Logic -------------//
	//-----------------------------//

	public override void Drop()
	{
		base.Drop();

		mRenderer.enabled = true;
		AudioController.Play(ESound.DropGrail.ToString(), transform.position);
		((UnityEngine.Component)mDotsFX).GetComponent<Renderer>().enabled = true;
		mGlow.enabled = true;
		mDotsFX.Play ();
	}

	//------------------------------//
	//---- Capture Logic ----------//
	//------------------------------//

	protected override void ExtraCaptureLogic(Character aCharacter)
	{
		mRenderer.enabled = true;
		AudioController.Play(ESound.GrailCaptured.ToString());
		AudioController.Play(ESound.CaptureGrail.ToString());
		// The capture is credited to the capturing character's Id in the stats.
		StatsManager.Instance.UpdateStatForPlayer(aCharacter.Id, EStats.GrailCapture, 1);
		((UnityEngine.Component)mDotsFX).GetComponent<Renderer>().enabled = true;
		mGlow.enabled = true;
		mDotsFX.Play ();
	}

	//------------------------------//
	//---- Extra Methods    --------//
	//------------------------------//

	protected override void ExtraDropLogic()
	{
		mGlow.enabled = true;
		((UnityEngine.Component)mDotsFX).GetComponent<Renderer>().enabled = true;
		mDotsFX.Play();
		mRenderer.enabled = true;
	}
}
