/*
 * Adds an AlienFXManager to this GameObject on Start, which sets up the lights.
 */
using UnityEngine;

public class AlienFXStarter : MonoBehaviour
{
    #region Public Methods

    private void Start()
    {   
        gameObject.AddComponent<AlienFXManager>();
    }

    #endregion
}
