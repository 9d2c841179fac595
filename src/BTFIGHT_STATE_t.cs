/// <summary>
/// BluetoothFight's link with the other phone.
/// </summary>
public enum BTFIGHT_STATE_t
{
	NONE,
	WAITING_INIT,
	INIT,
	WAITING_CONNEXION,
	CONNECTED,
	DISCONNECTED
}
