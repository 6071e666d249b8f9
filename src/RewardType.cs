/// <summary>
/// Lists the two reward kinds: coins and the second currency.
/// </summary>
public enum RewardType
{
	coins,
	secondCurrency
}
