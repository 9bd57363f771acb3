/*
 * Waits delayLoading seconds after start, then begins loading sceneToLoad in the background.
 */
using UnityEngine;
using System.Collections;

public class LoadScene : MonoBehaviour
{
	public LoadScene()
	{
	}

    public float delayLoading;
    public string sceneToLoad;

	// Use this for initialization
	void Start ()
	{
        Debug.Log("WAITING TO LOAD SCENE " + sceneToLoad + " FOR " + delayLoading + " SECONDS");
        StartCoroutine(WaitToLoad());	
	}

    private IEnumerator WaitToLoad() {
        yield return new WaitForSeconds(delayLoading);
        // The returned operation is not kept, so the scene activates as soon as it finishes
        // loading.
        Application.LoadLevelAsync(sceneToLoad);
    }
}
