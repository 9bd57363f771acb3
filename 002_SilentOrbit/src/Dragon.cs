/*
 * Runs a dragon enemy that stays idle until StartAttack is called, waits the shot data's delay,
 * then plays one scripted attack coroutine. Each attack slides in along the start direction, spits
 * fire or shoots fireballs, slides back out, then clears mIsFiring and the shot data. The body
 * animation and its Shadow copy get the same cross-fades throughout, and Update keeps the shadow
 * offset beneath the body. Hits arrive through the DragonCollision children wired up in Start;
 * each costs one life, the same Character counts at most once per 0.4 s, and the tenth counted hit
 * calls Die.
 */
#region

using System.Collections;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;

#endregion

public class Dragon : ChainsawBehaviour {
  /// <summary>
  /// Picks the colour set in SetTextures; a value of 0 or below keeps the prefab textures.
  /// </summary>
  public int mId;
  private SmoothMoves.BoneAnimation mAnimation;
  private SmoothMoves.BoneAnimation mShadow;
  /// <summary>
  /// Set by StartAttack and cleared only at the end of an attack coroutine; read through IsFiring.
  /// </summary>
  private bool mIsFiring;
  private ParticleSystem mFireFx;
  /// <summary>
  /// Settings for the attack in progress: the coroutines read the start position, start direction
  /// and move direction from it, and set it back to null when they finish.
  /// </summary>
  private DragonShotData mDragonShotData;
  private AudioObject mSpitFireSound;
  private GameObject mHead;
  /// <summary>
  /// Characters whose hit is still inside its 0.4 s cool-down; ResetHitCoroutine removes each one
  /// again.
  /// </summary>
  private List<Character> mHitByCharacters;

  /// <summary>
  /// Hit points: each counted hit removes one, so ten counted hits kill the dragon.
  /// </summary>
  private int mLife = 10;
  private bool mIsAlive = true;

  private void Awake() {
    mHitByCharacters = new List<Character>();
    // The Tete bone under Animation gives the fireball aim direction and the origin of the death
    // explosions.
    mHead = GameObjectExtensions.GetChildByName(GameObjectExtensions.GetChildByName(gameObject, "Animation"), "Tete");

    mFireFx = GameObjectExtensions.GetChildByName(gameObject, "FireFx").GetComponent<ParticleSystem>();
    mAnimation = GameObjectExtensions.GetChildByName(gameObject, "Animation").GetComponentInChildren<SmoothMoves.BoneAnimation>();
    mShadow = GameObjectExtensions.GetChildByName(gameObject, "Shadow").GetComponentInChildren<SmoothMoves.BoneAnimation>();
    mShadow.Play("Idle");
    mAnimation.Play("Idle");
    // updateColors must be on for the mMeshColor writes here and in OnHit to show; the shadow is
    // drawn black at 20% opacity.
    mShadow.updateColors = true;
    mAnimation.updateColors = true;
    mShadow.mMeshColor = new Color(0, 0, 0, 0.2f);
  }

  // Use this for initialization
  private void Start() {
    // Hands each collision child a reference to this dragon so that hits on those children reach
    // OnHit.
    DragonCollision[] lDragonCollisions = GetComponentsInChildren<DragonCollision>();
    for (int i = 0; i < lDragonCollisions.Length; i++) {
      lDragonCollisions[i].Activate(this);
    }

    SetTextures();
  }

  // Update is called once per frame
  private void Update() {
    // Converts a fixed world offset (0.2 down, 0.2 along z) into local space, so the shadow keeps
    // the same world offset however the dragon is turned.
    mShadow.transform.localPosition = transform.InverseTransformPoint(transform.position + new Vector3(0f, -0.2f, 0.2f));
  }

  private void SetTextures() {
    // Replaces the default bleu textures on four body bones with the chosen colour: mId 1 gives
    // mauve, 2 gives rose, 3 gives vert, and any value of 4 or more stays bleu, which swaps each
    // texture for itself.
    if (mId >= 1) {
      string lDragonStart = "bleu";
      if (mId == 1) {
        lDragonStart = "mauve";
      } else if (mId == 2) {
        lDragonStart = "rose";
      } else if (mId == 3) {
        lDragonStart = "vert";
      }

      mAnimation.SwapBoneTexture("Machoire_Bosses", "Dragon", "machoire_bubule_bleu",
                                 "Dragon", "machoire_bubule_" + lDragonStart);
      mAnimation.SwapBoneTexture("Tete_Bosses", "Dragon", "tete_bubule_bleu",
                                 "Dragon", "tete_bubule_" + lDragonStart);
      mAnimation.SwapBoneTexture("Corps1_Bosses", "Dragon", "corps_1_bubule_bleu",
                                 "Dragon", "corps_1_bubule_" + lDragonStart);
      mAnimation.SwapBoneTexture("Corps2_Bosses", "Dragon", "corps_2_bubule_bleu",
                                 "Dragon", "corps_2_bubule_" + lDragonStart);
    }
  }

