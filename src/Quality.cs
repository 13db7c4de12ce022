/// <summary>
/// Quality levels, in the order of the project's Quality Settings list.
/// </summary>
public enum Quality
{
	Low,
	Medium,
	High
}
