/// <summary>
/// Touch routing between the UI and the boat.
/// </summary>
public static class TouchControls
{
	/// <summary>
	/// True while a touch lands on blocking UI: the input blocker, or an open screen that is not in
	/// auto order (popups and full screens cover the water).
	/// </summary>
	public static bool IsPointerBlocked()
	{
		return The.guiControl.interactivityBlocker.activeInHierarchy || MenuScreen.activeScreen != null;
	}
}
