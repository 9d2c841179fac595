/// <summary>
/// A chicken's stats; the names are the ones the game's XML uses.
/// </summary>
public enum ChickenStat
{
	id,
	level,
	HP,
	strength,
	stamina,
	speed,
	intelligence,
	moral,
	fatigue,
	evaluation
}
