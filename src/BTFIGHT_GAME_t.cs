/// <summary>
/// The kind of Bluetooth fight chosen: none yet, a friendly fight or a death fight (three rounds).
/// </summary>
public enum BTFIGHT_GAME_t
{
	UNCHOOSE,
	FRIEND_FIGHT,
	DEATH_FIGHT
}
