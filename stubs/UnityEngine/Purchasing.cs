// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that lists the products the game adds, prices them, and pays only when a test has switched it to pay.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown,
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The modules passed in are ignored and a blank builder is returned; in Unity IAP they
        /// decide which store the builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        internal ProductType type { get; }

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }

        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product
    {
        public bool availableToPurchase { get; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }

        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all;

        internal ProductCollection(List<Product> all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            foreach (Product p in all)
            {
                if (p.definition.id == id)
                    return p;
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        // Price ladder: the n-th consumable added gets consumablePrices[n] (the last one past the
        // end); every non-consumable gets nonConsumablePrice.
        internal static readonly string[] consumablePrices = { "$0.99", "$1.99", "$4.99", "$9.99", "$19.99", "$49.99" };
        internal static string nonConsumablePrice = "$2.99";

        // Set only by a test: when true a purchase is paid, otherwise it answers PaymentDeclined.
        internal static bool pay = false;

        // Ids of the purchases paid and of those that failed, in order.
        internal static readonly List<string> paidIds = new List<string>();
        internal static readonly List<string> failedIds = new List<string>();
        // Ids handed back to the game by RestoreTransactions, in order.
        internal static readonly List<string> restoredIds = new List<string>();

        internal static IStoreListener listener;
        internal static StoreController controller;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            int consumables = 0;
            foreach (ProductDefinition d in builder.products)
            {
                string price;
                if (d.type == ProductType.Consumable)
                {
                    // Prices come only from the fixed ladder, never from a store; Unity IAP fills
                    // localizedPriceString from the store's own product data.
                    price = consumablePrices[Math.Min(consumables, consumablePrices.Length - 1)];
                    consumables++;
                }
                else
                {
                    price = nonConsumablePrice;
                }
                products.Add(new Product(d, new ProductMetadata(price), true));
            }
            var store = new StoreController(listener, new ProductCollection(products));
            UnityPurchasing.listener = listener;
            controller = store;
            Engine.Later(() => listener.OnInitialized(store, store));
        }

        internal static void Reset()
        {
            pay = false;
            paidIds.Clear();
            failedIds.Clear();
            restoredIds.Clear();
            listener = null;
            controller = null;
        }

        internal sealed class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            internal StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            /// <summary>
            /// This answers at once, inside this call: a paid product reaches ProcessPurchase
            /// before InitiatePurchase returns, and its result is ignored; Unity IAP answers later,
            /// once the store has finished the transaction.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (product == null)
                    return;
                if (!product.availableToPurchase)
                {
                    failedIds.Add(product.definition.id);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!pay)
                {
                    failedIds.Add(product.definition.id);
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                paidIds.Add(product.definition.id);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>()
            {
                return this is T extension ? extension : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                var done = new HashSet<string>();
                foreach (string id in paidIds.ToArray())
                {
                    Product product = products.WithID(id);
                    if (product == null || product.definition.type != ProductType.NonConsumable || !done.Add(id))
                        continue;
                    restoredIds.Add(id);
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                // The callback always gets true, and the only products replayed are
                // non-consumables paid since the last Reset; on Apple stores both the result and
                // the restored items come from the user's account.
                if (callback != null)
                    callback(true);
            }
        }
    }
}
