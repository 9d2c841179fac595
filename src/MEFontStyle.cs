/// <summary>
/// Font tiers; a name is appended to a font name as "_" + style, e.g. BradBunR_Bold_High.
/// </summary>
public enum MEFontStyle
{
	Low,
	Medium,
	High,
	Bold_Low,
	Bold_Medium,
	Bold_High
}
