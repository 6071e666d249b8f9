/// <summary>
/// Four upgrade kinds, numbered zero to three in declared order.
/// </summary>
public enum UpgradeType
{
	Earnings,
	FuelCapacity,
	FlipBoost,
	OfflineEarnings
}
