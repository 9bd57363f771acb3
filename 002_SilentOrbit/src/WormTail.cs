/*
 * Makes the worm's tail the deadly, hittable part: players who touch it die. A hit while the
 * segment isn't already in its hit state goes to the worm and shows the dark tail until
 * ResumeFromHit restores it; Update pulses the light.
 */
using UnityEngine;

public class WormTail : ChainsawBehaviour, IHitable
{
	private WormFollowingObject mTail;
	private Worm mWorm;
	
	private GameObject mTailOnVisual;
	private GameObject mTailOffVisual;
	private GameObject mLightVisual;
	private tk2dSprite mLightSprite;
	
	private ParticleSystem mTailFx;
	private float mTailFxEmissionRate;
	
	private Color mLightColor = Color.white;
	private bool mIsLightFading = true;
	
	void Awake()
	{
		mTail = GetComponent<WormFollowingObject>();
		mWorm = transform.parent.GetComponentInChildren<Worm>();
		
		mTailFx = GetComponentInChildren<ParticleSystem>();
		// Saved so that ResumeFromHit can restore emission after OnHit sets it to zero.
		mTailFxEmissionRate = mTailFx.emissionRate;
		
		mTailOnVisual = gameObject.GetChildByName("TailOn");
		mTailOffVisual = gameObject.GetChildByName("TailOff");
		mLightVisual = gameObject.GetChildByName("Light");
		mLightSprite = mLightVisual.GetComponent<tk2dSprite>();
		mTailOffVisual.SetActive(false);
	}
	
	void OnTriggerEnter(Collider aCollider)
	{
		if(aCollider.gameObject.tag == ETag.Player.Stringify())
		{
			aCollider.gameObject.GetComponent<Character>().Suicide(true);
		}
	}
	
	public void OnHit(Character aCharacter, EPowerUp aType, int aDamage)
	{
		// Ignores the attacker, power-up type and damage; a tail already in its hit state takes no
		// further hit.
		if(mTail.IsHit == false)
		{
			mTailFx.emissionRate = 0;
			mWorm.OnHit();
			mLightVisual.SetActive(false);
			mTailOnVisual.SetActive(false);
			mTailOffVisual.SetActive(true);
			FXSpawner.Instance.RequestFX(EFX.WORM_TAIL_HIT.Name, transform.position);
		}
	}
	
	void Update()
	{
		if(mIsLightFading)
		{
			// Alpha starts at 1 and falls to 0.3 in 0.7 s, then swings between 0.3 and 0.96 at one
			// unit per second, about 0.66 s each way.
			mLightColor.a -= Time.deltaTime;
			if(mLightColor.a <= 0.3f)
			{
				mIsLightFading = false;
			}
		}
		else
		{
			mLightColor.a += Time.deltaTime;
			if(mLightColor.a >= 0.96f)
			{
				mIsLightFading = true;
			}
		}
		
		mLightSprite.color = mLightColor;
	}
	
	public void ResumeFromHit()
	{
		mTailFx.emissionRate = mTailFxEmissionRate;
		mLightVisual.SetActive(true);
		mTailOnVisual.SetActive(true);
		mTailOffVisual.SetActive(false);
	}
}
