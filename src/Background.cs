using UnityEngine;

/// <summary>
/// Scene backdrop: the camera whose clear colour and the sky material whose colour take the level's
/// gradient.
/// </summary>
public class Background : MonoBehaviour
{
	public Camera cam;
	public Material skyGradient;

	private void Awake()
	{
		The.background = this;
	}
}
