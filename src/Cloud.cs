/*
 * Cloud scenery that picks one random mesh on Awake when randomMeshes has any. It repositions that
 * mesh toward the horizon in every LateUpdate and destroys itself once its z falls behind the
 * camera's.
 */
using System;
using UnityEngine;

public class Cloud : MonoBehaviour
{
	public MeshFilter filter;

	public Mesh[] randomMeshes;

	private void Awake()
	{
		this.SetHeight();
		if (this.randomMeshes != null && this.randomMeshes.Length > 0)
		{
			this.filter.sharedMesh = this.randomMeshes[UnityEngine.Random.Range(0, this.randomMeshes.Length)];
		}
	}

	private void LateUpdate()
	{
		this.SetHeight();
		if (base.transform.position.z < The.gameCamera.transform.position.z)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void SetHeight()
	{
		this.filter.transform.localPosition = The.generateTrack.GetHorizonAppearPosition(base.transform.position, -300f, 100f, 2000f);
	}
}
