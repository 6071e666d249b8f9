/*
 * Builds an obstacle's model from a prefab, in the editor as well as in play. It swaps in the
 * current level's mesh and material when the model's name matches. In play, it registers a movable
 * body with the parent track.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Obstacle : MonoBehaviour
{
	public enum pushDir
	{
		left,
		right,
		defaultDir
	}

	public GameObject obstacleObject;

	private GameObject createdObject;

	private Rigidbody body;

	private TrackScript parentTrack;

	[HideInInspector]
	public float pushForce = 50f;

	public pushDir dir = pushDir.defaultDir;

	private void Awake()
	{
		// Every child is destroyed before respawning, so that editor reloads leave a single model.
		foreach (Transform item in base.transform)
		{
			Object.DestroyImmediate(item.gameObject);
		}
		if (createdObject == null)
		{
			createdObject = Object.Instantiate(obstacleObject, base.transform);
			createdObject.transform.localPosition = Vector3.zero;
			Animator animator = createdObject.GetComponent<Animator>();
			if (animator)
			{
				// Starting "Bob" at a random point keeps neighbouring obstacles out of sync.
				animator.Play("Bob", 0, Random.value);
			}
			try
			{
				Mesh mesh = GetMesh();
				if (mesh != null)
				{
					createdObject.GetComponentInChildren<MeshFilter>().mesh = mesh;
				}
				// A missing MeshRenderer or level throws here, and the exception is only logged.
				createdObject.GetComponentInChildren<MeshRenderer>().material = The.generateTrack.currentlevel.obstacleMaterial;
			}
			catch
			{
				Debug.Log("Counldnt find obstacle object");
			}
		}
		if (!Application.isPlaying)
		{
			return;
		}
		body = GetComponentInChildren<Rigidbody>();
		// Kinematic bodies are ignored. Only a movable body's transform is added to the track's
		// endPoints.
		if (body != null && body.isKinematic)
		{
			body = null;
		}
		if (body != null)
		{
			parentTrack = GetComponentInParent<TrackScript>();
			if (parentTrack)
			{
				parentTrack.endPoints.Add(body.transform);
			}
		}
	}

    Mesh GetMesh()
    {
        try
        {
            // The names are matched in lowercase against the clone's name, so these substrings
            // must appear, exactly as spelled, in the prefab names. A name that matches none of
            // them keeps the prefab's own mesh.
            if (createdObject.name.ToLower().Contains("big bouy 2"))
                return The.generateTrack.currentlevel.barrel;
            else if (createdObject.name.ToLower().Contains("big buoy 1"))
                return The.generateTrack.currentlevel.bigBouy;
            else if (createdObject.name.ToLower().Contains("candy buoy"))
                return The.generateTrack.currentlevel.pole;
            else if (createdObject.name.ToLower().Contains("net trap"))
                return The.generateTrack.currentlevel.net;
            else if (createdObject.name.ToLower().Contains("small bouy 1"))
                return The.generateTrack.currentlevel.smallTriangleBouy;
            else if (createdObject.name.ToLower().Contains("small bouy 2"))
                return The.generateTrack.currentlevel.smallRoundBouy;
            else
                return null;
        }
        catch
        {
            return null;
        }
    }

	private void Update()
	{
		if (Application.isPlaying && createdObject)
		{
		}
	}
}
