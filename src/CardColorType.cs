/// <summary>
/// Names three card colours, numbered 0 to 2; Blue is the default value.
/// </summary>
public enum CardColorType
{
	Blue,
	Purple,
	Gold
}
