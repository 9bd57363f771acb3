/*
 * A networked soccer ball whose physics run only on the owning peer. Each FixedUpdate the owner
 * finds living characters close enough to touch the ball, pushes the ball away from each one,
 * records the last toucher per team, copies the velocity into state and applies friction. Every
 * peer then pins the ball to height zero, spins the visual and sets the rumble volume from the
 * replicated velocity. A goal starts a timed reset that broadcasts reset and respawn
 * notifications, and GetLastHitCharacterForTeam supplies the character a goal credits.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoccerBall : Bolt.EntityBehaviour<ISoccerBallState> {
    private static SoccerBall mInstance;

    public static SoccerBall Instance {
        get { return mInstance; }
    }

    private GameObject mShadow;
    private GameObject mBallVisual;
    private Character mLastCharacterHit;
    private Vector3 mStartPosition;
    private ParticleSystem mTeleportFx1;
    private AudioObject mRumbleSound;

    private Dictionary<int, Character> mLastHitPerTeam;

    private float mLastSpeedSqr = 0;
    private float mLastSoundHitTime = 0.0f;
    private Vector3 mVelocity;
    private bool mIsInit = false;
    private Dictionary<int, float> mCharacterHitTime;
    private List<Character> mCharactersTouchingBall;
    private bool mEnabled = true;
    private Rigidbody mRigidBody;
    public Vector3 Velocity {
        get { return mVelocity; }
    }

    private void Awake() {
        mInstance = this;

        mRigidBody = GetComponent<Rigidbody>();

        // Remembered so ResetCoroutine can return the ball to its spawn point.
        mStartPosition = transform.position;
        mTeleportFx1 = gameObject.GetChildByName("teleportfx1").GetComponent<ParticleSystem>();
        // Unparented so the effect and the shadow do not follow the ball's movement and rotation;
        // LateUpdate places the shadow each frame.
        mTeleportFx1.transform.parent = null;
        mShadow = gameObject.GetChildByName("Shadow");
        mBallVisual = gameObject.GetChildByName("Visual");
        mShadow.transform.parent = null;
        mShadow.transform.localScale = new Vector3(1, 1, 1);
        mShadow.GetComponent<tk2dSprite>().scale = new Vector3(1.4f, 1.4f, 1f);

        mCharacterHitTime = new Dictionary<int, float>();
        mCharactersTouchingBall = new List<Character>();
    }

    public override void Attached() {
        state.transform.SetTransforms(transform);
        // Non-owners make the rigidbody kinematic, so only the owner simulates the ball and the
        // others follow the replicated transform.
        mRigidBody.isKinematic = !this.entity.isOwner;
    }

    void Start() {
        mLastHitPerTeam = new Dictionary<int, Character>();

        // The rumble loop starts three seconds after Start.
        Invoke("StartRumbleSound", 3.0f);
    }

    private void StartRumbleSound() {
        mRumbleSound = AudioController.Play(ESound.SoccerBallRumble.ToString(), transform, 0.05f, 0, 0);
    }

    public void Reset() {
        StartCoroutine("ResetCoroutine");
    }

    System.Collections.IEnumerator ResetCoroutine() {
        // Timeline after a goal: wait 1.5 s, send the reset notification, wait 1 s, move to the
        // start position with no rotation, wait 0.25 s, send the respawn notification.
        yield return new WaitForSeconds(1.5f);
        ResetSoccerNotification lResetNotification = ResetSoccerNotification.Create(Bolt.GlobalTargets.Everyone);
        lResetNotification.Send();
        yield return new WaitForSeconds(1.0f);
        transform.rotation = Quaternion.identity;
        transform.position = mStartPosition;
        yield return new WaitForSeconds(0.25f);
        RespawnSoccerNotification lRespawnNotification = RespawnSoccerNotification.Create(Bolt.GlobalTargets.Everyone);
        lRespawnNotification.Send();
    }

    public void OnResetTrigger() {
        Vector3 lPos = transform.position;
        lPos.y -= 3.0f;

        AudioController.Play(ESound.SoccerBallWarp1.ToString(), lPos, null);
        mTeleportFx1.transform.position = new Vector3(transform.position.x, transform.position.y - 4.0f, transform.position.z);
        mTeleportFx1.Play();

        // Zeroing velocity and clearing mEnabled stop FixedUpdate from moving or spinning the ball
        // while it is hidden.
        mRigidBody.velocity = Vector3.zero;

        mShadow.gameObject.SetActive(false);
        mBallVisual.SetActive(false);

        mEnabled = false;
    }

    public void OnResetRespawn() {
        Vector3 lPos = transform.position;
        lPos.y -= 3.0f;

        AudioController.Play(ESound.SoccerBallWarp2.ToString(), lPos, null);
        mTeleportFx1.transform.position = new Vector3(transform.position.x, transform.position.y - 4.0f, transform.position.z);
        mTeleportFx1.Play();

        mShadow.gameObject.SetActive(true);
        mBallVisual.SetActive(true);

        mRigidBody.velocity = Vector3.zero;

        mEnabled = true;
    }

    public Character GetLastHitCharacterForTeam(int aTeamId) {
        // With no recorded touch for the team, a random living team member that has scoring is
        // used instead, and that can be null.
        if (!mLastHitPerTeam.ContainsKey(aTeamId)) {
            return GetRandomCharacterForTeam(aTeamId);
        }

        return mLastHitPerTeam[aTeamId];
    }

    private Character GetRandomCharacterForTeam(int aTeamId) {
        List<Character> lFriendliesAlive = CharacterManager.Instance.GetFriendliesAlive(aTeamId);

        // The GetFriendliesAlive result is filtered again on team id and on having an
        // AbstractScoring component.
        lFriendliesAlive = lFriendliesAlive.FindAll((charac) => { return charac.TeamId == aTeamId && (charac.HasComponent<AbstractScoring>()); });

        // Returns null if the filtered list is empty.
        if (lFriendliesAlive.Count == 0) {
            return null;
        }
        int lRandomIndex = Random.Range(0, lFriendliesAlive.Count);

        return lFriendliesAlive[lRandomIndex];
    }

    void OnCollisionEnter(Collision aHit) {
        // Bounces and hit sounds run only on the owner; clients get the sound through
        // RemoteFXTriggerer.
        if (!entity.isOwner) {
            return;
        }

        if (aHit.gameObject.tag == Enums.Stringify(ETag.Wall)) {
            // A contact normal with more than 0.3 in z counts as a wall facing along z, so the z
            // part of mVelocity is reversed and scaled by 0.8; otherwise the x part is.
            if (Mathf.Abs(aHit.contacts[0].normal.z) > 0.3f) {
                mVelocity.z *= -0.8f;
            }
            else {
                mVelocity.x *= -0.8f;
            }

            // Hit sounds are throttled to one per 0.3 seconds of server time; volume is the last
            // squared speed over 35, e.g. 17.5 gives 0.5.
            if ( mLastSoundHitTime + 0.3f < BoltNetwork.serverTime ) {
                AudioController.Play( ESound.SoccerBallHit.ToString(), transform, mLastSpeedSqr / 35.0f, 0, 0 );
                // Need to trigger server-side FXs on clients too, because ball's SFX volume depends on how it collides with walls.
                RemoteFXTriggerer.Instance.TriggerSoundFX(ESound.SoccerBallHit, transform.position, mLastSpeedSqr / 35.0f);
                mLastSoundHitTime = BoltNetwork.serverTime;
            }
            
        }
    }

    public void Goal(Character aScorer) {
        SoccerScoring lSoccerScorer = aScorer.GetComponent<SoccerScoring>();
        lSoccerScorer.ScoreGoal();
        AudioController.Play(ESound.Goal.ToString());

        // Only the owner starts the reset so the notifications go out once, while the scoring and
        // the objective's Goal run on every peer that calls this.
        if (entity.isOwner) {
            Reset();
        }
        
        (LevelManager.Instance.Objective as SoccerLevelObjective).Goal();
    }

    private void UpdateInit() {
        // The ball stays idle until at least one character is registered.
        if (CharacterManager.Instance != null && CharacterManager.Instance.Characters != null && CharacterManager.Instance.Characters.Count > 0) {
            mIsInit = true;
        }
    }

    private void FixedUpdate() {
        if (!mIsInit) {
            UpdateInit();
            return;
        }

        if (!mEnabled || LevelManager.Instance.GameFinished) {
            // Once the game has finished the rumble is stopped and the ball is no longer moved.
            if (LevelManager.Instance.GameFinished && mRumbleSound != null && mRumbleSound.IsPlaying()) {
                mRumbleSound.Stop();
            }
            return;
        }

        if (entity.isOwner) {
            MoveBall();
        }

        DoBallRotation();
        
        if (mRumbleSound != null && mRumbleSound.IsPlaying()) {
            mLastSpeedSqr = state.velocity.sqrMagnitude;
            // Volume follows squared speed over 35, clamped to 0.05 through 1; a squared speed of
            // 70 still gives 1.
            float lVolume = Mathf.Min(Mathf.Max(0.05f, mLastSpeedSqr / 35.0f), 1);
            mRumbleSound.volume = lVolume;
        }
    }
    
    private void MoveBall() {
        FindCharactersTouchingBall();

        for (int i = 0; i < mCharactersTouchingBall.Count; ++i) {
            Vector3 lCharacterPosition = mCharactersTouchingBall[i].transform.position;
            lCharacterPosition.y = transform.position.y;

            // A team's entry is created on its first touch, and a Ninja's touch is credited to its
            // Owner rather than to the Ninja itself.
            if (!mLastHitPerTeam.ContainsKey(mCharactersTouchingBall[i].TeamId)) {
                mLastHitPerTeam.Add(mCharactersTouchingBall[i].TeamId, null);
            }

            if (mCharactersTouchingBall[i] is Ninja) {
                mLastHitPerTeam[mCharactersTouchingBall[i].TeamId] = ((mCharactersTouchingBall[i] as Ninja).Owner);
            }
            else {
                mLastHitPerTeam[mCharactersTouchingBall[i].TeamId] = mCharactersTouchingBall[i];
            }

            // The direction runs from the character to the ball at the ball's height, so the push
            // is horizontal and away from the toucher; a standing character gives a unit impulse
            // and a moving one eight times that.
            Vector3 lDirection = ((transform.position - lCharacterPosition));
            lDirection.Normalize();

            if (mCharactersTouchingBall[i].IsMoving) {
                lDirection *= 8.0f;

            }
            // With several touchers, mVelocity keeps only the last push of this step.
            mVelocity = lDirection;
            mRigidBody.AddForce(mVelocity, ForceMode.Impulse);
        }

        // State receives the velocity before friction is applied.
        state.velocity = mRigidBody.velocity;
        // Friction scales velocity by one minus the frame time each step, e.g. 0.0167 s leaves
        // about 98.3 percent.
        float lFriction = 1.0f - BoltNetwork.frameDeltaTime;
        mRigidBody.velocity *= lFriction;
    }

    private void FindCharactersTouchingBall() {
        mCharactersTouchingBall.Clear();

        for (int i = 0; i < CharacterManager.Instance.Characters.Count; ++i) {
            if (CharacterManager.Instance.Characters[i].IsAlive) {
                Vector3 lCharacterPosition = CharacterManager.Instance.Characters[i].transform.position;
                lCharacterPosition.y = transform.position.y;

                float lMargin = 2.0f;
                if (CharacterManager.Instance.Characters[i].entity != null && CharacterManager.Instance.Characters[i].entity.source != null) {
                    // Latency widens the touch zone: ping times 100, clamped to 2 through 7.5, so
                    // a 0.05 ping gives 5, and a character without a network source keeps 2.
                    lMargin = CharacterManager.Instance.Characters[i].entity.source.PingNetwork * 100.0f;
                    lMargin = Mathf.Max(Mathf.Min(7.5f, lMargin), 2.0f);
                }

                // Characters with PlayerControls use their current speed as a squared radius;
                // squared distance is compared with that value over 4 plus the margin, e.g. speed
                // 8 and margin 5 give 7, about 2.6 units.
                float lCharacterRadiusSqr = 6.0f;
                PlayerControls lPlayerControls = CharacterManager.Instance.Characters[i].GetComponent<PlayerControls>();
                if (lPlayerControls != null) {
                    lCharacterRadiusSqr = lPlayerControls.CurrentSpeed;
                }

                // CanBallBeHitByCharacter runs only when the distance test passes, and it stamps
                // the hit time as a side effect.
                if ((transform.position - lCharacterPosition).sqrMagnitude < (lCharacterRadiusSqr / 4.0f) + lMargin && CanBallBeHitByCharacter(CharacterManager.Instance.Characters[i].Id)) {
                    mCharactersTouchingBall.Add(CharacterManager.Instance.Characters[i]);
                }
            }
        }
    }

    private bool CanBallBeHitByCharacter(int aCharacterId) {
        bool lCanBePushedByIndex = false;

        // Each character may push at most once per 0.25 seconds; the first check always passes and
        // starts its timer.
        if (!mCharacterHitTime.ContainsKey(aCharacterId)) {
            lCanBePushedByIndex = true;
            mCharacterHitTime.Add(aCharacterId, Time.time);
        }
        else {
            if (Time.time - mCharacterHitTime[aCharacterId] > 0.25f) {
                lCanBePushedByIndex = true;
                mCharacterHitTime[aCharacterId] = Time.time;
            }
        }

        return lCanBePushedByIndex;
    }

    private void DoBallRotation() {
        Vector3 lPos = transform.position;
        // Ball height is forced to zero every step, wherever physics left it.
        lPos.y = 0;
        transform.position = lPos;

        // Turning velocity's (x, z) into (z, -x) gives a horizontal axis at right angles to the
        // motion, so the visual rolls by as many degrees per step as the replicated speed.
        Vector3 lAxis = state.velocity;
        float lTempAxisX = lAxis.x;
        lAxis.x = lAxis.z;
        lAxis.z = -lTempAxisX;

        mBallVisual.transform.RotateAround(transform.position, lAxis, state.velocity.magnitude);
        
    }

    void LateUpdate() {
        // The shadow follows the ball at a fixed height of -2 with a small x and z offset.
        Vector3 lPosition = new Vector3(transform.position.x - 0.0524f, -2, (transform.position.z) + 0.0708f);
        mShadow.transform.position = lPosition;
    }

    public Character LastCharacterHit {
        get { return mLastCharacterHit; }
    }
}
