/// <summary>
/// Names two detail settings; High is 0, so it is the default value.
/// </summary>
public enum DetailMode
{
	High,
	Low
}
