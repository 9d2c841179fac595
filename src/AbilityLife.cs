/// <summary>
/// What fires an ability trigger (the XML's "type" attribute, by number).
/// </summary>
public enum AbilityLife
{
	BEGINNING,
	PROBABILITY,
	CONDITION,
	ACCESSORY
}
