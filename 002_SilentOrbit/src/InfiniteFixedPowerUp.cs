/*
 * This fixed power-up stays on its stand: its Pickup replaces the base one completely. Nothing is
 * hidden, the collider stays on, availability is unchanged, and the manager is not notified. It
 * only asks the character's controller to activate it.
 */
using UnityEngine;

public class InfiniteFixedPowerUp : FixedPowerUp {

    //======================================================================================================
    // PROPERTIES
    //======================================================================================================
    public int mLevel = 1;

    //======================================================================================================
    // FUNCTIONS
    //======================================================================================================
    public override void Pickup(Character aCharacter) {

        // The FX plays only when the controller reports a successful activation; a null character,
        // as passed by RemoveAndStopSpawn, does nothing.
        if (aCharacter != null && aCharacter.PowerUpController.ActivateInfiniteFixedPowerUp(this)) {

            Vector3 p = transform.position;
            p.y = 3;
            FXSpawner.Instance.RequestFX(EFX.PICKUP_INFINITE_FX.Name, p);
        }
    }
}
