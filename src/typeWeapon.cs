/// <summary>
/// A weapon's kind (the subtype of a weapon accessory); each value has its hit sound in that order.
/// </summary>
public enum typeWeapon
{
	NONE,
	BLADE,
	BLUNT,
	SPEAR
}
