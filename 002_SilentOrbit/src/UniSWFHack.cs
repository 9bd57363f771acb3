/*
 * On Awake, sets a non-public static boolean field of the same name on two event dispatcher types
 * to true through reflection, and swaps TextureManager's base bitmap shader for the assigned one.
 */
using System.Reflection;
using pumpkin.events;
using pumpkin.swf;
using UnityEngine;
using pumpkin.display;

public class UniSWFHack : MonoBehaviour 
{
	public Shader	textureManagerOverride;
	
	void Awake()
	{
		FieldInfo lFieldInfo = typeof(EventDispatcher).GetField("__crop_b", BindingFlags.Static | BindingFlags.NonPublic);
		lFieldInfo.SetValue(null, true);
		
		lFieldInfo = typeof(FrameScriptEventDispatcher).GetField("__crop_b", BindingFlags.Static | BindingFlags.NonPublic);
		lFieldInfo.SetValue(null, true);
		
		
		TextureManager.baseBitmapShader = textureManagerOverride;
	}
}
