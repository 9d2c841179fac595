/*
 * Maps the game's product enum to store and social-platform product ids, and loads the pack list
 * from the server into the in-app purchase system. Start stores the first instance and subscribes
 * OnEnterApp; entering the app requests the pack list, and onReturnOfRequest parses it. Each
 * parsed pack becomes an InAppProductData in the MEInAppPurchase tables, and its id is kept in
 * m_link_product_id. Once every pack is parsed, the ok, error and cancel callbacks are registered
 * per product id and the purchase system is initialized. buyItem only reaches the store for
 * authenticated users and products that this list has loaded.
 */
#define BE_DEBUG
using UnityEngine;
using System.Collections.Generic;
using BulkyPix.Unity;

public class ChickenPayment : MonoBehaviour
{
  /// <summary>
  /// Maps each loaded product enum to its store id; it is created in Start, so it is null until
  /// Start has run, and buyItem accepts only products found here.
  /// </summary>
  private Dictionary<CHICKEN_PRODUCT_ID, string> m_link_product_id;

  private static ChickenPayment m_instance = null;

  /// <summary>
  /// Picks the id set from MEngine's current server environment (DEV, PP or PROD); any other
  /// environment, an enum value with no case, or SLOT yields string.Empty.
  /// </summary>
  public static string GetFacebookProductIdFromChickenProduct(CHICKEN_PRODUCT_ID _idChicken)
  {
    string sRet = string.Empty;

    if (MEngine.Instance.m_ServerEnv == MEngine.ServerEnv.DEV) {
      switch(_idChicken)
      {
      case CHICKEN_PRODUCT_ID.FEATHER_2000: sRet = "FB_DEV_FEATHER_2000_ID";break;
      case CHICKEN_PRODUCT_ID.FEATHER_5000: sRet = "FB_DEV_FEATHER_5000_ID";break;
      case CHICKEN_PRODUCT_ID.FEATHER_20000: sRet = "FB_DEV_FEATHER_20000_ID";break;
      case CHICKEN_PRODUCT_ID.EGG_10: sRet = "FB_DEV_EGG_10_ID";break;
      case CHICKEN_PRODUCT_ID.EGG_25: sRet = "FB_DEV_EGG_25_ID";break;
      case CHICKEN_PRODUCT_ID.EGG_150: sRet = "FB_DEV_EGG_150_ID";break;
      case CHICKEN_PRODUCT_ID.BUNDLE_250000_750: sRet = "FB_DEV_BUNDLE_250000_750_ID";break;
      case CHICKEN_PRODUCT_ID.XP_FACTOR: sRet = "FB_DEV_XP_FACTOR_ID";break;
      case CHICKEN_PRODUCT_ID.FEATHER_FACTOR: sRet = "FB_DEV_FEATHER_FACTOR_ID";break;
      case CHICKEN_PRODUCT_ID.SLOT: sRet = string.Empty;break;
      }
    }
    else if (MEngine.Instance.m_ServerEnv == MEngine.ServerEnv.PP)
    {
      switch(_idChicken)
      {
      case CHICKEN_PRODUCT_ID.FEATHER_2000: sRet = "FB_PP_FEATHER_2000_ID";break;
      case CHICKEN_PRODUCT_ID.FEATHER_5000: sRet = "FB_PP_FEATHER_5000_ID";break;
      case CHICKEN_PRODUCT_ID.FEATHER_20000: sRet = "FB_PP_FEATHER_20000_ID";break;
      case CHICKEN_PRODUCT_ID.EGG_10: sRet = "FB_PP_EGG_10_ID";break;
      case CHICKEN_PRODUCT_ID.EGG_25: sRet = "FB_PP_EGG_25_ID";break;
      case CHICKEN_PRODUCT_ID.EGG_150: sRet = "FB_PP_EGG_150_ID";break;
      case CHICKEN_PRODUCT_ID.BUNDLE_250000_750: sRet = "FB_PP_BUNDLE_250000_750_ID";break;
      case CHICKEN_PRODUCT_ID.XP_FACTOR: sRet = "FB_PP_XP_FACTOR_ID";break;
      case CHICKEN_PRODUCT_ID.FEATHER_FACTOR: sRet = "FB_PP_FEATHER_FACTOR_ID";break;
      case CHICKEN_PRODUCT_ID.SLOT: sRet = string.Empty;break;
      }
    }
    else if (MEngine.Instance.m_ServerEnv == MEngine.ServerEnv.PROD)
    {
      switch(_idChicken)
      {
      case CHICKEN_PRODUCT_ID.FEATHER_2000: sRet = "FB_PROD_FEATHER_2000_ID";break;
      case CHICKEN_PRODUCT_ID.FEATHER_5000: sRet = "FB_PROD_FEATHER_5000_ID";break;
      case CHICKEN_PRODUCT_ID.FEATHER_20000: sRet = "FB_PROD_FEATHER_20000_ID";break;
      case CHICKEN_PRODUCT_ID.EGG_10: sRet = "FB_PROD_EGG_10_ID";break;
      case CHICKEN_PRODUCT_ID.EGG_25: sRet = "FB_PROD_EGG_25_ID";break;
      case CHICKEN_PRODUCT_ID.EGG_150: sRet = "FB_PROD_EGG_150_ID";break;
      case CHICKEN_PRODUCT_ID.BUNDLE_250000_750: sRet = "FB_PROD_BUNDLE_250000_750_ID";break;
      case CHICKEN_PRODUCT_ID.XP_FACTOR: sRet = "FB_PROD_XP_FACTOR_ID";break;
      case CHICKEN_PRODUCT_ID.FEATHER_FACTOR: sRet = "FB_PROD_FEATHER_FACTOR_ID";break;
      case CHICKEN_PRODUCT_ID.SLOT: sRet = string.Empty;break;
      }
    }


    return sRet;
  }

