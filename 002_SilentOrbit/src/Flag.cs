/*
 * Implements a team flag on top of the Capturable base. Opponents can pick it up at any time, and
 * teammates can touch it only while it is away from base, which returns it. A return is raised on
 * the network state, so ReturnToBase runs its effects through the OnReturnToBase subscription.
 * Pickup hides the sprite, glow and blocker collider, and drop or capture shows them again.
 */
using UnityEngine;

public class Flag : Capturable
{
    private const string RETURN_BLUE_FX = "ReturnFlagBlueFx";
    private const string RETURN_RED_FX = "ReturnFlagRedFx";
	private const string RED = "Red";
	private const string BLUE = "Blue";
	private const string SPRITE = "Sprite";
	private const string BLOCKER = "Blocker";
	private const string GLOW = "Glow";

	/// <summary>
	/// Team 1 is treated as blue. Any other value plays the red effects and sounds.
	/// </summary>
	public int mTeamId;

	private GameObject mVisual;
	private GameObject mBlocker;
	private Renderer mGlow;

	private Collider mBlockerCollider;

	protected override void Awake()
    {
        base.Awake();

		mVisual = gameObject.GetChildByName(SPRITE);
		mBlocker = gameObject.GetChildByName(BLOCKER);
		mBlockerCollider = mBlocker.GetComponent<Collider>();

		mGlow = gameObject.GetChildByName(GLOW).GetComponent<Renderer>();

		mCapturableType = ECapturable.Flag;
	}

    public override void Attached()
    {
        base.Attached();

        // The return is an event on the replicated state, so the handler is not called directly.
        state.OnReturnToBase += ReturnToBase;

        if (entity.isOwner)
        {
            // Only the entity owner writes replicated state. By default the return point is the
            // spawn position.
            state.returnPosition = mSpawnPosition;
        }
    }

	protected override void ExtraDropLogic()
	{
		AudioController.Play(ESound.DropGrail.ToString(), transform.position);
		mVisual.SetActive(true);
		mGlow.enabled = true;
		mBlockerCollider.enabled = true;
	}

	protected override void ExtraCaptureLogic(Character aCharacter)
	{
		mVisual.SetActive(true);
		mGlow.enabled = true;
		mBlockerCollider.enabled = true;
		AudioController.Play(ESound.CaptureGrail.ToString());
		AudioController.Play(GetTeamColor() + ESound.FlagCaptured.ToString());
		StatsManager.Instance.UpdateStatForPlayer(aCharacter.Id, EStats.FlagCapture, 1);
	}


    protected override bool AdditionalPickupTest(Character aCharacter)
    {
        // This reduces to: an opponent may always take the flag, and a teammate only when it is
        // away from base.
        return aCharacter.TeamId != mTeamId || (mIsAtBase == false && aCharacter.TeamId == mTeamId);
    }


	protected override void ExtraPickupLogic (Character aCharacter)
	{
		if(mIsAtBase)
		{
			AudioController.Play(GetTeamColor() + ESound.FlagStolen.ToString());
		}

		AudioController.Play(ESound.TakeGrail.ToString(), transform.position);
		mGlow.enabled = false;
		mVisual.SetActive(false);
		mBlockerCollider.enabled = false;
	}

    protected override void DoPickup(Character aCharacter)
    {
        if (aCharacter.TeamId != mTeamId)
        {
            base.DoPickup(aCharacter);
        }
        else if (mIsAtBase == false)
        {
            // The spot the flag was touched is stored before the event is raised, because
            // ReturnToBase places its effect from state.returnPosition. The flag is then moved
            // back to its spawn.
            state.returnPosition = transform.position;
            state.ReturnToBase();
            transform.position = mSpawnPosition;
        }
    }

    protected void ReturnToBase()
    {
        Vector3 fxPosition = state.returnPosition;
        // The effect is placed at the recorded return point but two units above the flag's current
        // height.
        fxPosition.y = transform.position.y + 2;

        if (mTeamId == 1)
        {
            FXSpawner.Instance.RequestFX(RETURN_BLUE_FX, fxPosition);
        }
        else
        {
            FXSpawner.Instance.RequestFX(RETURN_RED_FX, fxPosition);
        }

		AudioController.Play(GetTeamColor() + ESound.FlagReturned.ToString());

		AudioController.Play(ESound.FlagSaved.ToString(), fxPosition);

		transform.localRotation = Quaternion.Euler (Vector3.zero);

		// These flags are set back so that AdditionalPickupTest and ExtraPickupLogic treat the
		// flag as sitting at base again.
		mIsAtBase = true;
		mIsTaken = false;
    }

	//------------------------------//
	//---Sound ---------------------//
	//------------------------------//

	private string GetTeamColor()
	{
		if(mTeamId == 1)
			return BLUE;

		return RED;
	}
}
