/*
 * Shared base for platform services; the constructor logs the concrete type and then calls the
 * overridable Init hook.
 */
using UnityEngine;

public class AbstractPlatformLogic 
{
	public AbstractPlatformLogic()
	{
		Debug.Log("[PLATFORM LOGIC INIT "+GetType().ToString()+"]");
		Init();
	}
	
	public virtual void Destroy()
	{
		
	}
	
	protected virtual void Init()
	{
		
	}
	
	public virtual void ProcessFirstStart()
	{
		
	}
	
	public virtual void ProcessStandardStart()
	{
		
	}
}
