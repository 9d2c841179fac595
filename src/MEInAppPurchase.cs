using System;
using System.Collections.Generic;

/// <summary>
/// The in-app store: the products and their callbacks, handed on to the phone's billing service.
/// </summary>
public class MEInAppPurchase
{
	private static MEInAppPurchase m_instance;

	public Dictionary<string, InAppProductData> m_androidProducts = new Dictionary<string, InAppProductData>();
	public List<InAppProductData> m_androidIds = new List<InAppProductData>();
	public List<string> m_androidProductsIDs = new List<string>();
	private Dictionary<string, Action<InAppProductData>[]> m_callbacks = new Dictionary<string, Action<InAppProductData>[]>();

	public static MEInAppPurchase Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new MEInAppPurchase();
			}
			return m_instance;
		}
	}

	public void registerForProduct(string a_productId, Action<InAppProductData> a_onOk, Action<InAppProductData> a_onError, Action<InAppProductData> a_onCancel)
	{
		m_callbacks[a_productId] = new[] { a_onOk, a_onError, a_onCancel };
	}

	public void initialize()
	{
		AndroidBilling.init(m_androidProductsIDs);
	}

	/// <summary>
	/// Buys a product through the billing service; its answer reaches the product's callbacks.
	/// </summary>
	public void buyProduct(InAppProductData a_product)
	{
		Action<InAppProductData>[] callbacks = m_callbacks[a_product.m_product_id];
		AndroidBilling.purchase(a_product.m_product_id, (string id) => callbacks[0](a_product), (string id) => callbacks[2](a_product), (string id) => callbacks[1](a_product));
	}
}
