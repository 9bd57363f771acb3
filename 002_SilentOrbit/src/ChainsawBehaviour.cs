/*
 * Base MonoBehaviour that hides Unity's shortcut component properties behind cached GetComponent
 * lookups. Each getter fetches its component on first use and reuses it while the cached reference
 * is non-null. On destroy it uses reflection to null the public reference-type and nullable
 * fields, including those declared by subclasses, because GetType returns the runtime type.
 */
using System.Reflection;
using UnityEngine;

public class ChainsawBehaviour : MonoBehaviour
{
	private Transform mCachedTransform;

	private Renderer mCachedRenderer;

	private Rigidbody mCachedRigid;

	private Collider mCachedCollider;

	private AudioSource mCachedAudio;

	private ParticleEmitter mCachedParticleEmitter;

	private ParticleSystem mCachedParticleSystem;

	private Light mCachedLight;

	private Camera mCachedCamera;

	public new Transform transform
	{
		get
		{
			// The this != null test uses Unity's overloaded equality, so on a destroyed object the
			// getter skips GetComponent and returns whatever is cached. A missing component is
			// looked up again on every access, since the cache stays null.
			if (this != null && mCachedTransform == null)
			{
				mCachedTransform = GetComponent<Transform>();
			}
			return mCachedTransform;
		}
	}

	public new Renderer renderer
	{
		get
		{
			if (this != null && mCachedRenderer == null)
			{
				mCachedRenderer = GetComponent<Renderer>();
			}
			return mCachedRenderer;
		}
	}

	public new Rigidbody rigidbody
	{
		get
		{
			if (this != null && mCachedRigid == null)
			{
				mCachedRigid = GetComponent<Rigidbody>();
			}
			return mCachedRigid;
		}
	}

	public new Collider collider
	{
		get
		{
			if (this != null && mCachedCollider == null)
			{
				mCachedCollider = GetComponent<Collider>();
			}
			return mCachedCollider;
		}
	}

	public new AudioSource audio
	{
		get
		{
			if (this != null && mCachedAudio == null)
			{
				mCachedAudio = GetComponent<AudioSource>();
			}
			return mCachedAudio;
		}
	}

	public new ParticleEmitter particleEmitter
	{
		get
		{
			if (this != null && mCachedParticleEmitter == null)
			{
				mCachedParticleEmitter = GetComponent<ParticleEmitter>();
			}
			return mCachedParticleEmitter;
		}
	}

	public new ParticleSystem particleSystem
	{
		get
		{
			if (this != null && mCachedParticleSystem == null)
			{
				mCachedParticleSystem = GetComponent<ParticleSystem>();
			}
			return mCachedParticleSystem;
		}
	}

	public new Light light
	{
		get
		{
			if (this != null && mCachedLight == null)
			{
				mCachedLight = GetComponent<Light>();
			}
			return mCachedLight;
		}
	}

	public new Camera camera
	{
		get
		{
			if (this != null && mCachedCamera == null)
			{
				mCachedCamera = GetComponent<Camera>();
			}
			return mCachedCamera;
		}
	}

	protected virtual void OnDestroy()
	{
		// GetFields without binding flags returns only public fields, static ones included, so
		// private caches such as mCachedTransform and protected fields are left alone.
		FieldInfo[] fields = GetType().GetFields();
		foreach (FieldInfo fieldInfo in fields)
		{
			// Value types other than Nullable<T> cannot hold null and are skipped, and so are
			// constants.
			if ((!fieldInfo.FieldType.IsValueType || System.Nullable.GetUnderlyingType(fieldInfo.FieldType) != null) && !fieldInfo.IsLiteral)
			{
				fieldInfo.SetValue(this, null);
			}
		}
	}
}
