/*
 * Controls the head of a worm boss whose body parts follow it. Each fixed step the head moves
 * forward, alternating on random timers between curving left or right and running straight, and it
 * bounces off walls. A hit stops the head until every following part reports HasReachedHead, then
 * ResumeHit restarts it 0.5 seconds later a little faster; at zero life Kill destroys the body
 * parts one by one and reports to WormManager. FixedUpdate subscribes OnGameStart once
 * LevelManager exists, which starts the move sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Worm : ChainsawBehaviour {
    
    /// <summary>
    /// Hits still needed to kill; eight hits kill.
    /// </summary>
    private int mLife = 8;
    
    private float mSpeed = 7f;
    
    /// <summary>
    /// Added to mSpeed on every hit the worm survives.
    /// </summary>
    private float mSpeedUpgrade = 0.4f;
    
    /// <summary>
    /// Degrees turned per fixed step while mIsTurning is set.
    /// </summary>
    private float mRotateSpeed = 1.6f;
    
    /// <summary>
    /// +1 or -1, the side of the current curve.
    /// </summary>
    private int mRotateDirection = 1;
    
    private List<WormFollowingObject> mFollowingParts;
    
    private List<WormBody> mBodyParts;
    
    private bool mIsTurning;
    
    /// <summary>
    /// False for 0.2 seconds after a bounce so a single wall contact is not reflected twice.
    /// </summary>
    private bool mCanCollideWithWall;
    
    private bool mIsHit;
    
    private bool mIsResumingFromHit;
    
    /// <summary>
    /// Set once every follower has reached the head, so ResumeHit is scheduled only once per hit.
    /// </summary>
    private bool mIsAllPartsOnHead;
    
    private bool mIsAlive;
    
    private bool mIsInit;
    
    private WormTail mTail;
    
    private Vector3 mTempVector3_1;
    
    private SmoothMoves.BoneAnimation mHeadAnimation;
    
    private GameObject mSkeletonVisual;
    
    private GameObject mShadow;
    
    private AudioObject mMoveSound;
    
    private AudioObject mStunSound;
    
    private void Awake() {
        this.mFollowingParts = new List<WormFollowingObject>();
        // Followers are gathered from all children of the head's parent, so the head and its parts
        // share one root.
        WormFollowingObject[] wormFollowers = transform.parent.GetComponentsInChildren<WormFollowingObject>();
        for (int i = 0; (i 
                    < wormFollowers.Length); i++) {
            this.mFollowingParts.Add(wormFollowers[i]);
        }
        this.mBodyParts = new List<WormBody>();
        // Body parts are listed from Body5 to Body1, the order KillCoroutine destroys them in.
        this.mBodyParts.Add(transform.parent.gameObject.GetChildByName("Body5").GetComponent<WormBody>());
        this.mBodyParts.Add(transform.parent.gameObject.GetChildByName("Body4").GetComponent<WormBody>());
        this.mBodyParts.Add(transform.parent.gameObject.GetChildByName("Body3").GetComponent<WormBody>());
        this.mBodyParts.Add(transform.parent.gameObject.GetChildByName("Body2").GetComponent<WormBody>());
        this.mBodyParts.Add(transform.parent.gameObject.GetChildByName("Body1").GetComponent<WormBody>());
        this.mSkeletonVisual = transform.gameObject.GetChildByName("Skeleton");
        this.mShadow = transform.gameObject.GetChildByName("Shadow");
    }
    
    // Use this for initialization
    private void Start() {
        this.mTail = transform.parent.GetComponentInChildren<WormTail>();
        this.mHeadAnimation = GetComponentInChildren<SmoothMoves.BoneAnimation>();
        // Set true so the first ChangeDirection flips it to a straight run and starts the timer
        // cycle.
        this.mIsTurning = true;
        this.mCanCollideWithWall = true;
        this.mIsAlive = true;
        this.ChangeDirection();
    }
    
    private void OnCollisionStay(Collision aCollision) {
        if (aCollision.gameObject.tag == Enums.Stringify(ETag.Player)) {
            Character character = aCollision.gameObject.GetComponent<Character>();
            character.Kill(true);
        }
        // Bounces by mirroring the heading on the axis the wall faces, but not while stunned.
        // Example: heading (0.6, 0, 0.8) into a wall with normal (-1, 0, 0) becomes (-0.6, 0,
        // 0.8).
        if (this.mCanCollideWithWall && aCollision.gameObject.tag == Enums.Stringify(ETag.Wall) && !this.mIsHit) {
            this.mTempVector3_1 = transform.forward;
            if (Mathf.Abs(aCollision.contacts[0].normal.x) > 0.8f) {
                this.mTempVector3_1.x *= -1f;
            } else if (Mathf.Abs(aCollision.contacts[0].normal.z) > 0.8f) {
                this.mTempVector3_1.z *= -1f;
            }

            transform.forward = this.mTempVector3_1;
            this.mCanCollideWithWall = false;
            // Ends any curve so the new heading is not turned back into the wall; ChangeDirection
            // may start a new curve later.
            if (this.mIsTurning) {
                this.mIsTurning = false;
            }

            this.Invoke("CanCollide", 0.2f);
        }
    }
    
    private void CanCollide() {
        this.mCanCollideWithWall = true;
    }
    
    private void OnGameStart() {
        // Unsubscribes at once so the move sound starts only on the first game start.
        LevelManager.Instance.OnGameStart -= OnGameStart;
        this.mMoveSound = AudioController.Play(ESound.WormMove.ToString(), transform, 1, UnityEngine.Random.Range(0f, 1f));
    }
    
    private void Update() {
        mShadow.transform.localPosition = this.transform.InverseTransformPoint(this.transform.position + new Vector3(-0.2f, 0f, 0.2f)); 
        // Stops the move sound every frame once the level is over.
        if ((LevelManager.Instance.GameFinished && this.mMoveSound != null)) {
            this.mMoveSound.Stop();
        }
    }
    
    private void FixedUpdate() {
        // Subscribes once, on the first fixed step in which LevelManager exists.
        if (!this.mIsInit && LevelManager.Instance != null) {
            this.mIsInit = true;
            LevelManager.Instance.OnGameStart += OnGameStart;
        }
        // Moves only while alive, started and unpaused; otherwise the else branch zeroes velocity.
        if (this.mIsAlive && (LevelManager.Instance != null) && (LevelManager.Instance.GameStarted == true) && PauseManager.Instance != null && !PauseManager.Instance.IsGamePaused) {
            if ((this.mIsHit == false)) {
                if ((this.mIsTurning == true)) {
                    transform.Rotate(new Vector3(0, (this.mRotateSpeed * this.mRotateDirection), 0));
                }
                this.rigidbody.velocity = (transform.forward * this.mSpeed);
            }
            else if ((this.mIsAllPartsOnHead == false)) {
                this.mIsAllPartsOnHead = true;
                this.rigidbody.velocity = Vector3.zero;
                for (int i = 0; (i 
                            < this.mFollowingParts.Count); i++) {
                    if ((this.mFollowingParts[i].HasReachedHead == false)) {
                        this.mIsAllPartsOnHead = false;
                        break;
                    }
                }
                if (this.mIsAllPartsOnHead) {
                    this.Invoke("ResumeHit", 0.5f);
                }
            }
        }
        else {
            this.rigidbody.velocity = Vector3.zero;
        }
    }
    
    /// <summary>
    /// Toggles between curving and straight and reschedules itself: curves last 1.5 to 3 seconds,
    /// straight runs 0.5 to 1. The curve side becomes -1 on rolls 51 to 99, a 49 percent chance.
    /// </summary>
    private void ChangeDirection() {
        if ((this.mIsTurning == true)) {
            this.mIsTurning = false;
        }
        else {
            this.mIsTurning = true;
            this.mRotateDirection = 1;
            if ((Random.Range(0, 100) > 50)) {
                this.mRotateDirection = -1;
            }
        }
        if ((this.mIsTurning == true)) {
            this.Invoke("ChangeDirection", Random.Range(1.5f, 3f));
        }
        else {
            this.Invoke("ChangeDirection", Random.Range(0.5f, 1f));
        }
    }
    
    public void OnHit() {
        this.mLife--;
        Debug.Log(this.mLife);
        if ((this.mLife <= 0)) {
            if ((this.mMoveSound != null)) {
                this.mMoveSound.Stop();
            }
            this.Kill();
            return ;
        }
        if ((this.mMoveSound != null)) {
            this.mMoveSound.Pause();
        }
        AudioController.Play(ESound.WormHit.ToString(), transform.position, null);
        this.mStunSound = AudioController.Play(ESound.WormStun.ToString(), transform);
        this.mHeadAnimation.Play("Hit");
        // Every survived hit makes the worm faster and turn harder. Example: the first hit gives
        // speed 7.4 and turn rate 0.4 + 7.4 / 6, about 1.63.
        this.mSpeed = (this.mSpeed + this.mSpeedUpgrade);
        this.mRotateSpeed = (0.4f + (this.mSpeed / 6));
        this.mIsHit = true;
        // Followers get the hit as well; FixedUpdate then waits until all report HasReachedHead.
        for (int i = 0; (i 
                    < this.mFollowingParts.Count); i++) {
            this.mFollowingParts[i].OnHit();
        }
    }
    
    /// <summary>
    /// Clears the stun, tells the tail to resume, resets every follower's HasReachedHead for the
    /// next hit, and restarts the move sound unless the level is over.
    /// </summary>
    private void ResumeHit() {
        this.mHeadAnimation.CrossFade("Idle");
        this.mIsHit = false;
        this.mIsAllPartsOnHead = false;
        this.mTail.ResumeFromHit();
        if ((this.mStunSound != null)) {
            this.mStunSound.Stop(0.2f);
        }
        for (int i = 0; (i 
                    < this.mFollowingParts.Count); i++) {
            this.mFollowingParts[i].HasReachedHead = false;
        }
        if (this.mMoveSound != null && !LevelManager.Instance.GameFinished) {
            this.mMoveSound.Play();
        }
        
    }
    
    public void Kill() {
        // Cancels pending ChangeDirection, CanCollide or ResumeHit calls; with the collider
        // disabled the dying head stops colliding.
        this.CancelInvoke();
        this.mIsAlive = false;
        this.rigidbody.velocity = Vector3.zero;
        this.collider.enabled = false;
        BossLeaderboardData.Instance.UpdateData(ELeaderboardData.Kills, 1);
        this.StartCoroutine("KillCoroutine");
    }
    
    /// <summary>
    /// Destroys body parts 0.2 seconds apart, then explodes the head, detaches its skeleton so it
    /// remains, hides the whole worm root and notifies WormManager last.
    /// </summary>
    private IEnumerator KillCoroutine() {
        for (int i = 0; (i 
                    < this.mBodyParts.Count); i++) {
            this.mBodyParts[i].Kill();
            yield return new WaitForSeconds(0.2f);
        }
        FXSpawner.Instance.RequestFX(EFX.BERSERKER_EXPLOSION.Name, transform.position);
        AudioController.Play(ESound.KamikazeExplosion.ToString(), transform.position, null);
        AudioController.Play(ESound.WormHit.ToString(), transform.position, null);
        this.mSkeletonVisual.transform.parent = null;
        transform.parent.gameObject.SetActive(false);
        WormManager.Instance.WormKilled(this);
    }
    
    public int Life {
        get {
            return this.mLife;
        }
    }
    
    public float Speed {
        get {
            return this.mSpeed;
        }
    }
}
