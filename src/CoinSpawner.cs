using UnityEngine;

/// <summary>
/// Editor marker: draws a sphere at each child transform, which are the coin spots.
/// </summary>
public class CoinSpawner : MonoBehaviour
{
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		foreach (Transform transform in base.transform)
		{
			Gizmos.DrawSphere(transform.position, 0.25f);
		}
	}
}
