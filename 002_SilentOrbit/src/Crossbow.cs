/*
 * After each accepted Use, fires a burst of five arrows 0.1 s apart, only on the peer handling the
 * character. Each arrow is turned by the next value in a fixed cycle of offsets.
 */
using SmoothMoves;
using UnityEngine;

public class Crossbow : SimpleProjectileWeapon 
{
	private const string SHOOT_ARROW = "ShootArrow"; 
	private const string ON_WEAPON_READY = "OnWeaponReady"; 
	private float mRateOfFire = 0.1f;
	private float mShootTimer = 0f;
	private int mArrowToShootCount = 5;
	private int mArrowShotCount = 0;
	private bool mIsShooting;
	private int mCurrentIndex = 0;
	private readonly float[] randomValues = new float[10] {0, 1, 2, -3, 1, -2, 3, -1, -3, 2};

	public Crossbow()
	{
	}

	override protected void Awake()
	{
		base.Awake();
		mProjectilePrefabId = BoltPrefabs.CrossbowArrow;
		mWeaponType = EPowerUp.Crossbow;
		mReloadTime = 1f;
		mUseTime = 2f;
	}

	override public bool Use()
	{
		if (base.Use())
		{
			mArrowShotCount = 0;
			// Starting the timer at mRateOfFire makes the first arrow leave on the next Update.
			mShootTimer = mRateOfFire;
			mIsShooting = true;
			return true;
		}
		return false;
	}

	protected override void UseWrapper()
	{
		if (mCharacter.IsCharacterIsHandledByMe)
		{
			SendUseNetwork();
		}
		// Remote peers get the use over the network; the local call passes zero for position and
		// rotation.
		DoUse(Vector2.zero, 0);
	}

	override public void Reset()
	{
		base.Reset();
		mIsShooting = false;
	}

	override protected void Update()
	{
		base.Update();
		if (!mCharacter.IsCharacterIsHandledByMe)
			return;
		if(mIsShooting)
		{
			mShootTimer += Time.deltaTime;
			if (mShootTimer >= mRateOfFire)
			{
				mShootTimer = 0;
				float randomDirection = GenerateRandomDirection();
				ShootProjectile(randomDirection);
				
				mArrowShotCount++;
				if (mArrowShotCount == mArrowToShootCount)
				{
					mIsShooting = false;
					// After the fifth arrow, OnWeaponReady is scheduled mReloadTime (1 s) later.
					Invoke(ON_WEAPON_READY, mReloadTime);
				}
			}
		}

	}
	protected float GenerateRandomDirection()
	{
		float value = randomValues[mCurrentIndex];

		// The index wraps after the tenth entry: at index 9 the value 2 is returned and the index
		// goes back to 0.
		mCurrentIndex = (++mCurrentIndex) % randomValues.Length;

		return value;
	}

	protected override void OnWeaponUsed()
	{
		mIsReloading = true;
	}

    override public void AttachToVisual(BoneAnimation aVisual)
    {
    }
}
