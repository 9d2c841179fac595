/// <summary>
/// The three defense values None, Block and Dodge, numbered from zero.
/// </summary>
public enum Defense
{
	None,
	Block,
	Dodge
}
