/// <summary>
/// How long a fired ability trigger lasts; FIXED ends after its set number of turns.
/// </summary>
public enum AbilityDuration
{
	NONE,
	FIXED,
	UNDEFINED
}
