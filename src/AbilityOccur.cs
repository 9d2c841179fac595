/// <summary>
/// Four occurrence kinds an ability can have: none, fixed, undefined or infinite.
/// </summary>
public enum AbilityOccur
{
	NONE,
	FIXED,
	UNDEFINED,
	INFINITE
}
