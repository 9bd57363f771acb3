/*
 * PlayFX reads the live particles into an array sized to maxParticles, zeroes each particle's Z
 * velocity, and writes back only the count that was read.
 */
using UnityEngine;
using Smooth.Slinq;

public class ParticleConstraintZ : MonoBehaviour
{
	private ParticleSystem	particlesSys;	

	private void Awake()
	{
		particlesSys = GetComponent<ParticleSystem>();
	}

	private void PlayFX()
	{
		Debug.Log("PLAY FX SMOKE!");

		ParticleSystem.Particle[] controlParticles = new ParticleSystem.Particle[particlesSys.maxParticles];
		int nbParticles = particlesSys.GetParticles(controlParticles);

		for (int i = 0; i < nbParticles; i++)
		{
			Vector3 vel = controlParticles[i].velocity;
			vel.z = 0;
			controlParticles[i].velocity = vel;
		}

		particlesSys.SetParticles(controlParticles, nbParticles);
	}
}
