/// <summary>
/// An accessory's kind; only weapons (0) have subtypes.
/// </summary>
public enum typeAccessory
{
	WEAPON,
	ARMOR,
	HELMET
}
