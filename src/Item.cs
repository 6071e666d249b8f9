/*
 * A pickup collects itself once the player comes within radius, spawning its effect at the
 * graphics holder's pose if one is set. Each physics step it also swaps between low- and
 * high-detail meshes by distance ahead of the camera. It destroys itself once it falls behind the
 * camera on z.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
	public GameEffect collectEffect;
	public Transform graphicsHolder;
	public float radius = 1;
	internal bool distanceCollecting;

	public MeshFilter filter;
	public Mesh lowDetailMesh;
	public Mesh highDetailMesh;

	internal DetailMode detailMode;

	private void FixedUpdate() {
		// When distanceCollecting is set, the proximity check is skipped and collection is left to
		// other code.
		if (!distanceCollecting && Vector3.Distance(transform.position, The.playerControl.transform.position) < radius) {
			Collect();
		}

		if (filter && lowDetailMesh && highDetailMesh) {
			// Items more than 32 units ahead of the camera on z get the low-detail mesh.
			if (transform.position.z > The.gameCamera.transform.position.z + 32) {
				SwitchDetailMode(DetailMode.Low);
			}
			else {
				SwitchDetailMode(DetailMode.High);
			}
		}

		// Items behind the camera on z are removed without the collect effect.
		if (transform.position.z < The.gameCamera.transform.position.z) {
			Destroy(gameObject);
		}
	}

	internal void SwitchDetailMode(DetailMode targetMode) {
		// The mesh is only reassigned when the mode actually changes, so repeated calls each step
		// cost nothing.
		if (filter && lowDetailMesh && highDetailMesh && targetMode != detailMode) {
			detailMode = targetMode;
			switch (detailMode) {
				case DetailMode.High:
					filter.sharedMesh = highDetailMesh;
					break;
				case DetailMode.Low:
					filter.sharedMesh = lowDetailMesh;
					break;
			}
		}
	}

	public virtual void Collect() {
		Vector3 position = transform.position;
		Quaternion rotation = transform.rotation;
		// The visual may sit offset from the root, so the effect follows the graphics holder when
		// there is one.
		if (graphicsHolder) {
			position = graphicsHolder.position;
			rotation = graphicsHolder.rotation;
		}

		if (collectEffect) {
			Instantiate(collectEffect, position, rotation);
		}

		Destroy(gameObject);
	}
}
