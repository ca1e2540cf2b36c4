/*
 * Runs the in-app store panel. On enable it subscribes to the InAppsController store events,
 * starts store initialization, and opens the items tab when the stored tab index is 2, otherwise
 * the store tab. Product data arrives through a callback that caches it and passes it to the store
 * and items tabs. Purchases look up products in that cache by alias, and completions map the store
 * id back to an alias. On disable it unsubscribes and deactivates all three tabs, unless the
 * application is quitting.
 */
using Telrolin.ArcadeMachine;
using Telrolin.Game.Utils;
using Telrolin.Plugins.IAP;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Telrolin.ArcadeMachine.UI
{
	public class StoreController : PanelView
	{
		public TabStoreController StoreTab;
		public TabObjectivesController ObjectivesTab;
		public TabItemsController ItemsTab;
		public UnityEngine.UI.Text TabTitle;

		public Sprite TabNormal;
		public Sprite TabActive;

		public Button[] Tabs;
		public UnityEvent ActionCloseCalled;

		public UnityEvent OnProductsRecieved;

		/// <summary>
		/// Filled only by the product-data callback; buying and purchase completion both search it.
		/// </summary>
		private ProductInfo[] _products;
		public RectTransform topRect;
		public RectTransform mainRect;
		public GameObject[] disableOnAndroid;

		/// <summary>
		/// Set on application quit so that OnDisable skips unsubscribing and changing tabs.
		/// </summary>
		private bool _skipDisable = false;

		void OnEnable()
		{
			SingletonInstance<InAppsController>.Instance.OnProductDataRecieved += Instance_OnProductDataRecieved;
			SingletonInstance<InAppsController>.Instance.OnStoreInitializeFailed += Instance_OnStoreInitializeFailed;
			SingletonInstance<InAppsController>.Instance.OnProductPurchaseComplete += Instance_OnProductPurchaseComplete;
			SingletonInstance<InAppsController>.Instance.OnProductPurchaseFailed += Instance_OnProductPurchaseFailed;
			SingletonInstance<InAppsController>.Instance.OnProductRestoreComplete += Instance_OnProductRestoreComplete;
			SingletonInstance<InAppsController>.Instance.OnProductRestoreFailed += Instance_OnProductRestoreFailed;

			SingletonInstance<InAppsController>.Instance.InitializeStore();

			if (this._tabIndex == 2)
			{
				this.ActionTabItems();
			}
			else
			{
				this.ActionTabStore();
			}

			// With ads removed, the main and top rects are moved to fixed layout values.
			if (AppData.Instance.AdIsRemoved())
			{
				RepositionRects(null);
			}

			for (int i = 0; i < disableOnAndroid.Length; i++)
			{
				disableOnAndroid[i].SetActive(false);
			}
		}

		public void RepositionRects(string target)
		{
			if (mainRect)
			{
				mainRect.anchoredPosition = new Vector2(0, 25f);
			}
			if (mainRect)
			{
				mainRect.sizeDelta = new Vector2(0, -365f);
			}
			if (topRect)
			{
				topRect.anchoredPosition = new Vector2(0, 155f);
			}
		}

		private void Instance_OnProductRestoreFailed()
		{
			FindObjectOfType<UIController>().HideLoading();
		}

		private void Instance_OnProductRestoreComplete()
		{
			FindObjectOfType<UIController>().ShowDialog("WOW, Your purchases were restored");
		}

		/// <summary>
		/// The loading overlay is hidden and the failure reason logged first; a cancel then gets
		/// its own message and every other reason a generic one.
		/// </summary>
		private void Instance_OnProductPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason reason)
		{
			FindObjectOfType<UIController>().HideLoading();

			Debug.Log("STORE ERROR: " + reason.ToString());
			if (reason == PurchaseFailureReason.UserCancelled)
			{
				FindObjectOfType<UIController>().ShowDialog("Eh, you have canceled purchase");
			}
			else
			{
				FindObjectOfType<UIController>().ShowDialog("Sorry, something went wrong");
			}
		}

		/// <summary>
		/// Maps the store id back to the product alias through the cached list and tells both tabs.
		/// When isPurchase is false, the loading overlay is hidden without the thanks dialog.
		/// </summary>
		private void Instance_OnProductPurchaseComplete(UnityEngine.Purchasing.Product purchasedProduct, bool isPurchase)
		{
			var product = _products.FirstOrDefault(p => p.Id == purchasedProduct.definition.id);
			if (product != null)
			{
				this.StoreTab.OnItemPurchased(product.Alias);
				this.ItemsTab.OnItemPurchased(product.Alias);
			}

			FindObjectOfType<UIController>().HideLoading();
			if (isPurchase)
			{
				FindObjectOfType<UIController>().ShowDialog("WOW, Thanks, your purchase was successful");
			}
		}

		private void Instance_OnStoreInitializeFailed()
		{
			FindObjectOfType<UIController>().HideLoading();
		}

		/// <summary>
		/// The cache is set before any notification, so code triggered by these notifications
		/// already sees the new products.
		/// </summary>
		private void Instance_OnProductDataRecieved(ProductInfo[] products)
		{
			this._products = products;
			this.OnProductsRecieved.Invoke();
			this.StoreTab.OnItemDataRecieved(products);
			this.ItemsTab.OnItemDataRecieved(products);
		}

		/// <summary>
		/// Deactivating all three tabs here means the next enable's tab action finds its tab
		/// inactive, sets the title and activates it again.
		/// </summary>
		void OnDisable()
		{
			if (_skipDisable) { return; }

			SingletonInstance<InAppsController>.Instance.OnProductDataRecieved -= Instance_OnProductDataRecieved;
			SingletonInstance<InAppsController>.Instance.OnStoreInitializeFailed -= Instance_OnStoreInitializeFailed;
			SingletonInstance<InAppsController>.Instance.OnProductPurchaseComplete -= Instance_OnProductPurchaseComplete;
			SingletonInstance<InAppsController>.Instance.OnProductPurchaseFailed -= Instance_OnProductPurchaseFailed;
			SingletonInstance<InAppsController>.Instance.OnProductRestoreComplete -= Instance_OnProductRestoreComplete;
			SingletonInstance<InAppsController>.Instance.OnProductRestoreFailed -= Instance_OnProductRestoreFailed;

			StoreTab.gameObject.SetActive(false);
			ItemsTab.gameObject.SetActive(false);
			ObjectivesTab.gameObject.SetActive(false);

		}

		/// <summary>
		/// Unity calls this before objects are disabled at shutdown, so the flag is in place when
		/// OnDisable runs.
		/// </summary>
		private void OnApplicationQuit()
		{
			_skipDisable = true;
		}

		public void TabStoreClick()
		{
			SingletonInstance<AudioController>.Instance.PlayButtonClick();
			ActionTabStore();
		}

		/// <summary>
		/// Tabs must hold at least three buttons, in the order store, objectives, items, and the
		/// three tab actions share this layout. The title and activation run only when the tab is
		/// not already active, so a repeated click changes only the sprites.
		/// </summary>
		void ActionTabStore()
		{
			this.ObjectivesTab.gameObject.SetActive(false);
			this.ItemsTab.gameObject.SetActive(false);

			this.Tabs[0].image.sprite = TabActive;
			this.Tabs[1].image.sprite = TabNormal;
			this.Tabs[2].image.sprite = TabNormal;

			if (!this.StoreTab.isActiveAndEnabled)
			{
				this.TabTitle.text = "Store";
				this.StoreTab.gameObject.SetActive(true);
			}
		}

		public void TabObjectivesClick()
		{
			SingletonInstance<AudioController>.Instance.PlayButtonClick();
			ActionTabObjectives();
		}

		void ActionTabObjectives()
		{
			this.StoreTab.gameObject.SetActive(false);
			this.ItemsTab.gameObject.SetActive(false);

			this.Tabs[0].image.sprite = TabNormal;
			this.Tabs[1].image.sprite = TabActive;
			this.Tabs[2].image.sprite = TabNormal;

			if (!this.ObjectivesTab.isActiveAndEnabled)
			{
				this.TabTitle.text = "Objectives";
				this.ObjectivesTab.gameObject.SetActive(true);
			}
		}

		public void TabItemsClick()
		{
			SingletonInstance<AudioController>.Instance.PlayButtonClick();
			ActionTabItems();
		}

		void ActionTabItems()
		{
			this.StoreTab.gameObject.SetActive(false);
			this.ObjectivesTab.gameObject.SetActive(false);

			this.Tabs[0].image.sprite = TabNormal;
			this.Tabs[1].image.sprite = TabNormal;
			this.Tabs[2].image.sprite = TabActive;

			if (!this.ItemsTab.isActiveAndEnabled)
			{
				this.TabTitle.text = "Points";
				this.ItemsTab.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Does nothing, not even the click sound, until the store is initialized. Otherwise it
		/// shows the loading overlay and purchases the product whose alias matches id, and the
		/// purchase outcome handlers hide the overlay.
		/// </summary>
		public void ButtonBuyInApp(string id)
		{

			if (!SingletonInstance<InAppsController>.Instance.StoreIsInitialized) { return; }

			SingletonInstance<AudioController>.Instance.PlayButtonClick();

			FindObjectOfType<UIController>().ShowLoading();
			var product = _products.FirstOrDefault(p => p.Alias == id);
			if (product != null)
			{
				SingletonInstance<InAppsController>.Instance.PurchaseProduct(product.Id);
			}
		}

		/// <summary>
		/// Unlike buying, restore shows no loading overlay and plays the click sound even when the
		/// store is not ready.
		/// </summary>
		public void ButtonRestore()
		{
			SingletonInstance<AudioController>.Instance.PlayButtonClick();
			if (SingletonInstance<InAppsController>.Instance.StoreIsInitialized)
			{
				SingletonInstance<InAppsController>.Instance.RestoreProducts();
			}
		}

		public void ButtonClose()
		{
			SingletonInstance<AudioController>.Instance.PlayButtonClick();
			ActionClose();
		}

		void ActionClose()
		{
			ActionCloseCalled.Invoke();
		}
	}
}
