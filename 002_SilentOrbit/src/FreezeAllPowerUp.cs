/*
 * Picking this up freezes everyone through PowerUpManager.FreezeAll, naming the picker. It hides
 * the visual and the "arcaneFlash" child, and it never activates a power-up on the character's
 * controller.
 */
using UnityEngine;

public class FreezeAllPowerUp : PowerUp {

    //======================================================================================================
    // FUNCTIONS
    //======================================================================================================

    protected override void ExtraPickupLogic(Character aCharacter) {
        PowerUpManager.Instance.FreezeAll(aCharacter);

        if (mVisualToScale != null) {
            mVisualToScale.SetActive(false);
        }

        gameObject.GetChildByName("arcaneFlash").SetActive(false);
    }
}
