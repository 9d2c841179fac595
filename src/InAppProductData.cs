/// <summary>
/// A product of the in-app store: its pack, store id, texts and prices.
/// </summary>
public class InAppProductData
{
	public CHICKEN_PRODUCT_ID m_id;
	public string m_product_id;
	public string m_name;
	public string m_description;
	public string m_facebookId;
	public string m_moneyPrice;
	public int m_featherPrice;
	public int m_eggPrice;
}
