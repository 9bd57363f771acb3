/*
 * Deactivates the child named OptionsMenuXbox as soon as this object awakes.
 */
using UnityEngine;

public class OptionsMenuWrapper : MonoBehaviour
{
    void Awake()
    {
        gameObject.GetChildByName("OptionsMenuXbox").SetActive(false);
    }
}
