/// <summary>
/// This enum declares no named members, so only its default value, zero, exists.
/// </summary>
public enum FranceRegion
{
}
