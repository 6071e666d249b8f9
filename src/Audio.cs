using UnityEngine;

/// <summary>
/// Sound switch and one-shot playback. Each one-shot gets its own GameSound that removes itself once
/// the clip has played.
/// </summary>
public static class Audio
{
	public static bool enabled = true;

	public static GameSound PlayClip(AudioClip clip, float volume = 1f)
	{
		return PlayClipAt(clip, Vector3.zero, volume);
	}

	/// <summary>
	/// Returns null when sound is off or there is no clip. spatial plays it as a 3D sound at
	/// position.
	/// </summary>
	public static GameSound PlayClipAt(AudioClip clip, Vector3 position, float volume = 1f, float pitch = 1f, bool spatial = false)
	{
		if (!enabled || clip == null)
		{
			return null;
		}
		GameObject holder = new GameObject("One shot audio");
		holder.transform.position = position;
		AudioSource source = holder.AddComponent<AudioSource>();
		source.clip = clip;
		source.pitch = pitch;
		source.spatialBlend = spatial ? 1f : 0f;
		GameSound sound = holder.AddComponent<GameSound>();
		sound.source = source;
		sound.volume = volume;
		source.Play();
		Object.Destroy(holder, clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
		return sound;
	}
}
