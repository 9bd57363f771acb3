/*
 * Pickup hook for the reset power-up: it resets opposing characters' power-ups through the manager
 * and hides its own visuals.
 */
using UnityEngine;

public class ResetAllPowerUp : PowerUp {

    protected override void ExtraPickupLogic(Character aCharacter) {

        PowerUpManager.Instance.ResetAllPowerUp(aCharacter);
        if (mVisualToScale != null) {
            mVisualToScale.SetActive(false);
        }

        // The child must be named exactly "arcaneFlash" for it to be found here.
        GameObjectExtensions.GetChildByName(this.gameObject, "arcaneFlash").SetActive(false);

    }
}
