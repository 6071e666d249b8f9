/*
 * Sets the global _WorldCurvature shader value to curvature in play mode and to 0 in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CurvedWorld : MonoBehaviour
{
	public float curvature = 0.0003f;
	private void Awake()
	{
		if (Application.isPlaying)
		{
			Shader.SetGlobalFloat("_WorldCurvature", curvature);
		}
		else
		{
			Shader.SetGlobalFloat("_WorldCurvature", 0f);
		}
	}
}
