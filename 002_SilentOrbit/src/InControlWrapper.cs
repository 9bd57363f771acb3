/*
 * Sets up InControl's InputManager once on Start and advances its input state every frame in
 * Update.
 */
using UnityEngine;

public class InControlWrapper : MonoBehaviour
{
    #region Private Methods

    void Start()
    {
        InControl.InputManager.Setup();
    }

    void Update()
    {
        InControl.InputManager.Update();
    }

    #endregion
}
