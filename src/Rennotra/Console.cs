namespace Rennotra
{
	/// <summary>
	/// Debug console state; input to the boat is ignored while it is open.
	/// </summary>
	public static class Console
	{
		public static bool isEnabled = false;
	}
}
