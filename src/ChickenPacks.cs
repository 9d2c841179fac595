/// <summary>
/// Credits a bought pack as its product name says: FEATHER_n feathers, EGG_n eggs, BUNDLE_f_e both,
/// the doubled experience or feather gains, one more chicken slot.
/// </summary>
public static class ChickenPacks
{
	public static void handlePack(CHICKEN_PRODUCT_ID a_pack)
	{
		string[] parts = a_pack.ToString().Split('_');
		ChickenManager manager = ChickenManager.Instance;
		switch (parts[0])
		{
			case "FEATHER":
				if (parts[1] == "FACTOR")
				{
					manager.m_featherFactor = 2;
				}
				else
				{
					manager.m_feathers += int.Parse(parts[1]);
				}
				break;
			case "EGG":
				manager.m_eggs += int.Parse(parts[1]);
				break;
			case "BUNDLE":
				manager.m_feathers += int.Parse(parts[1]);
				manager.m_eggs += int.Parse(parts[2]);
				break;
			case "XP":
				manager.m_xpFactor = 2;
				break;
			case "SLOT":
				manager.m_nbSlots++;
				break;
		}
		BEDebug.Log("[ChickenPacks] credited " + a_pack);
		manager.UpdateChickenProfile();
	}
}