  public void StartAttack(DragonShotData aDragonShotData) {
    mIsFiring = true;
    mDragonShotData = aDragonShotData;
    // The dragon is marked busy at once, so IsFiring is already true during the delay; Die cancels
    // this pending Invoke through CancelInvoke.
    Invoke("ActivateAttack", mDragonShotData.mAttackDelay);
  }

  private void ActivateAttack() {
    AudioController.Play(ESound.DragonIdle.ToString(), transform);
    // Flags are tested in this order, and only the first one set picks the coroutine. If none is
    // set, no coroutine starts and the dragon stays marked as firing.
    if (mDragonShotData.mIsMegaSpitFire) {
      StartCoroutine("StartMegaSpitFireCoroutine");
    } else if (mDragonShotData.mIsMovingSpitFire) {
      StartCoroutine("StartMovingSpitFireCoroutine");
    } else if (mDragonShotData.mIsSingleFireballShot) {
      StartCoroutine("ShootSingleFireBallCoroutine");
    } else if (mDragonShotData.mIsTripleFireballShot) {
      StartCoroutine("ShootTripleFireBallCoroutine");
    } else if (mDragonShotData.mIsMovingFireballShot) {
      StartCoroutine("StartMovingFireballCoroutine");
    }
  }

  /// <summary>
  /// Moving spit fire: the dragon enters 10 units along mStartDirection in 2 s, starts the fire
  /// loop, sweeps 17 units along mMoveDirection in 5 s while breathing fire, then leaves. The waits
  /// add up to about 10.6 s (2.2 + 0.5 + 0.5 + 5.25 + 0.15 + 2).
  /// </summary>
  private IEnumerator StartMovingSpitFireCoroutine() {
    // If the shot data is null, the coroutine ends at once and leaves mIsFiring unchanged.
    if (mDragonShotData != null) {
      // Setting transform.right turns the dragon to face the start direction, and both the entry
      // and exit tweens move along that axis.
      transform.right = mDragonShotData.mStartDirection;
      transform.position = mDragonShotData.mStartPosition;

      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position + (10f * transform.right),
                                "time", 2f,
                                "easetype", iTween.EaseType.easeInSine));

      // Waits 0.2 s past the 2 s tween so the entry move has finished before the animation
      // changes.
      yield return new WaitForSeconds(2.2f);

      mAnimation.CrossFade("SpitFireLoop");
      mShadow.CrossFade("SpitFireLoop");
      yield return new WaitForSeconds(0.5f);

      AudioController.Play(ESound.DragonSpitFireRoar.ToString(), transform);
      mSpitFireSound = AudioController.Play(ESound.DragonSpitFireLoop.ToString(), transform);
      mFireFx.Play();

      yield return new WaitForSeconds(0.5f);

