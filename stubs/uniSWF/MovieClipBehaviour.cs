// Stand-in for the uniSWF Flash UI renderer (MovieClipBehaviour): the component that shows one clip
// and runs its frames at MovieClip.frameRate in simulated time.
using UnityEngine;
using pumpkin.display;

public class MovieClipBehaviour : MonoBehaviour
{
	public string swf = "";
	public string symbolName = "";
	private MovieClip mMovieClip;
	private float mTime;

	// Made on first use from "swf:symbolName" (or the object's name), so the host may set the fields
	// after AddComponent.
	public MovieClip movieClip
	{
		get
		{
			if (mMovieClip == null)
			{
				mMovieClip = new MovieClip(swf != "" || symbolName != "" ? swf + ":" + symbolName : gameObject.name);
				mMovieClip.name = gameObject.name;
			}
			return mMovieClip;
		}
		set { mMovieClip = value; }
	}

	private void Update()
	{
		// A clip placed inside another clip's tree runs with that tree.
		if (movieClip.parent != null) return;
		float step = 1f / MovieClip.frameRate;
		for (mTime += Time.deltaTime; mTime >= step - 1e-5f; mTime -= step) movieClip.Tick();
	}
}
