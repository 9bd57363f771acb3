/*
 * Flags a scene position as a standard or special power-up site and tracks whether it is taken.
 * Taken points are skipped by the manager's position pickers until Release.
 */
using UnityEngine;

public class PowerUpSpawnPoint : ChainsawBehaviour {

    public bool mIsSpecial;

    private bool mIsUsed;

    public void Use() {

        mIsUsed = true;
    }

    public void Release() {

        mIsUsed = false;
    }

    public bool IsUsed {

        get {

            return mIsUsed;
        }
    }
}