      // The target is taken from the current position, so the sweep ends 17 units from wherever
      // the entry tween stopped.
      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position + (17f * mDragonShotData.mMoveDirection),
                                "time", 5f,
                                "easetype", iTween.EaseType.linear));
      // Holds 0.25 s past the 5 s sweep before the flame is stopped.
      yield return new WaitForSeconds(5.25f);

      mFireFx.Stop();
      // Fades the looping fire sound out over 1 s instead of cutting it off.
      mSpitFireSound.Stop(1f);
      yield return new WaitForSeconds(0.15f);

      // Exits 10 units back against transform.right from the current position, so after a sweep
      // the dragon leaves from a different point than the one it entered at.
      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position - (10f * transform.right),
                                "time", 2f,
                                "easetype", iTween.EaseType.easeInSine));

      yield return new WaitForSeconds(2f);

      mIsFiring = false;
      mDragonShotData = null;
    }
  }

  /// <summary>
  /// Mega spit fire: uses the same entry and exit as the moving variant, but the dragon stays in
  /// place and breathes fire for 3.5 s, then cross-fades to Idle over 0.5 s while the flame stops.
  /// </summary>
  private IEnumerator StartMegaSpitFireCoroutine() {
    if (mDragonShotData != null) {
      transform.right = mDragonShotData.mStartDirection;
      transform.position = mDragonShotData.mStartPosition;

      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position + (10f * transform.right),
                                "time", 2f,
                                "easetype", iTween.EaseType.easeInSine));

      yield return new WaitForSeconds(2.2f);

      mAnimation.CrossFade("MegaSpitFire");
      mShadow.CrossFade("MegaSpitFire");
      yield return new WaitForSeconds(0.5f);

      AudioController.Play(ESound.DragonSpitFireRoar.ToString(), transform);
      mSpitFireSound = AudioController.Play(ESound.DragonSpitFireLoop.ToString(), transform);
      mFireFx.Play();

      yield return new WaitForSeconds(3.5f);

      mAnimation.CrossFade("Idle", 0.5f);
      mShadow.CrossFade("Idle", 0.5f);

      mFireFx.Stop();
      mSpitFireSound.Stop(1f);
      yield return new WaitForSeconds(0.15f);

      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position - (10f * transform.right),
                                "time", 2f,
                                "easetype", iTween.EaseType.easeInSine));

      yield return new WaitForSeconds(2f);

      mIsFiring = false;
      mDragonShotData = null;
    }
  }

  /// <summary>
  /// Single fireball: the dragon enters, fires one ball 0.3 s into the SingleFireBall animation,
  /// returns to Idle 0.3 s later and exits.
  /// </summary>
  private IEnumerator ShootSingleFireBallCoroutine() {
    if (mDragonShotData != null) {
      transform.right = mDragonShotData.mStartDirection;
      transform.position = mDragonShotData.mStartPosition;

      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position + (10f * transform.right),
                                "time", 2f,
                                "easetype", iTween.EaseType.easeInSine));

      yield return new WaitForSeconds(2.2f);

      mAnimation.CrossFade("SingleFireBall");
      mShadow.CrossFade("SingleFireBall");
      yield return new WaitForSeconds(0.3f);

      ShootFireBall();

      yield return new WaitForSeconds(0.3f);

      mAnimation.CrossFade("Idle");
      mShadow.CrossFade("Idle");
      yield return new WaitForSeconds(0.15f);

      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position - (10f * transform.right),
                                "time", 2f,
                                "easetype", iTween.EaseType.easeInSine));

      yield return new WaitForSeconds(2f);

      mIsFiring = false;
      mDragonShotData = null;
    }
  }

  /// <summary>
  /// Triple fireball: three balls go out 0.5 s apart, the first one 0.3 s after the animation
  /// starts, so the volley spans 1 s.
  /// </summary>
  private IEnumerator ShootTripleFireBallCoroutine() {
    if (mDragonShotData != null) {
      transform.right = mDragonShotData.mStartDirection;
      transform.position = mDragonShotData.mStartPosition;

      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position + (10f * transform.right),
                                "time", 2f,
                                "easetype", iTween.EaseType.easeInSine));

      yield return new WaitForSeconds(2.2f);

      mAnimation.CrossFade("TripleFireBall");
      mShadow.CrossFade("TripleFireBall");
      yield return new WaitForSeconds(0.3f);

      ShootFireBall();
      yield return new WaitForSeconds(0.5f);
      ShootFireBall();
      yield return new WaitForSeconds(0.5f);
      ShootFireBall();

      yield return new WaitForSeconds(0.3f);

      mAnimation.CrossFade("Idle");
      mShadow.CrossFade("Idle");
      yield return new WaitForSeconds(0.15f);

      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position - (10f * transform.right),
                                "time", 2f,
                                "easetype", iTween.EaseType.easeInSine));

      yield return new WaitForSeconds(2f);

      mIsFiring = false;
      mDragonShotData = null;
    }
  }

  /// <summary>
  /// Moving fireball: the 5 s sweep along mMoveDirection starts together with the SingleFireBall
  /// animation. Seven balls go out 0.7 s apart, from 0.3 s to 4.5 s, spread along the path.
  /// </summary>
  private IEnumerator StartMovingFireballCoroutine() {
    if (mDragonShotData != null) {
      transform.right = mDragonShotData.mStartDirection;
      transform.position = mDragonShotData.mStartPosition;

      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position + (10f * transform.right),
                                "time", 2f,
                                "easetype", iTween.EaseType.easeInSine));

      yield return new WaitForSeconds(2.2f);

      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position + (17f * mDragonShotData.mMoveDirection),
                                "time", 5f,
                                "easetype", iTween.EaseType.linear));

      mAnimation.CrossFade("SingleFireBall");
      mShadow.CrossFade("SingleFireBall");
      yield return new WaitForSeconds(0.3f);

      ShootFireBall();
      yield return new WaitForSeconds(0.7f);
      ShootFireBall();
      yield return new WaitForSeconds(0.7f);
      ShootFireBall();
      yield return new WaitForSeconds(0.7f);
      ShootFireBall();
      yield return new WaitForSeconds(0.7f);
      ShootFireBall();
      yield return new WaitForSeconds(0.7f);
      ShootFireBall();
      yield return new WaitForSeconds(0.7f);
      ShootFireBall();

      yield return new WaitForSeconds(0.3f);

      mAnimation.CrossFade("Idle");
      mShadow.CrossFade("Idle");
      yield return new WaitForSeconds(0.15f);

      iTween.MoveTo(gameObject,
                    iTween.Hash("position", transform.position - (10f * transform.right),
                                "time", 2f,
                                "easetype", iTween.EaseType.easeInSine));

      yield return new WaitForSeconds(2f);

      mIsFiring = false;
      mDragonShotData = null;
    }
  }

  /// <summary>
  /// A hit counts only while the dragon is alive and only if this character is not already in its
  /// cool-down list. The tenth counted hit goes straight to Die, without the hit sound, the flash
  /// or a cool-down.
  /// </summary>
  public void OnHit(Character aCharacter) {
    if (mIsAlive && !mHitByCharacters.Contains(aCharacter)) {
      mLife--;
      if (mLife <= 0) {
        Die();
      } else {
        AudioController.Play(ESound.DragonHit.ToString(), transform.position, null);
        mHitByCharacters.Add(aCharacter);
        // Flashes the body red; ResetHitCoroutine restores white after 0.05 s.
        mAnimation.mMeshColor = Color.red;
        StartCoroutine(ResetHitCoroutine(aCharacter));
      }
    }
  }

  /// <summary>
  /// Spawns a fireball at the FireFx position and sends it along the head's right axis;
  /// DragonFireBall drops the vertical part of that direction.
  /// </summary>
  private void ShootFireBall() {
    AudioController.Play(ESound.DragonShoot.ToString(), transform);
    ((GameObject) Object.Instantiate(DragonManager.Instance.mFireBallPrefab,
                                     mFireFx.transform.position,
                                     Quaternion.identity)).GetComponent<DragonFireBall>()
                                                          .Activate(mHead.transform.right);
  }

  /// <summary>
  /// The colour resets after 0.05 s, and the character can hit again 0.35 s later, 0.4 s after the
  /// first hit.
  /// </summary>
  private IEnumerator ResetHitCoroutine(Character aCharacter) {
    yield return new WaitForSeconds(0.05f);
    mAnimation.mMeshColor = Color.white;
    yield return new WaitForSeconds(0.35f);
    mHitByCharacters.Remove(aCharacter);
  }

  public bool IsFiring {
    get { return mIsFiring; }
  }

  /// <summary>
  /// StopAllCoroutines and CancelInvoke drop any running attack, pending ActivateAttack or hit
  /// cool-down, and clearing mIsAlive keeps later hits away from Die. The death sequence starts
  /// only after the stop, so it is not cancelled along with the rest.
  /// </summary>
  private void Die() {
    StopAllCoroutines();
    mIsAlive = false;
    DragonManager.Instance.RemoveDragon(this);
    CancelInvoke();

    mFireFx.Stop();
    mAnimation.CrossFade("Idle");
    mShadow.CrossFade("Idle");

    AudioController.Play(ESound.DragonDie.ToString(), transform.position, null);
    StartCoroutine(DieCoroutine());

    // Adds one kill to the boss leaderboard data.
    BossLeaderboardData.Instance.UpdateData(ELeaderboardData.Kills, 1);
  }

  /// <summary>
  /// Four small explosions go off 0.25 s apart, each 4 units above the head and shifted up to 1
  /// unit at random in x and z. Then one large explosion goes off straight above the head, and the
  /// object is deactivated about 1 s after Die.
  /// </summary>
  private IEnumerator DieCoroutine() {
    Vector3 lOffset = new Vector3(Random.Range(-1f, 1f), 4f, Random.Range(-1f, 1f));
    FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, mHead.transform.position + lOffset);
    AudioController.Play(ESound.BombExplosion.ToString(), mHead.transform.position, null);
    yield return new WaitForSeconds(0.25f);

    lOffset = new Vector3(Random.Range(-1f, 1f), 4f, Random.Range(-1f, 1f));
    FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, mHead.transform.position + lOffset);
    AudioController.Play(ESound.BombExplosion.ToString(), mHead.transform.position, null);
    yield return new WaitForSeconds(0.25f);

    lOffset = new Vector3(Random.Range(-1f, 1f), 4f, Random.Range(-1f, 1f));
    FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, mHead.transform.position + lOffset);
    AudioController.Play(ESound.BombExplosion.ToString(), mHead.transform.position, null);
    yield return new WaitForSeconds(0.25f);

    lOffset = new Vector3(Random.Range(-1f, 1f), 4f, Random.Range(-1f, 1f));
    FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, mHead.transform.position + lOffset);
    AudioController.Play(ESound.BombExplosion.ToString(), mHead.transform.position, null);
    yield return new WaitForSeconds(0.25f);

    lOffset = new Vector3(0, 4f, 0);
    FXSpawner.Instance.RequestFX(EFX.MEGA_EXPLOSION.Name, mHead.transform.position + lOffset);
    AudioController.Play(ESound.KamikazeExplosion.ToString(), mHead.transform.position, null);
    gameObject.SetActive(false);
  }
}
