using UnityEngine;

/// <summary>
/// Keeps a UI rect over the screen spot of a world point, as the game camera sees it.
/// </summary>
public class WorldToCanvasRect : MonoBehaviour
{
	public Vector3 vectorTarget;

	private void LateUpdate()
	{
		Refresh();
	}

	public void Refresh()
	{
		Vector3 screenPoint = The.gameCamera.cam.WorldToScreenPoint(vectorTarget);
		RectTransform rect = (RectTransform)transform;
		rect.anchoredPosition = new Vector2(screenPoint.x - Screen.width * 0.5f, screenPoint.y - Screen.height * 0.5f);
	}
}
