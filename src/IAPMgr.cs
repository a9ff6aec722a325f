/*
 * Connects the game to Unity IAP: it registers six consumable coin packs, five non-consumable
 * cleats and twenty-one non-consumable teams, starts purchases by index, and grants the item when
 * the store reports a finished purchase. Start first replaces every identifier with its ...google
 * counterpart and then initializes, so the same static fields drive registration, purchase
 * requests and matching in ProcessPurchase. Buy methods remember the pressed button, which
 * ProcessPurchase or OnPurchaseFailed make interactable again. Grants go to a GameEngine in the
 * scene if there is one, otherwise to an AdBoard and the saved player data.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;

public class IAPMgr:MonoBehaviour, IStoreListener
{
    #region ID
    /// <summary>
    /// Default identifiers for the six coin packs; coins1 is what BuyConsumable index 0 buys and
    /// what ProcessPurchase credits with coins1Amount. They are public and static, so every
    /// instance and any other code share the same values.
    /// </summary>
    public static string coins1 = "CoinsPack06";
    public static string coins2 = "CoinsPack05";
    public static string coins3 = "CoinsPack04";
    public static string coins4 = "CoinsPack03";
    public static string coins5 = "CoinsPack02";
    public static string coins6 = "CoinsPack01";

    /// <summary>
    /// Default identifiers for the five cleats, bought by BuyCleat with ids 0, 10, 20, 30 and 40 in
    /// that order.
    /// </summary>
    public static string cleat1 = "mikehybridvenom";
    public static string cleat2 = "adioscapo";
    public static string cleat3 = "pumaneverpower";
    public static string cleat4 = "mizuro1o1";
    public static string cleat5 = "umbertocalibro";

    /// <summary>
    /// Default identifiers for the twenty-one teams; teamN is bought by BuyTeam with id N-1 and
    /// granted as team id N-1, so team1 is id 0 and team21 is id 20.
    /// </summary>
    public static string team1 = "fireleaf";
    public static string team2 = "centerdragon";
    public static string team3 = "yellowcrown";
    public static string team4 = "goldeneagle";
    public static string team5 = "moonstar";
    public static string team6 = "thetrinity";
    public static string team7 = "reddiablo";
    public static string team8 = "crossblood";
    public static string team9 = "orangeworks";
    public static string team10 = "whiteandbluesky";
    public static string team11 = "sorcerers";
    public static string team12 = "besteleven";
    public static string team13 = "thefurios";
    public static string team14 = "supercanary";
    public static string team15 = "wonderboys";
    public static string team16 = "kinglions";
    public static string team17 = "thevictor";
    public static string team18 = "trirooster";
    public static string team19 = "theoutlaws";
    public static string team20 = "tigerwarriors";
    public static string team21 = "samuraicrows";

    /// <summary>
    /// Alternative identifier set that Start copies over the defaults; after that copy, these
    /// strings are the ones registered with the store and compared in ProcessPurchase.
    /// </summary>
    public static string coins1google = "coinpack06";
    public static string coins2google = "coinpack05";
    public static string coins3google = "coinpack04";
    public static string coins4google = "coinpack03";
    public static string coins5google = "coinpack02";
    public static string coins6google = "coinpack01";

    public static string cleat1google = "mike_hybridvenom";
    public static string cleat2google = "adios_capo";
    public static string cleat3google = "puman_everpower";
    public static string cleat4google = "mizuro_1o1";
    public static string cleat5google = "umberto_calibro";

    public static string team1google = "canada_fireleaf";
    public static string team2google = "china_centerdragon";
    public static string team3google = "sweden_yellowcrown";
    public static string team4google = "russia_goldeneagle";
    public static string team5google = "turkey_moonstar";
    public static string team6google = "mexico_thetrinity";
    public static string team7google = "belgium_reddiablo";
    public static string team8google = "switzerland_crossblood";
    public static string team9google = "netherlands_orangeworks";
    public static string team10google = "argentina_whiteandbluesky";
    public static string team11google = "australia_sorcerers";
    public static string team12google = "germany_besteleven";
    public static string team13google = "spain_thefurios";
    public static string team14google = "brazil_supercanary";
    public static string team15google = "austria_wonderboys";
    public static string team16google = "england_kinglions";
    public static string team17google = "italy_thevictor";
    public static string team18google = "france_trirooster";
    public static string team19google = "us_theoutlaws";
    public static string team20google = "korea_tigerwarriors";
    public static string team21google = "japan_samuraicrows";
    #endregion

    /// <summary>
    /// Static, so the connection is shared by all instances and a later IAPMgr finds it already set
    /// in Start and skips initialization. Both stay null until OnInitialized runs.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Button from the most recent Buy call; only this one is made interactable again, so a second
    /// Buy before the first answer replaces it.
    /// </summary>
    private Button pushedBtn;
    /// <summary>
    /// Coins credited by ProcessPurchase for coins1 to coins6, from 10000 for BuyConsumable index 0
    /// up to 200000 for index 5.
    /// </summary>
    int coins1Amount = 10000;
    int coins2Amount = 24000;
    int coins3Amount = 52000;
    int coins4Amount = 84000;
    int coins5Amount = 120000;
    int coins6Amount = 200000;


    void Start ()
    {
        #region ID
        // The swap must run before InitializePurchasing below: the builder registers whatever the
        // fields hold at that moment and ProcessPurchase later compares against the same fields,
        // so changing them after initialization would leave purchases unmatched.
        coins1 = coins1google;
        coins2 = coins2google;
        coins3 = coins3google;
        coins4 = coins4google;
        coins5 = coins5google;
        coins6 = coins6google;

        cleat1 = cleat1google;
        cleat2 = cleat2google;
        cleat3 = cleat3google;
        cleat4 = cleat4google;
        cleat5 = cleat5google;

        team1 = team1google;
        team2 = team2google;
        team3 = team3google;
        team4 = team4google;
        team5 = team5google;
        team6 = team6google;
        team7 = team7google;
        team8 = team8google;
        team9 = team9google;
        team10 = team10google;
        team11 = team11google;
        team12 = team12google;
        team13 = team13google;
        team14 = team14google;
        team15 = team15google;
        team16 = team16google;
        team17 = team17google;
        team18 = team18google;
        team19 = team19google;
        team20 = team20google;
        team21 = team21google;
        #endregion

        // Skipped when an earlier instance has already set the static controller;
        // InitializePurchasing repeats this check itself.
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }



    /// <summary>
    /// Hands callers the shared store controller, which is null until OnInitialized has run.
    /// </summary>
    public IStoreController GetController()
    {
        return m_StoreController;
    }
    public void InitializePurchasing()
    {

        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance
            (StandardPurchasingModule.Instance());

        // Coin packs are consumable, so they can be bought again and each finished purchase
        // reaches ProcessPurchase again.
        builder.AddProduct(coins1, ProductType.Consumable);
        builder.AddProduct(coins2, ProductType.Consumable);
        builder.AddProduct(coins3, ProductType.Consumable);
        builder.AddProduct(coins4, ProductType.Consumable);
        builder.AddProduct(coins5, ProductType.Consumable);
        builder.AddProduct(coins6, ProductType.Consumable);

        // Cleats and teams are non-consumable, bought once; they are registered under the
        // identifiers current at this point.
        builder.AddProduct(cleat1, ProductType.NonConsumable);
        builder.AddProduct(cleat2, ProductType.NonConsumable);
        builder.AddProduct(cleat3, ProductType.NonConsumable);
        builder.AddProduct(cleat4, ProductType.NonConsumable);
        builder.AddProduct(cleat5, ProductType.NonConsumable);

        builder.AddProduct(team1, ProductType.NonConsumable);
        builder.AddProduct(team2, ProductType.NonConsumable);
        builder.AddProduct(team3, ProductType.NonConsumable);
        builder.AddProduct(team4, ProductType.NonConsumable);
        builder.AddProduct(team5, ProductType.NonConsumable);
        builder.AddProduct(team6, ProductType.NonConsumable);
        builder.AddProduct(team7, ProductType.NonConsumable);
        builder.AddProduct(team8, ProductType.NonConsumable);
        builder.AddProduct(team9, ProductType.NonConsumable);
        builder.AddProduct(team10, ProductType.NonConsumable);
        builder.AddProduct(team11, ProductType.NonConsumable);
        builder.AddProduct(team12, ProductType.NonConsumable);
        builder.AddProduct(team13, ProductType.NonConsumable);
        builder.AddProduct(team14, ProductType.NonConsumable);
        builder.AddProduct(team15, ProductType.NonConsumable);
        builder.AddProduct(team16, ProductType.NonConsumable);
        builder.AddProduct(team17, ProductType.NonConsumable);
        builder.AddProduct(team18, ProductType.NonConsumable);
        builder.AddProduct(team19, ProductType.NonConsumable);
        builder.AddProduct(team20, ProductType.NonConsumable);
        builder.AddProduct(team21, ProductType.NonConsumable);

        // Initialization is asynchronous: the store answers through OnInitialized or
        // OnInitializeFailed on this object, and until OnInitialized runs every Buy call starts
        // nothing.
        UnityPurchasing.Initialize(this, builder);
    }
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    /// <summary>
    /// Index 0 to 5 buys coins1 to coins6; any other index starts no purchase but still records btn
    /// in pushedBtn.
    /// </summary>
    public void BuyConsumable(int index, Button btn)
    {
        pushedBtn = btn;
        switch (index)
        {
            case 0:
                BuyProductID(coins1);
                break;
            case 1:
                BuyProductID(coins2);
                break;
            case 2:
                BuyProductID(coins3);
                break;
            case 3:
                BuyProductID(coins4);
                break;
            case 4:
                BuyProductID(coins5);
                break;
            case 5:
                BuyProductID(coins6);
                break;
        }
    }
    /// <summary>
    /// The id steps by ten: 0 buys cleat1, 10 buys cleat2, up to 40 for cleat5, matching the shoe
    /// ids ProcessPurchase passes to BuyItemIngame. An id such as 5 matches no case and buys
    /// nothing.
    /// </summary>
    public void BuyCleat(int id, Button btn)
    {
        pushedBtn = btn;
        switch (id)
        {
            case 0:
                BuyProductID(cleat1);
                break;
            case 10:
                BuyProductID(cleat2);
                break;
            case 20:
                BuyProductID(cleat3);
                break;
            case 30:
                BuyProductID(cleat4);
                break;
            case 40:
                BuyProductID(cleat5);
                break;
        }
    }
    /// <summary>
    /// Id 0 to 20 buys team1 to team21, the same id that ProcessPurchase later hands to
    /// BuyItemIngame as the team number.
    /// </summary>
    public void BuyTeam(int id, Button btn)
    {
        pushedBtn = btn;
        switch (id)
        {
            case 0:
                BuyProductID(team1);
                break;
            case 1:
                BuyProductID(team2);
                break;
            case 2:
                BuyProductID(team3);
                break;
            case 3:
                BuyProductID(team4);
                break;
            case 4:
                BuyProductID(team5);
                break;
            case 5:
                BuyProductID(team6);
                break;
            case 6:
                BuyProductID(team7);
                break;
            case 7:
                BuyProductID(team8);
                break;
            case 8:
                BuyProductID(team9);
                break;
            case 9:
                BuyProductID(team10);
                break;
            case 10:
                BuyProductID(team11);
                break;
            case 11:
                BuyProductID(team12);
                break;
            case 12:
                BuyProductID(team13);
                break;
            case 13:
                BuyProductID(team14);
                break;
            case 14:
                BuyProductID(team15);
                break;
            case 15:
                BuyProductID(team16);
                break;
            case 16:
                BuyProductID(team17);
                break;
            case 17:
                BuyProductID(team18);
                break;
            case 18:
                BuyProductID(team19);
                break;
            case 19:
                BuyProductID(team20);
                break;
            case 20:
                BuyProductID(team21);
                break;
        }
    }

    /// <summary>
    /// Starts a purchase only when the store is initialized and the product exists for this store
    /// and is marked available; otherwise it returns without a store call, so neither
    /// ProcessPurchase nor OnPurchaseFailed follows.
    /// </summary>
    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
        }
    }

    /// <summary>
    /// Asks the Apple store extension to replay earlier transactions; each restored product is
    /// delivered to ProcessPurchase like a new purchase, so it goes through the same granting
    /// branches again.
    /// </summary>
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            return;
        }

        // Fetch the Apple store-specific subsystem.
        var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

        // Begin the asynchronous process of restoring purchases. Previously purchased products 
        // arrive through ProcessPurchase.
        apple.RestoreTransactions((result) => {
        });
    }


    //  
    // --- IStoreListener
    //
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }
    /// <summary>
    /// Called by the store for each finished or restored purchase. It finds the GameEngine in the
    /// scene, then tests the product id against the current identifier fields in order: coin packs
    /// add coins through ModifyCoin, and cleats and teams go to BuyItemIngame with type 0 or 1. An
    /// id that matches nothing grants nothing but still reaches the return below.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        GameEngine Engine = FindObjectOfType<GameEngine>();
        AdBoard AdBoard = FindObjectOfType<AdBoard>();

        // Coin ids are compared ordinally; the later branches use string.Equals, which is also an
        // ordinal, case-sensitive comparison. For example, a purchase of coins3 credits
        // coins3Amount, 52000 coins.
        if (String.Equals(args.purchasedProduct.definition.id, coins1, StringComparison.Ordinal))
        {
            Engine.ModifyCoin(coins1Amount);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins2, StringComparison.Ordinal))
        {
            Engine.ModifyCoin(coins2Amount);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins3, StringComparison.Ordinal))
        {
            Engine.ModifyCoin(coins3Amount);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins4, StringComparison.Ordinal))
        {
            Engine.ModifyCoin(coins4Amount);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins5, StringComparison.Ordinal))
        {
            Engine.ModifyCoin(coins5Amount);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins6, StringComparison.Ordinal))
        {
            Engine.ModifyCoin(coins6Amount);
        }

        else if (args.purchasedProduct.definition.id.Equals(cleat1))
        {
            // Shoe ids step by ten as in BuyCleat: cleat1 grants 0 and cleat5 grants 40.
            BuyItemIngame(0, 0);
        }
        else if (args.purchasedProduct.definition.id.Equals(cleat2))
        {
            BuyItemIngame(0, 10);
        }
        else if (args.purchasedProduct.definition.id.Equals(cleat3))
        {
            BuyItemIngame(0, 20);
        }
        else if (args.purchasedProduct.definition.id.Equals(cleat4))
        {
            BuyItemIngame(0, 30);
        }
        else if (args.purchasedProduct.definition.id.Equals(cleat5))
        {
            BuyItemIngame(0, 40);
        }
        else if (args.purchasedProduct.definition.id.Equals(team1))
        {
            // Team N grants team id N-1, the same numbering BuyTeam uses.
            BuyItemIngame(1, 0);
        }
        else if (args.purchasedProduct.definition.id.Equals(team2))
        {
            BuyItemIngame(1, 1);
        }
        else if (args.purchasedProduct.definition.id.Equals(team3))
        {
            BuyItemIngame(1, 2);
        }
        else if (args.purchasedProduct.definition.id.Equals(team4))
        {
            BuyItemIngame(1, 3);
        }
        else if (args.purchasedProduct.definition.id.Equals(team5))
        {
            BuyItemIngame(1, 4);
        }
        else if (args.purchasedProduct.definition.id.Equals(team6))
        {
            BuyItemIngame(1, 5);
        }
        else if (args.purchasedProduct.definition.id.Equals(team7))
        {
            BuyItemIngame(1, 6);
        }
        else if (args.purchasedProduct.definition.id.Equals(team8))
        {
            BuyItemIngame(1, 7);
        }
        else if (args.purchasedProduct.definition.id.Equals(team9))
        {
            BuyItemIngame(1, 8);
        }
        else if (args.purchasedProduct.definition.id.Equals(team10))
        {
            BuyItemIngame(1, 9);
        }
        else if (args.purchasedProduct.definition.id.Equals(team11))
        {
            BuyItemIngame(1, 10);
        }
        else if (args.purchasedProduct.definition.id.Equals(team12))
        {
            BuyItemIngame(1, 11);
        }
        else if (args.purchasedProduct.definition.id.Equals(team13))
        {
            BuyItemIngame(1, 12);
        }
        else if (args.purchasedProduct.definition.id.Equals(team14))
        {
            BuyItemIngame(1, 13);
        }
        else if (args.purchasedProduct.definition.id.Equals(team15))
        {
            BuyItemIngame(1, 14);
        }
        else if (args.purchasedProduct.definition.id.Equals(team16))
        {
            BuyItemIngame(1, 15);
        }
        else if (args.purchasedProduct.definition.id.Equals(team17))
        {
            BuyItemIngame(1, 16);
        }
        else if (args.purchasedProduct.definition.id.Equals(team18))
        {
            BuyItemIngame(1, 17);
        }
        else if (args.purchasedProduct.definition.id.Equals(team19))
        {
            BuyItemIngame(1, 18);
        }
        else if (args.purchasedProduct.definition.id.Equals(team20))
        {
            BuyItemIngame(1, 19);
        }
        else if (args.purchasedProduct.definition.id.Equals(team21))
        {
            BuyItemIngame(1, 20);
        }

       

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch.
        if (pushedBtn != null)
            pushedBtn.interactable = true;
        // Complete tells Unity IAP that the purchase is fully handled, so it is not delivered
        // again on the next launch; the grant must therefore already have happened in the branches
        // above.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Type 0 grants the shoe with the given id, and any other type grants the team. If there is a
    /// GameEngine in the scene, the engine does the grant. Otherwise, if there is an AdBoard, the
    /// id is appended to the saved purchase list, the board shows the prize and progress is saved.
    /// If there is neither, nothing is granted. For example, cleat3 arrives here as (0, 20).
    /// </summary>
    void BuyItemIngame(int type, int id)
    {
        AdBoard AdBoard = FindObjectOfType<AdBoard>();
        GameEngine Engine = FindObjectOfType<GameEngine>();
        if (Engine)
        {
            if (type == 0)
                Engine.GetShoes(id);
            else
                Engine.OnClubBuy(id);
        }
        //if we are at Ad Board Scene
        else if (AdBoard)                                                               
        {
            if (type == 0)
            {
                Singleton<PlayerData>.GetInstance.currentData.itemPurchasedShoes.Add(id);      
                AdBoard.SetAdPrize(0, id);
            }
            else
            {
                Singleton<PlayerData>.GetInstance.currentData.itemPurchasedTeams.Add(id);
                AdBoard.SetAdPrize(1, id);
            }
            // Saved right after the list change so the grant is stored before anything else
            // happens in the scene.
            Singleton<PlayerData>.GetInstance.SaveProgress();
        }
    }
    /// <summary>
    /// The failure reason is not inspected: any failure, including a cancel by the player, only
    /// makes the last pushed button interactable again.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (pushedBtn != null)
            pushedBtn.interactable = true;
    }
}
