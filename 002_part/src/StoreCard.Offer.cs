using UnityEngine;

/// <summary>
/// Card contents and the buy button.
/// </summary>
public partial class StoreCard
{
	public void Refresh()
	{
	}

	public void Buy()
	{
	}
}
