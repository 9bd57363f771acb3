/*
 * Boot scene: prepares static data, then runs a timed splash sequence before loading the menu
 * scene. Awake turns on background running, sets the frame-rate target to 60 and initializes Node
 * and NodeSearch. Start spawns the transition camera and starts WaitToLoadMenus. That coroutine
 * shows a controller image between fades, runs platform core initialization and loads sceneToLoad
 * asynchronously.
 */
using UnityEngine;

public class InitScene : MonoBehaviour
{
	public GameObject transitionCam;
	public GameObject controllerImage;
	
	private GameObject mTransitionCam;

    public string sceneToLoad = "StartMenus";
    public float waitTime = 5.0f;


    private void Awake()
    {
        Application.runInBackground = true;
        Application.targetFrameRate = 60;
        InitStaticStuff();

        Debug.Log("Init scene awake");
    }

    private void InitStaticStuff()
    {
        Node.Init();
        NodeSearch.Init();
    }

    // Use this for initialization
    void Start ()
    {
		mTransitionCam = Instantiate(transitionCam) as GameObject;

        StartCoroutine(WaitToLoadMenus());

        Debug.Log("Init scene start");
    }

    private System.Collections.IEnumerator WaitToLoadMenus()
    {
		ChainsawSingleton<FadeTransition>.Instance.ForceShow();
		// A brief show and hide of the fade comes before the waitTime pause.
		yield return new WaitForSeconds(0.1f);
		ChainsawSingleton<FadeTransition>.Instance.ForceHide();
        yield return new WaitForSeconds(waitTime);

		ChainsawSingleton<FadeTransition>.Instance.ForceShow();
		float startTime = Time.time;
		controllerImage.SetActive(true);
		ChainsawSingleton<FadeTransition>.Instance.Hide(0.75f);
		
		// The image stays up for up to 2.75 seconds from the start of the fade, or until any key
		// is pressed. With the default waitTime of 5, it appears about 5.1 seconds after Start.
		while(startTime + 2.75f >= Time.time && !Input.anyKeyDown)
			yield return null;
		
		ChainsawSingleton<FadeTransition>.Instance.Show(0.75f);
		yield return new WaitForSeconds(0.75f);
		controllerImage.SetActive(false);
		// Platform initialization runs while the fade covers the screen.
		PlatformManager.Core.CoreInitialization();
        yield return new WaitForSeconds(1.0f);
		
        yield return Application.LoadLevelAsync(sceneToLoad);
		yield return new WaitForSeconds(0.5f);
		ChainsawSingleton<FadeTransition>.Instance.Hide(1.0f);
    }
}
