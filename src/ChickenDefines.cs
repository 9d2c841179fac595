public static class ChickenDefines
{
	/// <summary>
	/// What a chicken is: NONE for no chicken yet (an egg), a chick that has not evolved, an
	/// evolved fighter, or a rabbit.
	/// </summary>
	public enum CATEGORY
	{
		NONE = 0,
		CHICK = 1,
		FIGHTER = 2,
		RABBIT = 3
	}
}
