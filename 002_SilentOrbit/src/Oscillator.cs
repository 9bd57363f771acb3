/*
 * Gives an object a gentle random drift in the x-z plane through its CharacterController. Each
 * axis accelerates toward a positive or negative top speed, turning back once it passes its max
 * distance beyond the saved origin or drops below the origin. Start gives each instance its own
 * limits and calls Activate, which saves the origin.
 */
#region

using UnityEngine;

#endregion

public class Oscillator : ChainsawBehaviour {
  private float mOriginalPositionX;
  /// <summary>
  /// Holds the origin's z coordinate, not its y.
  /// </summary>
  private float mOriginalPositionY;
  private float mUpDownOscillationSpeed;
  private float mLeftRightOscillationSpeed;

  private bool mIsOscillatingUp;
  private bool mIsOscillatingRight;
  private float mUpDownAcceleration = 0.35f;
  private float mUpDownMaxSpeed = 0.17f;
  private float mUpDownMaxDistance = 0.09f;
  private float mLeftRightAcceleration = 0.3f;
  private float mLeftRightMaxSpeed = 0.15f;
  private float mLeftRightMaxDistance = 0.12f;
  private bool mIsActive = true;

  private CharacterController mCharacterController;

  private void Start() {
    mCharacterController = GetComponent<CharacterController>();

    // Each instance gets its own limits, so several oscillators drift out of step with each other.
    mUpDownAcceleration = Random.Range(0.3f, 0.4f);
    mUpDownMaxSpeed = Random.Range(0.15f, 0.18f);
    mUpDownMaxDistance = Random.Range(0.08f, 0.12f);
    mLeftRightAcceleration = Random.Range(0.3f, 0.4f);
    mLeftRightMaxSpeed = Random.Range(0.15f, 0.18f);
    mLeftRightMaxDistance = Random.Range(0.08f, 0.12f);

    Activate();
  }

  /// <summary>
  /// Saves the origin again from the current position; the speeds are kept, so the motion carries
  /// on smoothly.
  /// </summary>
  public void Activate() {
    mOriginalPositionX = transform.position.x;
    mOriginalPositionY = transform.position.z;

    mIsOscillatingUp = false;
    mIsOscillatingRight = false;

    // Random.Range with ints excludes 100, so only 51 to 99 pass and each axis starts upward or
    // rightward 49 times in 100.
    if (Random.Range(0, 100) > 50) {
      mIsOscillatingUp = true;
    }

    if (Random.Range(0, 100) > 50) {
      mIsOscillatingRight = true;
    }

    mIsActive = true;
  }

  public void Deactivate() {
    mIsActive = false;
  }

  private void Update() {
    if (mIsActive) {
      UpdateUpDownOscillation();
      UpdateLeftRightOscillation();

      mCharacterController.Move(new Vector3(mLeftRightOscillationSpeed, 0, mUpDownOscillationSpeed) * Time.deltaTime);
    }
  }

  private void UpdateUpDownOscillation() {
    if (mIsOscillatingUp) {
      mUpDownOscillationSpeed += mUpDownAcceleration * Time.deltaTime;

      if (mUpDownOscillationSpeed > mUpDownMaxSpeed) {
        mUpDownOscillationSpeed = mUpDownMaxSpeed;
      }

      // The turn comes at the limit, but the speed still has to fall to zero first. At a top speed
      // of 0.17 and an acceleration of 0.35 that takes about 0.49 s and carries the object about
      // 0.04 units further.
      if (transform.position.z - mOriginalPositionY > mUpDownMaxDistance) {
        mIsOscillatingUp = false;
      }
    } else {
      mUpDownOscillationSpeed -= mUpDownAcceleration * Time.deltaTime;

      if (mUpDownOscillationSpeed < -mUpDownMaxSpeed) {
        mUpDownOscillationSpeed = -mUpDownMaxSpeed;
      }

      if (transform.position.z - mOriginalPositionY < 0) {
        mIsOscillatingUp = true;
      }
    }
  }

  private void UpdateLeftRightOscillation() {
    if (mIsOscillatingRight) {
      mLeftRightOscillationSpeed += mLeftRightAcceleration * Time.deltaTime;

      if (mLeftRightOscillationSpeed > mLeftRightMaxSpeed) {
        mLeftRightOscillationSpeed = mLeftRightMaxSpeed;
      }

      if (transform.position.x - mOriginalPositionX > mLeftRightMaxDistance) {
        mIsOscillatingRight = false;
      }
    } else {
      mLeftRightOscillationSpeed -= mLeftRightAcceleration * Time.deltaTime;

      if (mLeftRightOscillationSpeed < -mLeftRightMaxSpeed) {
        mLeftRightOscillationSpeed = -mLeftRightMaxSpeed;
      }

      if (transform.position.x - mOriginalPositionX < 0) {
        mIsOscillatingRight = true;
      }
    }
  }
}
