/// <summary>
/// Names two currencies; gems won for an ad fly to the Secondary counter.
/// </summary>
public enum CurrencyType
{
	Primary,
	Secondary
}
