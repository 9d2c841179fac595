/// <summary>
/// The game's constants.
/// </summary>
public static class Const
{
	/// <summary>
	/// The stats the mind training boosts, and the ones the physical training boosts.
	/// </summary>
	public static ChickenStat[] MIND_BOOST = { ChickenStat.intelligence, ChickenStat.moral };
	public static ChickenStat[] PHYSIC_BOOST = { ChickenStat.strength, ChickenStat.stamina, ChickenStat.speed, ChickenStat.HP };
}
