/// <summary>
/// Three TournamentState values; RUNNING, declared first, is the default (0).
/// </summary>
public enum TournamentState
{
	RUNNING,
	PENDING,
	ENDED
}
