/// <summary>
/// The game's languages; the names are the font bundles' prefixes, e.g. FR_Medium_Android.
/// </summary>
public enum LANGUAGES
{
	AUTO,
	FR,
	DE,
	ES,
	IT,
	PT,
	DUT,
	JAP,
	KOR,
	CHI,
	RUS
}
