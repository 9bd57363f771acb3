using UnityEngine;


/// <summary>
/// Moving hazard that kills players on trigger contact. Lasers are destroyed after 5 s; normal
/// shots go back to the owner's pool after 10 s.
/// </summary>
public class CrystalorProjectile : ChainsawBehaviour {

	private bool mIsActive;
	private bool mIsLaser;

	private GameObject mVisual;

	private float mSpeed = 8;

	private Crystalor mCrystalor;

	// Start is called just before any of the Update methods is called the first time.
	private void Start () {
		mVisual = gameObject.GetChildByName("Sprite");
	}

	public void Activate(Crystalor aCrystalor, Vector3 aDirection, bool aIsLaser) {
		mIsActive = true;
		mCrystalor = aCrystalor;
		mIsLaser = aIsLaser;

		if(aIsLaser) {
			// Multiplies the stored speed, so a reused instance would speed up again; lasers are
			// always fresh instances and are destroyed after one use.
			mSpeed *= 2.5f;
			Invoke("DestroyAfterTime", 5);
		} else {
			Invoke("DeactivateAfterTime", 10);
		}

		rigidbody.velocity = aDirection * mSpeed;
	}
	
	// Update is called once per frame.
	private void Update () {
		if(mIsActive && !mIsLaser) {
			mVisual.transform.Rotate(0, 0, 40 * Time.deltaTime);
		}
	}

	// OnTriggerEnter is called when the Collider other enters the trigger.
	private void OnTriggerEnter(Collider aCollider) {
		if(aCollider.gameObject.tag == Enums.Stringify(ETag.Player)) {
			aCollider.gameObject.GetComponent<Character>().Kill(true);
		}
	}

	private void DeactivateAfterTime() {
		mIsActive = false;
		// Returns to the owner's pool for reuse by the eyes.
		mCrystalor.InactiveProjectiles.Add(this);
		gameObject.SetActive(false);
	}

	private void DestroyAfterTime() {
		Destroy(gameObject);
	}

	public bool IsActive {
		get {
			return mIsActive;
		}
	}
}
