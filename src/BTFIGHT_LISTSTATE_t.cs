/// <summary>
/// The list of phones found: being searched, or done.
/// </summary>
public enum BTFIGHT_LISTSTATE_t
{
	REFRESHING,
	DONE
}
