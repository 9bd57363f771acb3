/*
 * Draws a jittering line of particles from this object to a target. At Start it emits a fixed
 * number of particles once; each frame, particle i is placed at fraction i/zigs along the line and
 * displaced by Perlin noise, animated by speed and scaled by scale. The eye raises speed, scale
 * and size while charging and calls UpdateReset to ease them back to their Start values; Reset
 * snaps them back at once.
 */
using UnityEngine;

public class LightningArc : ChainsawBehaviour {

	public int zigs = 100;
	public float speed = 1f;
	public float scale = 1f;
	public float size = 1;
	public Transform target;
	public Vector3 targetOffset = Vector3.zero;
	
	private float mStartSpeed;
	private float mStartScale;
	private float mStartSize;

	private Perlin noise;
	private float oneOverZigs;
	
	private Particle[] particles;

	// Start is called just before any of the Update methods is called the first time.
	private void Start () {
		oneOverZigs = 1f / zigs;

		particleEmitter.emit = false;
		particleEmitter.Emit(zigs);
		particles = particleEmitter.particles;

		mStartSpeed = speed;
		mStartScale = scale;
		mStartSize = size;
	}

	public void UpdateReset() {
		// Each value is only lowered while it is above its start value.
		if(speed > mStartSpeed) {
			speed -= 0.02f * Time.deltaTime;
		}

		if(scale > mStartScale) {
			scale -= 0.2f * Time.deltaTime;
		}

		if(size > mStartSize) {
			size -= 0.4f * Time.deltaTime;
		}
	}

	public void Reset() {
		speed = mStartSpeed;
		scale = mStartScale;
		size = mStartSize;
	}
	
	// Update is called once per frame.
	private void Update () {
		if(noise == null) {
			noise = new Perlin();
		}

		float timex = Time.time * speed * 0.1365143f;
		float timey = Time.time * speed * 1.21688f;
		float timez = Time.time * speed * 2.5564f;
		for (int i = 0; i < particles.Length; i++) {
			Vector3 position = Vector3.Lerp(transform.position, target.position, oneOverZigs * i);
			Vector3 offset = new Vector3(noise.Noise(timex + position.x, timex + position.y, timex + position.z),
			                              noise.Noise(timey + position.x, timey + position.y, timey + position.z),
			                              noise.Noise(timez + position.x, timez + position.y, timez + position.z));
			// The noise weight grows along the line: with 100 zigs, particle 50 gets half the
			// noise and particle 0 gets none, so the source end stays fixed.
			position += offset * scale * ((float) i * oneOverZigs);
			
			particles[i].position = position;
			particles[i].color = Color.white;
			particles[i].energy = 1f;
			particles[i].size = size;
		}
		
		particleEmitter.particles = particles;
	}
}
