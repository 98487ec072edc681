// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: not Unity IAP.
// It holds only what IAP_Purchase calls. Its store answers every purchase unpaid (failed); only a
// test's own call to StandInStore.AnswerPaid makes it pay.
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public sealed class Product
    {
        internal Product(string id) { this.id = id; }

        internal readonly string id;
    }

    public sealed class ProductCollection
    {
        internal readonly System.Collections.Generic.List<Product> all = new System.Collections.Generic.List<Product>();

        public Product WithID(string id) => all.Find(p => p.id == id);
    }

    /// <summary>
    /// Carries nothing, whereas Unity IAP's purchase arguments hold the purchased product.
    /// </summary>
    public sealed class PurchaseEventArgs
    {
    }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// The listener is told at once, within this call, and gets null extensions. Unity IAP
        /// answers later and passes an extension provider.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new StandInStore(listener, builder.products), null);
    }

    /// <summary>
    /// The store's answer: unpaid, unless a test has called AnswerPaid.
    /// </summary>
    internal sealed class StandInStore : IStoreController
    {
        internal static bool AnswerPaid;
        internal static readonly System.Collections.Generic.List<string> Asked = new System.Collections.Generic.List<string>();

        readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            Asked.Add(product.id);
            if (AnswerPaid) listener.ProcessPurchase(new PurchaseEventArgs());
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
