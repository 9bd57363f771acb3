/*
 * Debug camera controls driven by keys, read every frame. P toggles a pause by setting
 * Time.timeScale to 0 or 1. F/H pan along x, G/T pan along z, Y/R grow or shrink the orthographic
 * size, and U/I hide or show the camera on the object named "UICamFFA". The position is copied,
 * changed and then written back once at the end of Update.
 */
using UnityEngine;

public class CustomCamera : ChainsawBehaviour {

	Vector3 mPosition;
	Camera mCamera;
	bool mIsPaused = false;
	float mSpeed = 1f;
	
	void Awake()
	{
		mCamera = GetComponent<Camera>();
	}
	/// <summary>
	/// Movement is scaled by Time.deltaTime, which is scaled time, so while paused (timeScale 0)
	/// panning and zooming stop but P still works.
	/// </summary>
	void Update ()
	{
		mPosition = transform.position;
		if( Input.GetKeyDown (KeyCode.P) )
		{
			if( mIsPaused )
			{
				Time.timeScale = 1f;
				mIsPaused = false;
			}
			else
			{
				Time.timeScale = 0f;
				mIsPaused = true;
			}
		}
		                                                 
		
		// Speed is reset every frame, so it is 4 units per second normally and 8 only while Left
		// Shift is held; at 60 fps that is about 0.067 or 0.133 units per frame.
		mSpeed = 4f;
		
		if( Input.GetKey( KeyCode.LeftShift) )
		{
			mSpeed = 8f;
		}
		if( Input.GetKey(KeyCode.F) )
		{
			mPosition.x -= Time.deltaTime * mSpeed;
		}
		else if( Input.GetKey(KeyCode.H))
		{
			mPosition.x += Time.deltaTime * mSpeed;
		}
		
		if( Input.GetKey(KeyCode.G) )
		{
			mPosition.z -= Time.deltaTime * mSpeed;
		}
		else if( Input.GetKey(KeyCode.T) )
		{
			mPosition.z += Time.deltaTime * mSpeed;
		}
		
		if( Input.GetKey( KeyCode.Y ) )
		{
			mCamera.orthographicSize += Time.deltaTime * mSpeed;
		}
		else if( Input.GetKey(KeyCode.R))
		{			
			mCamera.orthographicSize -= Time.deltaTime * mSpeed;
		}
		
		if( Input.GetKey( KeyCode.U ) )
		{
			GameObject.Find("UICamFFA").GetComponent<Camera>().enabled = false;
		}
		else if( Input.GetKey(KeyCode.I))
		{			
			GameObject.Find("UICamFFA").GetComponent<Camera>().enabled = true;
		}
		
		transform.position = mPosition;
	}
}
