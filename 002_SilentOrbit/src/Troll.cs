/*
 * Drives one troll boss enemy. It turns toward the nearest living player, and when TrollManager
 * calls StartChargeAttack it winds up for two seconds, then either charges straight ahead or fires
 * a fan of TrollPic projectiles. A set of boolean flags (alive, preparing, charging, laughing,
 * throwing) is the shared state; FixedUpdate, the collision handlers and the delayed Invoke calls
 * all read and change it, so the order wind-up, Charge, OnChargeHit, then Laugh or Idle matters.
 * Two copies of the animation prefab, a body and a tinted shadow, are driven with the same
 * animation names. Hits from behind in OnHit cost life, and at zero Die removes the troll from
 * TrollManager and plays a staged explosion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Troll : ChainsawBehaviour, IHitable {
    
    public GameObject mAnimationPrefab;
    
    /// <summary>
    /// Hits from behind still needed to kill; OnHit subtracts one per rear hit, so three rear hits
    /// kill.
    /// </summary>
    private float mLife = 3;
    
    /// <summary>
    /// Speed along transform.right during a charge, applied every fixed step and raised by
    /// UpdateChargeSpeed.
    /// </summary>
    private float mChargeSpeed = 20;
    
    private bool mIsAlive = true;
    
    private bool mIsFollowing;
    
    private bool mIsPreparingForCharge;
    
    private bool mIsCharging;
    
    private bool mIsThrowingPic;
    
    private bool mIsAttacking;
    
    private bool mIsLaughing;
    
    /// <summary>
    /// Where the current charge began; HandleCollision only ends a charge at the arena edge once
    /// the troll is more than 10 units from here.
    /// </summary>
    private Vector3 mChargeStartPosition;
    
    /// <summary>
    /// Facing carried between fixed steps so FaceTarget can blend toward the target gradually.
    /// </summary>
    private Vector3 mLastDirection;
    
    private TrollPic mTempTrollPic;
    
    /// <summary>
    /// Child markers Pic1 to Pic5; ThrowPics spawns one pic per marker, aimed from the troll's
    /// center through it.
    /// </summary>
    private List<GameObject> mPicGoPositions;
    
    private SmoothMoves.BoneAnimation mAnimation;
    
    private SmoothMoves.BoneAnimation mShadow;
    
    /// <summary>
    /// Hidden until death, then detached and shown so it remains after the troll deactivates.
    /// </summary>
    private GameObject mSkeletonVisual;
    
    private Character mTarget;
    
    /// <summary>
    /// Kept so OnChargeHit can stop the charge sound when the charge ends.
    /// </summary>
    private AudioObject mTrollChargeSound;
    
    private ParticleSystem mImpactFx;
    
    private Troll mTempTroll;
    
    private GameObject mTempGO;
    
    // Use this for initialization
    private void Awake() {
        mLastDirection = transform.right;
        this.InitAnims();
        this.mPicGoPositions = new List<GameObject>();
        // The loop runs for i = 1 to 5, matching the marker names Pic1 to Pic5.
        for (int i = 1; (i <= 5); i++) {
            this.mPicGoPositions.Add(transform.gameObject.GetChildByName(("Pic" + i)));
        }
        this.mImpactFx = transform.gameObject.GetChildByName("TrollImpactFx").GetComponent<ParticleSystem>();
        this.mSkeletonVisual = transform.gameObject.GetChildByName("Skeleton");
        this.mSkeletonVisual.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Instantiates mAnimationPrefab twice under this troll: once as the visible body and once as a
    /// shadow whose mesh is tinted translucent black. mTempGO is reused for both, so only
    /// mAnimation and mShadow keep the results.
    /// </summary>
    private void InitAnims() {
        this.mTempGO = ((GameObject)(Instantiate(mAnimationPrefab)));
        this.mTempGO.transform.parent = this.transform;
        this.mTempGO.name = "Visual";
        this.mTempGO.transform.localPosition = new Vector3(-0.8f, 0.5f, 0);
        this.mTempGO.transform.localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
        this.mAnimation = this.mTempGO.GetComponentInChildren<SmoothMoves.BoneAnimation>();
        this.mAnimation.updateColors = true;
        this.mAnimation.Play("Idle");
        this.mTempGO = ((GameObject)(Instantiate(mAnimationPrefab)));
        this.mTempGO.transform.parent = this.transform;
        this.mTempGO.name = "Shadow";
        // The shadow sits lower than the body; Update then keeps it offset from the body every
        // frame.
        this.mTempGO.transform.localPosition = new Vector3(-0.8f, 0.2f, 0);
        this.mTempGO.transform.localRotation = Quaternion.Euler(new Vector3(90, -90, 0));
        this.mShadow = this.mTempGO.GetComponentInChildren<SmoothMoves.BoneAnimation>();
        this.mShadow.updateColors = true;
        this.mShadow.Play("Idle");
        this.mShadow.mMeshColor = new Color(0, 0, 0, 0.38f);
    }
    
    public void StartChargeAttack() {
        if (this.mIsAlive) {
            AudioController.Play(ESound.TrollPikeOut.ToString(), transform, volume: 1, delay: 0.2f);
            AudioController.Play(ESound.TrollPrepare.ToString(), transform);
            this.mAnimation.CrossFade("PrepareCharge");
            this.mShadow.CrossFade("PrepareCharge");
            this.mIsPreparingForCharge = true;
            // Integer Range(0, 100) returns 0 to 99, so values 51 to 99 pick ThrowPics, a 49
            // percent chance, and only after StartThrowingPic has been called; otherwise the
            // wind-up always leads to a charge.
            if (this.mIsThrowingPic) {
                if ((Random.Range(0, 100) > 50)) {
                    // Either path waits two seconds, during which FixedUpdate keeps turning the
                    // troll toward its target because mIsPreparingForCharge is set.
                    this.Invoke("ThrowPics", 2);
                }
                else {
                    this.Invoke("Charge", 2);
                }
            }
            else {
                this.Invoke("Charge", 2);
            }
        }
    }
    
    private void Charge() {
        if (this.mIsAlive) {
            // The impact effect is re-attached in front of the troll on each charge because
            // OnChargeHit detaches it to play at the impact point.
            this.mImpactFx.transform.parent = this.transform;
            this.mImpactFx.transform.localPosition = new Vector3(1.6f, 1, 0);
            this.mImpactFx.transform.localRotation = Quaternion.identity;
            this.mTrollChargeSound = AudioController.Play(ESound.TrollCharge.ToString(), transform);
            this.mAnimation.Play("Charge");
            this.mShadow.Play("Charge");
            this.mChargeStartPosition = transform.position;
            this.mIsPreparingForCharge = false;
            // From here FixedUpdate stops turning and sets velocity every fixed step until
            // OnChargeHit clears this flag.
            this.mIsCharging = true;
        }
    }
    
    /// <summary>
    /// Clears the laugh flag and returns to the idle animation unless a new charge has started in
    /// the meantime.
    /// </summary>
    private void Idle() {
        this.mIsLaughing = false;
        if ((this.mIsCharging == false)) {
            this.mAnimation.CrossFade("Idle");
            this.mShadow.CrossFade("Idle");
        }
    }
    
    /// <summary>
    /// Adds to the charge speed, felt on the next fixed step of a charge. Example: TrollManager
    /// passes 6/7 per death, so after seven deaths the last troll charges at 26.
    /// </summary>
    public void UpdateChargeSpeed(float aValue) {
        this.mChargeSpeed = (this.mChargeSpeed + aValue);
    }
    
    public void StartThrowingPic() {
        this.mIsThrowingPic = true;
    }
    
    private void Update() {
        // Places the shadow at a fixed world offset from the body visual, converted into local
        // space so the troll's rotation doesn't swing it around.
        this.mShadow.transform.localPosition = this.transform.InverseTransformPoint((this.mAnimation.transform.position + new Vector3(-0.2f, -0.2f, 0.2f)));
    }
    
    private void FixedUpdate() {
        if (((LevelManager.Instance != null) 
                    && (LevelManager.Instance.GameStarted == true))
                    && (this.mIsAlive == true)) {
            // The target is queried again every fixed step, so the troll switches to whichever
            // living tower player is now closest.
            this.mTarget = CharacterManager.Instance.GetClosestTowerPlayerAlive(transform.position);
            // Turning happens during the wind-up and at rest; during a charge the heading is
            // frozen and velocity is pushed along it instead.
            if ((this.mIsPreparingForCharge || (!this.mIsAttacking && !this.mIsCharging))) {
                this.FaceTarget();
            }
            else if (this.mIsCharging) {
                this.rigidbody.velocity = (transform.right * this.mChargeSpeed);
            }
        }
    }
    
    private void FaceTarget() {
        if ((this.mTarget != null 
                    && this.mTarget.IsAlive)) {
            Vector3 dir = (this.mTarget.transform.position - this.transform.position);
            // Height is dropped so the troll only turns around the vertical axis.
            dir.y = 0;
            // Moves 2 percent of the way toward the target direction per fixed step, giving a slow
            // turn; mLastDirection carries the blend into the next step.
            Vector3 dirLerp = Vector3.Lerp(this.mLastDirection, dir, 0.02f);
            transform.right = dirLerp;
            this.mLastDirection = dirLerp;
        }
    }
    
    /// <summary>
    /// Plays the laugh and, if not charging, schedules Idle 1.1 seconds later; while the flag is
    /// set, charge collisions are skipped and no second laugh can start.
    /// </summary>
    private void Laugh() {
        AudioController.Play(ESound.TrollLaugh.ToString(), transform, volume: 1, delay: 0.1f);
        this.mIsLaughing = true;
        this.mAnimation.CrossFade("Laugh");
        this.mShadow.CrossFade("Laugh");
        if ((this.mIsCharging == false)) {
            this.Invoke("Idle", 1.1f);
        }
    }
    
    /// <summary>
    /// Ends the wind-up without a charge and fires one pic per marker, each aimed outward from the
    /// troll's center through its marker so the pics fan out.
    /// </summary>
    private void ThrowPics() {
        if (this.mIsAlive) {
            Vector3 pos = (transform.position + new Vector3(0, 3, 0));
            AudioController.Play(ESound.TrollPikeShoot.ToString(), pos, null);
            this.mAnimation.Play("Idle");
            this.mShadow.Play("Idle");
            this.mIsPreparingForCharge = false;
            for (int i = 0; (i < this.mPicGoPositions.Count); i++) {
                this.mTempTrollPic = TrollManager.Instance.SpawnTrollPic();
                this.mTempTrollPic.gameObject.SetActive(true);
                this.mTempTrollPic.Activate(this.mPicGoPositions[i].transform.position, (this.mPicGoPositions[i].transform.position - transform.position));
            }
        }
    }
    
    /// <summary>
    /// While charging and not laughing, every contact goes to HandleCollision; otherwise a troll at
    /// rest that touches another troll mid-charge laughs at it.
    /// </summary>
    private void OnCollisionStay(Collision aCollision) {
        if (this.mIsAlive) {
            if ((this.mIsCharging && (this.mIsLaughing == false))) {
                this.HandleCollision(aCollision);
            }
            else if ((((this.mIsPreparingForCharge == false)
                        && ((this.mIsLaughing == false) && (aCollision.gameObject.tag == Enums.Stringify(ETag.Creature))))
                        && aCollision.gameObject.GetComponent<Troll>().IsCharging)) {
                this.Laugh();
            }
        }
    }
    
    private void HandleCollision(Collision aCollision) {
        Character character;
        if ((aCollision.gameObject.tag == Enums.Stringify(ETag.Player))) {
            // Players are killed only within 120 degrees of the troll's facing, so a charge
            // crushes anyone ahead or to the side but not directly behind.
            float angle = Vector3.Angle(transform.right, (aCollision.transform.position - transform.position));
            if ((angle < 120)) {
                character = aCollision.gameObject.GetComponent<Character>();
                character.Kill(true);
            }
            
        }
        else if ((aCollision.gameObject.tag == Enums.Stringify(ETag.Wall))) {
            this.OnChargeHit(false);
        }
        else if ((aCollision.gameObject.tag == Enums.Stringify(ETag.Creature))) {
            // Uses the sum of both velocities, so a head-on meeting at similar speed nearly
            // cancels. Example: 20 along +x plus 15 along -x sums to 5, squared 25, under 100, so
            // this charge ends with a laugh.
            if (((this.rigidbody.velocity + aCollision.rigidbody.velocity).sqrMagnitude < 100)) {
                this.OnChargeHit(true);
            }
            else if (((((this.rigidbody.velocity.x > 0) 
                            && (this.transform.position.x > 15.5f))
                        || ((this.rigidbody.velocity.x < 0) 
                        && (this.transform.position.x < (0 - 9))))
                    || ((this.rigidbody.velocity.z > 0) && (this.transform.position.z > 5.5f)))
                    || ((this.rigidbody.velocity.z < 0) && (this.transform.position.z < (0 - 6)))) {
                if (((this.mChargeStartPosition - transform.position).sqrMagnitude > 100)) {
                    this.OnChargeHit(false);
                }
            }
            else {
                // Otherwise the other creature is shoved aside, its velocity raised by five times
                // the offset between the two centers.
                aCollision.rigidbody.velocity = (aCollision.rigidbody.velocity + ((aCollision.transform.position - transform.position) * 5));
            }
        }
    }
    
    /// <summary>
    /// Ends a charge: stops its sound, plays the impact effect and hit animation, and after 0.3
    /// seconds laughs after a troll collision or idles after a wall or edge.
    /// </summary>
    private void OnChargeHit(bool aLaugh) {
        if ((this.mTrollChargeSound != null)) {
            this.mTrollChargeSound.Stop();
        }
        // Unparented so the effect stays at the impact point instead of following the troll.
        this.mImpactFx.transform.parent = null;
        this.mImpactFx.Play();
        Vector3 pos = (transform.position + new Vector3(0, 3, 0));
        AudioController.Play(ESound.TrollImpact.ToString(), pos, null);
        this.mAnimation.Play("ChargeHit");
        this.mShadow.Play("ChargeHit");
        this.mIsCharging = false;
        if (aLaugh) {
            this.Invoke("Laugh", 0.3f);
        }
        else {
            this.Invoke("Idle", 0.3f);
        }
    }
    
    public void OnHit(Character aCharacter, EPowerUp aType, int aDamage) {
        if (!this.mIsAlive) {
            return;
        }
        // Angle between facing and the attacker: over 120 degrees is a hit from behind and costs
        // one life; anything else strikes the shield and only spawns an effect.
        float angle = Vector3.Angle(transform.right, (aCharacter.transform.position - transform.position));
        if ((angle > 120)) {
            AudioController.Play(ESound.TrollHit.ToString(), transform);
            this.mLife = (this.mLife - 1);
            if ((this.mLife <= 0)) {
                this.Die();
            }
            else {
                this.mAnimation.Play("Hit");
                this.mShadow.Play("Hit");
                this.Invoke("Idle", 0.3f);
            }
            // The body flashes red for 0.05 seconds, and ResetHit restores white.
            this.mAnimation.mMeshColor = Color.red;
            this.Invoke("ResetHit", 0.05f);
        }
        else {
            // Places the shield effect 2 units from the troll's center toward the attacker, at
            // height 3.
            Vector3 pos = (aCharacter.transform.position + -transform.position);
            pos.Normalize();
            pos = (transform.position + (pos * 2));
            pos.y = 3;
            FXSpawner.Instance.RequestFX(EFX.WALL_EXPLOSION_CAVE.Name, pos);
            AudioController.Play(ESound.TrollHitShield.ToString(), aCharacter.transform.position, null);
        }
    }
    
    private void ResetHit() {
        this.mAnimation.mMeshColor = Color.white;
    }
    
    private void Die() {
        // Cancels any pending Charge, ThrowPics, Laugh or Idle so none runs after death.
        this.CancelInvoke();
        this.mIsAlive = false;
        // Removal can end the level or speed up the surviving trolls in TrollManager.
        TrollManager.Instance.RemoveTroll(this);
        this.mAnimation.CrossFade("Laugh");
        this.mShadow.CrossFade("Laugh");
        this.StartCoroutine("DieCoroutine");
        BossLeaderboardData.Instance.UpdateData(ELeaderboardData.Kills, 1);
        // The kills maximum of 8 matches the eight trolls TrollManager spawns.
        BossLeaderboardData.Instance.SetMax(ELeaderboardData.Kills, 8);
    }
    
    /// <summary>
    /// Four small explosions at random spots above the troll, 0.25 seconds apart, then a large one;
    /// the skeleton is detached before the troll deactivates so it stays in the scene.
    /// </summary>
    private IEnumerator DieCoroutine() {
        Vector3 offset = new Vector3(Random.Range(-1f, 1f), 4, Random.Range(-1f, 1f));
        FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, (transform.position + offset));
        AudioController.Play(ESound.BombExplosion.ToString(), transform.position, null);
        yield return new UnityEngine.WaitForSeconds(0.25f);
        offset = new Vector3(Random.Range(-1f, 1f), 4, Random.Range(-1f, 1f));
        FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, (transform.position + offset));
        AudioController.Play(ESound.BombExplosion.ToString(), transform.position, null);
        yield return new UnityEngine.WaitForSeconds(0.25f);
        offset = new Vector3(Random.Range(-1f, 1f), 4, Random.Range(-1f, 1f));
        FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, (transform.position + offset));
        AudioController.Play(ESound.BombExplosion.ToString(), transform.position, null);
        yield return new UnityEngine.WaitForSeconds(0.25f);
        offset = new Vector3(Random.Range(-1f, 1f), 4, Random.Range(-1f, 1f));
        FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, (transform.position + offset));
        AudioController.Play(ESound.BombExplosion.ToString(), transform.position, null);
        yield return new UnityEngine.WaitForSeconds(0.25f);
        offset = new Vector3(0, 4, 0);
        FXSpawner.Instance.RequestFX(EFX.MEGA_EXPLOSION.Name, (transform.position + offset));
        AudioController.Play(ESound.KamikazeExplosion.ToString(), transform.position, null);
        AudioController.Play(ESound.TrollDie.ToString(), transform.position, null);
        this.mSkeletonVisual.SetActive(true);
        this.mSkeletonVisual.transform.parent = null;
        transform.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Read by other trolls when deciding to laugh, and by TrollManager to skip a troll that is
    /// already busy.
    /// </summary>
    public bool IsCharging {
        get {
            return this.mIsCharging;
        }
    }
    
    public bool IsLaughing {
        get {
            return this.mIsLaughing;
        }
    }
}
