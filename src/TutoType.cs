/// <summary>
/// The two TutoType values, NONE and ALL; NONE is 0.
/// </summary>
public enum TutoType
{
	NONE,
	ALL
}
