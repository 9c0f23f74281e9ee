// Stand-in for the app store's billing service (UnityEngine.Purchasing), shaped by Purchaser's calls.
// It answers one frame after each call: initialising fails while the device is offline, prices come
// from the catalogue that the host sets, and a purchase fails (unpaid) unless a test's own call
// approved purchases; only an approved purchase gives its product a receipt.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(StoreController controller);
        void OnPurchaseSucceeded(Product product);
        void OnPurchaseFailed(Product product);
    }

    public class Product
    {
        public string id { get; internal set; }
        public string localizedPriceString { get; internal set; }
        public bool hasReceipt { get; internal set; }
    }

    public class StoreController
    {
        private readonly IStoreListener _listener;
        private readonly List<Product> _products;

        internal StoreController(IStoreListener listener, List<Product> products)
        {
            _listener = listener;
            _products = products;
        }

        public Product WithID(string id) => _products.First(p => p.id == id);

        public void InitiatePurchase(string id)
        {
            var product = WithID(id);
            EngineLoop.StartCoroutine(UnityPurchasing.NextFrame(() =>
            {
                if (!UnityPurchasing.PurchasesApproved)
                {
                    _listener.OnPurchaseFailed(product);
                    return;
                }
                product.hasReceipt = true;
                _listener.OnPurchaseSucceeded(product);
            }));
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store's catalogue: the localized price of each product id.</summary>
        public static Dictionary<string, string> Catalogue = new Dictionary<string, string>();

        internal static bool PurchasesApproved { get; private set; }

        /// <summary>For tests only: whether the store accepts the payments that follow.</summary>
        public static void ApprovePurchases(bool approved) => PurchasesApproved = approved;

        public static void Initialize(IStoreListener listener, params string[] productIds)
        {
            EngineLoop.StartCoroutine(NextFrame(() =>
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                    listener.OnInitialized(new StoreController(listener,
                        productIds.Select(id => new Product { id = id, localizedPriceString = Catalogue[id] }).ToList()));
            }));
        }

        internal static IEnumerator NextFrame(System.Action answer)
        {
            yield return null;
            answer();
        }
    }
}
