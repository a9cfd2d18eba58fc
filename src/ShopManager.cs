/*
 * Unity IAP store listener kept alive across scenes as a singleton. Start begins initialization
 * with a consumable product for each active iap unless a controller already exists. OnInitialized
 * stores the controller and extension provider in static fields, then builds one buy button per
 * recognized product. BuyProductID shows the loader and starts a purchase. ProcessPurchase credits
 * the product's jade amount and hides the loader, and OnPurchaseFailed hides it too.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

public class ShopManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so the store connection outlives any single instance and later instances skip
    /// reinitializing.
    /// </summary>
    private static IStoreController storeController;
    private static IExtensionProvider storeExtensionProvider;

    public static ShopManager instance;

    public GameObject loader;

    public ShopBuyButton prefab;
    public PopUp popup;

    /// <summary>
    /// Guards InitializeUI so the buttons are built only once per instance.
    /// </summary>
    public bool uiInitialized = false;

    private void Awake()
    {
        // The first instance becomes the singleton; a duplicate destroys its parent object.
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(transform.parent.gameObject);
        }
    }

    void Start()
    {
        DontDestroyOnLoad(transform.parent.gameObject);

        if (storeController == null)
        {
            InitializePurchasing();
        }
        
        else if(!uiInitialized)
        {
            InitializeUI();
        }
    }

    private bool IsInitialized()
    {
        return storeController != null && storeExtensionProvider != null;
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Only iaps marked isActive are registered, and every one is registered as Consumable.
        for (int i = 0; i < SetupManager.data.iaps.Count; i++)
        {
            if (SetupManager.data.iaps[i].isActive)
            {
                builder.AddProduct(SetupManager.data.iaps[i].id, ProductType.Consumable);
            }
        }

        // The result comes back through OnInitialized or OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = storeController.products.WithID(productId);

            // The loader stays visible until ProcessPurchase or OnPurchaseFailed hides it.
            if (product != null && product.availableToPurchase)
            {
                loader.SetActive(true);
                storeController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensionProvider = extensions;

        if (!uiInitialized)
        {
            InitializeUI();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // An unknown product id is only logged, but both branches return Complete, so the store
        // treats the transaction as finished either way.
        if (SetupManager.iapsById.ContainsKey(args.purchasedProduct.definition.id))
        {
            Analytics.CustomEvent("purchaseVerified_" + args.purchasedProduct.definition.id);
            EconomyManager.GetInstance().GainJade(SetupManager.iapsById[args.purchasedProduct.definition.id].jadeAmount);

            popup.Close();
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        loader.SetActive(false);

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        loader.SetActive(false);
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void InitializeUI()
    {
        // Buttons are cloned from the prefab under the prefab's parent. Each sprite is picked by
        // the product's position in products.all, so sprites needs an entry at every such index,
        // including positions skipped for unrecognized products.
        for (int i = 0; i < storeController.products.all.Length; i++)
        {
            if (SetupManager.iapsById.ContainsKey(storeController.products.all[i].definition.id))
            {
                SetupManager.Iaps iap = SetupManager.iapsById[storeController.products.all[i].definition.id];              

                ShopBuyButton button = Instantiate(prefab);
                button.manager = this;
                button.id = iap.id;
                button.image.sprite = button.sprites[i];
                button.image.SetNativeSize();
                button.transform.SetParent(prefab.transform.parent);
                button.transform.localScale = Vector3.one;

                // The discount badge shows "%" followed by the amount and the translated
                // "discount" word.
                if (iap.discountAmount > 0)
                {
                    button.discountObject.SetActive(true);
                    button.discountText.text = "%" + iap.discountAmount + " " + Translator.TranslateText("discount");
                }
                else
                {
                    button.discountObject.SetActive(false);
                }

                button.jadeAmountText.text = iap.jadeAmount.ToString();

                string currencyCode = storeController.products.all[i].metadata.isoCurrencyCode;

                // If formatting throws, the price falls back to the raw localized price followed
                // by the ISO code, for example "4.99 USD".
                try
                {
                    button.priceText.text = CurrencyTools.FormatCurrency(storeController.products.all[i].metadata.localizedPrice, currencyCode);
                }
                catch
                {
                    button.priceText.text = storeController.products.all[i].metadata.localizedPrice + " " + currencyCode;
                }


                // Each clone is activated explicitly here.
                button.gameObject.SetActive(true);
            }
        }
        uiInitialized = true;
    }

    public void RestorePurchases()
    {      
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring goes through the Apple extension on iOS and macOS players; other platforms
        // only log. The callback only logs the result, and restored transactions arrive through
        // ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = storeExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
}
