using System.Collections;
using UnityEngine;

/// <summary>
/// An effect made of particle systems. A copy made at run time removes itself once its particles
/// have played out.
/// </summary>
public class GameEffect : MonoBehaviour
{
	public ParticleSystem[] particleSystems = new ParticleSystem[0];

	private void Start()
	{
		if (name.EndsWith("(Clone)"))
		{
			StartCoroutine(RemoveWhenDone());
		}
	}

	private IEnumerator RemoveWhenDone()
	{
		float duration = 1f;
		foreach (ParticleSystem particles in particleSystems)
		{
			if (particles.main.loop)
			{
				yield break;
			}
			duration = Mathf.Max(duration, particles.main.duration);
		}
		yield return new WaitForSeconds(duration);
		Destroy(gameObject);
	}

	public void SetParticleColor(ParticleSystem.MinMaxGradient color)
	{
		foreach (ParticleSystem particles in particleSystems)
		{
			particles.main.startColor = color;
		}
	}
}
