/// <summary>
/// Who an ability acts on: its owner, the opponent, or both.
/// </summary>
public enum AbilityTarget
{
	ME,
	OPPONENT,
	BOTH
}
