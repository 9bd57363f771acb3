/*
 * Start applies the loop flag to the material's movie texture. After waitBeforePlaying seconds,
 * the coroutine plays the movie and the AudioSource together.
 */
using UnityEngine;
using System.Collections;

public class VideoPlayer : MonoBehaviour
{
    public bool loop = false;
    public float waitBeforePlaying;

	void Start ()
	{
        (GetComponent<Renderer>().material.mainTexture as MovieTexture).loop = loop;
        StartCoroutine(Play());
	}
	
	private IEnumerator Play()
	{
        yield return new WaitForSeconds(waitBeforePlaying);

        (GetComponent<Renderer>().material.mainTexture as MovieTexture).Play();
        GetComponent<AudioSource>().Play();
	}
}