  /// <summary>
  /// The store ids are the same whatever the server environment; SLOT and any enum value without a
  /// case get string.Empty.
  /// </summary>
  public static string GetIOSProductIdFromChickenProduct(CHICKEN_PRODUCT_ID _idChicken)
  {
    string sRet = string.Empty;

    switch(_idChicken)
    {
    case CHICKEN_PRODUCT_ID.FEATHER_2000: sRet = "com.bulkypix.chickenfighters.001"; break;
    case CHICKEN_PRODUCT_ID.FEATHER_5000: sRet = "com.bulkypix.chickenfighters.002"; break;
    case CHICKEN_PRODUCT_ID.FEATHER_20000: sRet = "com.bulkypix.chickenfighters.003"; break;
    case CHICKEN_PRODUCT_ID.EGG_10: sRet = "com.bulkypix.chickenfighters.006"; break;
    case CHICKEN_PRODUCT_ID.EGG_25: sRet = "com.bulkypix.chickenfighters.007"; break;
    case CHICKEN_PRODUCT_ID.EGG_150: sRet = "com.bulkypix.chickenfighters.008"; break;
    case CHICKEN_PRODUCT_ID.BUNDLE_250000_750: sRet = "com.bulkypix.chickenfighters.011"; break;
    case CHICKEN_PRODUCT_ID.XP_FACTOR: sRet = "com.bulkypix.chickenfighters.020"; break;
    case CHICKEN_PRODUCT_ID.FEATHER_FACTOR: sRet = "com.bulkypix.chickenfighters.021"; break;
    case CHICKEN_PRODUCT_ID.SLOT: sRet = string.Empty; break;
    }

    return sRet;
  }

  /// <summary>
  /// Android uses the same id table as iOS, so a change to the iOS ids also changes the Android
  /// ids.
  /// </summary>
  public static string GetAndroidProductIdFromChickenProduct(CHICKEN_PRODUCT_ID _idChicken)
  {
    return GetIOSProductIdFromChickenProduct(_idChicken);
  }


  public static ChickenPayment Instance 
	{
		get
		{
      return m_instance;
		}
		// Only the first non-null assignment sticks; later sets, such as Start on a second
		// component, leave the stored instance unchanged.
		set
		{
      if (m_instance == null)
			{
        m_instance = value;
			}
		}
	}

  void Start()
  {
    Instance = this;

    this.m_link_product_id = new Dictionary<CHICKEN_PRODUCT_ID, string>();
		// The dictionary must exist before this subscription, because OnEnterApp leads to
		// onReturnOfRequest writing into it.
		CFMain.Instance.OnEnterApp += OnEnterApp;

  }

	public void OnEnterApp (bool a_connected, bool a_param_1, bool a_param2)
	{
    // The connection flags are ignored, so the request is sent each time the app is entered.
    HttpRequests.GetPacksProductIds(onReturnOfRequest); // on demande la liste des ids de pack de l'application
  }

  
  private void onReturnOfRequest(string a_toParse)
  {
    string[] packElems = a_toParse.Split('\u0001'); //on split sur \u0001 pour récupérer chaque pack dans le tableau
		foreach (string packData in packElems) {
      string[] packElemData = packData.Split('\u0002'); //on split sur \u0002 pour avoir l'id web, l'id androide/ios puis le prix en euro
			// Fragments with fewer than two fields, such as an empty trailing one, are skipped; a
			// first field that is not an integer makes int.Parse throw and stops the whole parse.
			if(packElemData.Length >= 2){
        this.addProductToMEInApp((CHICKEN_PRODUCT_ID)(int.Parse(packElemData[0])),packElemData[1],((CHICKEN_PRODUCT_ID)(int.Parse(packElemData[0]))).ToString(),((CHICKEN_PRODUCT_ID)(int.Parse(packElemData[0]))).ToString() + " Description",packElemData.Length>2?packElemData[2]:"0",packElemData.Length>3?packElemData[3]:"0",packElemData.Length>4?packElemData[4]:"0");
			}
		}

		// on register dans le system de paiement tous les events
		foreach(KeyValuePair<CHICKEN_PRODUCT_ID, string> kvp in this.m_link_product_id)
		{
			// Registration happens only after every pack is parsed, and uses the id stored in the
			// map, which can be string.Empty for SLOT.
			MEInAppPurchase.Instance.registerForProduct(kvp.Value, action_buy_product_ok, action_buy_product_error, action_buy_product_cancel);
		}

		// Initialization comes last, so the purchase system starts with every product and callback
		// already in place.
		MEInAppPurchase.Instance.initialize();
  }

