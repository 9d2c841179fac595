/// <summary>
/// The kinds of fight: a solo fight, a three-round fight, death fights, a friendly fight against a
/// friend, a Bluetooth duel.
/// </summary>
public enum FightType
{
	ONE_FIGHT,
	THREE_FIGHTS,
	DEATH,
	DEATH_FRIENDS,
	MULTI_FRIENDLY,
	BLUETOOTH
}
