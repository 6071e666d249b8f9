using UnityEngine;

/// <summary>
/// A sound source with its own volume, applied to the source each frame and silenced while sound
/// is off.
/// </summary>
public class GameSound : MonoBehaviour
{
	public AudioSource source;
	public float volume = 1f;

	private void Awake()
	{
		if (source == null)
		{
			source = GetComponent<AudioSource>();
		}
	}

	private void Update()
	{
		if (source != null)
		{
			source.volume = Audio.enabled ? volume : 0f;
		}
	}
}