  void addProductToMEInApp(CHICKEN_PRODUCT_ID a_id, string a_product_id, string a_name, string a_description, string a_realPrice, string a_featherPrice, string eggprice)
  {
    BEDebug.Log(string.Format("ChickenPayment.addProductToMEInApp() a_id={0} a_product_id={1} a_name={2} a_description={3} a_realPrice={4} a_featherPrice={5} eggprice={6} ",a_id,a_product_id,a_name,a_description,a_realPrice,a_featherPrice, eggprice));

    // The store id from the server is replaced here by the one from the local table, and the later
    // steps use only that replacement.
    a_product_id = GetAndroidProductIdFromChickenProduct(a_id);
    // Indexer assignment, so a duplicate enum value in the server list overwrites its earlier
    // entry instead of throwing.
    this.m_link_product_id[a_id] = a_product_id;

    InAppProductData achat = new InAppProductData();
    achat.m_id = a_id;
    achat.m_product_id = a_product_id;
    achat.m_name = a_name;
    achat.m_description = a_description;
    achat.m_facebookId = GetFacebookProductIdFromChickenProduct(a_id);
    
    // A missing or non-numeric feather price becomes 0 rather than failing the product.
    if (!int.TryParse(a_featherPrice, out achat.m_featherPrice))
    {
      BEDebug.Log("Product " + a_id.ToString() + " have no featherprice.");
      achat.m_featherPrice = 0;
    }
    
    achat.m_moneyPrice = a_realPrice;
    if (!int.TryParse(eggprice, out achat.m_eggPrice))
    {
      BEDebug.Log("Product " + a_id.ToString() + " have no moneyprice.");
      achat.m_eggPrice = 0;
    }
    BEDebug.Log("Add Product " + a_id.ToString() + " <-> " + a_product_id);
    // A product id already present is skipped, so the first entry with that id is kept; this also
    // means only one empty-id product can be stored.
    if (!MEInAppPurchase.Instance.m_androidProducts.ContainsKey(achat.m_product_id))
    {
      MEInAppPurchase.Instance.m_androidProducts.Add(achat.m_product_id, achat);
      MEInAppPurchase.Instance.m_androidIds.Add(achat);
      // Empty ids, such as SLOT's, are kept in the product tables but left out of this id list.
      if (achat.m_product_id != string.Empty)
      {
        MEInAppPurchase.Instance.m_androidProductsIDs.Add(achat.m_product_id);
            
      }
    }
  }

  public void action_buy_product_ok(InAppProductData a_achat)
  {
    // Grants the purchased pack by enum id before the confirmation popup is shown.
    ChickenPacks.handlePack(a_achat.m_id);
    MEMenu.AddPopup(UTextManager.GetText("txt__Congratulation"), UTextManager.GetText("txt__ValidPayment"), MEPopupType.Alert);
  }

  public void action_buy_product_error(InAppProductData a_achat)
  {
    MEMenu.AddPopup(UTextManager.GetText("txt__PaymentError"), UTextManager.GetText("txt__PaymentErrorMsg"), MEPopupType.Alert);
  }

  public void action_buy_product_cancel(InAppProductData a_achat)
  {
    MEMenu.AddPopup(UTextManager.GetText("txt__PaymentCancel"), UTextManager.GetText("txt__PaymentCancelMsg"), MEPopupType.Alert);
  }
  


  public void buyItem(InAppProductData a_internProduct)
  {
    // The user must be authenticated; otherwise a popup is shown and no purchase starts.
    if (!CFMain.Instance.isAuthentified())
    {
      MEMenu.AddPopup(UTextManager.GetText("txt__PaymentCancel"), UTextManager.GetText("txt__PaymentMustBeConnect"), MEPopupType.Alert);
      return;
    }

    // Products that the server list never loaded are refused, even if the caller holds their data.
    if (!m_link_product_id.ContainsKey(a_internProduct.m_id))
    {
      BEDebug.Log("error chicken product not found for " + a_internProduct.m_id);
      return;
    }
    MEInAppPurchase.Instance.buyProduct(a_internProduct);
  }
}
