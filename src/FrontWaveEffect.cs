/*
 * Tints its particle systems with the track's particle gradient at Start and sets every system's
 * emission rate to zero.
 */
using UnityEngine;

public class FrontWaveEffect : GameEffect
{
	[Header("Front wave")]
	public ParticleSystem leftParticles;

	public ParticleSystem rightParticles;

	public ParticleSystem middleParticles;

	public void Start()
	{
		this.SetParticleColor(The.generateTrack.particleGradient);
		foreach (ParticleSystem particleSystem in this.particleSystems)
		{
			ParticleSystem.EmissionModule emission = particleSystem.emission;
			emission.rateOverTime = 0f;
		}
	}
}
