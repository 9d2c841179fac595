/// <summary>
/// What a doping is; the value is the doping's category in the dopings data file.
/// </summary>
public enum DopeType
{
	NONE = 0,
	PILLS = 1,
	SEEDS = 2
}
