/// <summary>
/// The body parts a chicken can change.
/// </summary>
public enum typeMember
{
	BEAK,
	COMB,
	PAWS
}
