using System;
using System.Linq;
using Telrolin.Game.Utils;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Telrolin.Plugins.IAP
{
    /// <summary>
    /// Singleton front for the billing store. Products are registered under the aliases the tabs
    /// use; results come back as events. OnProductPurchaseComplete's bool is true for a purchase
    /// and false for a product given back by a restore.
    /// </summary>
    public class InAppsController : SingletonInstance<InAppsController>, IStoreListener
    {
        public event Action<ProductInfo[]> OnProductDataRecieved;
        public event Action OnStoreInitializeFailed;
        public event Action<Product, bool> OnProductPurchaseComplete;
        public event Action<Product, PurchaseFailureReason> OnProductPurchaseFailed;
        public event Action OnProductRestoreComplete;
        public event Action OnProductRestoreFailed;

        /// <summary>
        /// Point packs, bought again and again.
        /// </summary>
        private readonly string[] _consumables = { "inapp_1", "inapp_2", "inapp_3", "inapp_4", "inapp_5" };
        /// <summary>
        /// Items owned once bought: two balls, two modes, the big basket and the ad removal.
        /// </summary>
        private readonly string[] _nonConsumables = { "inapp_6_baseball", "inapp_7_tennis", "inapp_8_10_balls", "inapp_9_15_balls", "inapp_10_basket", "inapp_11_removeads" };

        private IStoreController _storeController;
        private IExtensionProvider _storeExtensions;
        private bool _isInitializing;
        private bool _isRestoring;

        public bool StoreIsInitialized
        {
            get
            {
                return _storeController != null && _storeExtensions != null;
            }
        }

        /// <summary>
        /// Starts the store once; when it is already initialized the product data is raised again,
        /// so a store panel opened later still gets its prices.
        /// </summary>
        public void InitializeStore()
        {
            if (StoreIsInitialized)
            {
                RaiseProductData();
                return;
            }
            if (_isInitializing)
            {
                return;
            }

            _isInitializing = true;
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var id in _consumables)
            {
                builder.AddProduct(id, ProductType.Consumable);
            }
            foreach (var id in _nonConsumables)
            {
                builder.AddProduct(id, ProductType.NonConsumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void PurchaseProduct(string id)
        {
            if (!StoreIsInitialized)
            {
                return;
            }
            _storeController.InitiatePurchase(id);
        }

        /// <summary>
        /// Products given back arrive through ProcessPurchase before the restore answers.
        /// </summary>
        public void RestoreProducts()
        {
            if (!StoreIsInitialized)
            {
                return;
            }
            _isRestoring = true;
            _storeExtensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(RestoreCallback);
        }

        private void RestoreCallback(bool success)
        {
            _isRestoring = false;
            if (success)
            {
                if (OnProductRestoreComplete != null) OnProductRestoreComplete();
            }
            else
            {
                if (OnProductRestoreFailed != null) OnProductRestoreFailed();
            }
        }

        private void RaiseProductData()
        {
            var products = _storeController.products.all.Select(p => new ProductInfo()
            {
                Id = p.definition.id,
                Alias = p.definition.id,
                LocalizedPrice = p.metadata.localizedPriceString,
            }).ToArray();

            if (OnProductDataRecieved != null) OnProductDataRecieved(products);
        }

        #region STORE LISTENER
        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _isInitializing = false;
            _storeController = controller;
            _storeExtensions = extensions;
            RaiseProductData();
        }

        void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
        {
            _isInitializing = false;
            Debug.Log("IAP: store initialize failed: " + error);
            if (OnStoreInitializeFailed != null) OnStoreInitializeFailed();
        }

        PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
        {
            if (OnProductPurchaseComplete != null) OnProductPurchaseComplete(e.purchasedProduct, !_isRestoring);
            return PurchaseProcessingResult.Complete;
        }

        void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            if (OnProductPurchaseFailed != null) OnProductPurchaseFailed(product, reason);
        }
        #endregion
    }
}
