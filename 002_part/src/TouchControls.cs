using UnityEngine;

/// <summary>
/// Touch routing between the UI and the boat.
/// </summary>
public static class TouchControls
{
	public static bool IsPointerBlocked()
	{
		return false;
	}
}
