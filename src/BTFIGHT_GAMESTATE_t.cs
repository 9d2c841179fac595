/// <summary>
/// Where a Bluetooth challenge stands: waiting for the answer, accepted or refused.
/// </summary>
public enum BTFIGHT_GAMESTATE_t
{
	WAITING,
	ACCEPTED,
	REFUSED
}
