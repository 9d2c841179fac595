/// <summary>
/// The packs sold in the game; the values are the server's ids.
/// </summary>
public enum CHICKEN_PRODUCT_ID
{
	FEATHER_2000 = 1,
	FEATHER_5000 = 2,
	FEATHER_20000 = 3,
	EGG_10 = 6,
	EGG_25 = 7,
	EGG_150 = 8,
	BUNDLE_250000_750 = 11,
	XP_FACTOR = 20,
	FEATHER_FACTOR = 21,
	SLOT = 30
}
