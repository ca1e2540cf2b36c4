/*
 * Runs a store tab where balls, game modes, wallpapers, themes and baskets are bought with points
 * or in-app purchases and then selected. Ownership, selection and the points balance all live in
 * the AppData singleton. This component reads and writes them and mirrors them onto
 * inspector-assigned item objects: child 0 holds the price text, child 1 marks the selection, and
 * child 3 is shown together with the price while an item is unowned. Each Button handler either
 * selects an owned item or runs a buy path, then redraws its category. Paid items only raise a
 * UnityEvent; ownership for them is granted in OnItemPurchased, and OnItemDataRecieved fills in
 * their localized prices.
 */
using System;
using UnityEngine;
using System.Linq;
using Telrolin.Game.Utils;
using Telrolin.Plugins.IAP;

namespace Telrolin.ArcadeMachine.UI
{
    public class TabStoreController : MonoBehaviour
    {
        #region Inspector

        public UnityEngine.UI.Text LabelPoints;

        /// <summary>
        /// The position of each entry in these lists is the index used for AppData's owned arrays,
        /// its selected index and the matching price array below. The refresh loops walk every list
        /// entry and index into those, so each list must be no longer than its AppData array and
        /// its price array.
        /// </summary>
        [Header("Balls")]
        [SerializeField] private GameObject[] _BallsList;

        [SerializeField] private GameObject[] _ModesList;
        [SerializeField] private GameObject[] _WallpapersList;
        [SerializeField] private GameObject[] _ThemesList;
        [SerializeField] private GameObject[] _BasketsList;
        public UnityEngine.UI.Button buttonRemoveAds;
        public UnityEngine.UI.Text labelRemoveAdsPrice;

        /// <summary>
        /// Prices are kept as text and parsed on purchase; an entry that does not parse (" " or "")
        /// costs 0 points. MarkBall skips writing an empty entry, so balls 9 and 10 keep the
        /// localized store price that OnItemDataRecieved wrote into their label.
        /// </summary>
        private string[] ballPointsArray = { " ", "3000", "3000", "3000", "7000", "3000", "3000", "3000", "5000", "", "" };
        private string[] modePointsArray = { " ", "10000", "15000", "" };
        private string[] wallpapersPointsArray = { "2000", "2000", "2000", "2000" };
        private string[] themesPointsArray = { " ", "15000", "15000", "15000" };
        /// <summary>
        /// Basket 1 has an empty price, so MarkBasket leaves its localized store price in place.
        /// </summary>
        private string[] basketsPointsArray = { " ", "" };

        /// <summary>
        /// These events only hand off coin and store purchase requests to whatever listeners the
        /// inspector wires up; none of them changes ownership here.
        /// </summary>
        public UnityEngine.Events.UnityEvent AddCoinsCalled;
        public UnityEngine.Events.UnityEvent CallPurchaseBaseball;
        public UnityEngine.Events.UnityEvent CallPurchaseTennis;
        public UnityEngine.Events.UnityEvent CallPurchase10Gamemode;
        public UnityEngine.Events.UnityEvent CallPurchase15Gamemode;
        public UnityEngine.Events.UnityEvent CallPurchaseLargeBasket;
        public UnityEngine.Events.UnityEvent CallPurchaseRemoveAds;
        #endregion

        #region MONO METHODS

        /// <summary>
        /// Redraws every time the tab becomes active, so points or items gained while it was hidden
        /// show up.
        /// </summary>
        void OnEnable()
        {
            RefreshView();
        }

        #endregion

        #region UI VIEW
        public void RefreshView()
        {
            RefreshPointsView();
            RefreshBallView();
            RefreshModeView();
            RefreshWallpaperView();
            RefreshThemeView();
            RefreshBasketView();

            // The button is only ever disabled here, never re-enabled, so while ads are not
            // removed it keeps the state the scene gave it.
            if (SingletonInstance<AppData>.Instance.AdIsRemoved())
            {
                DisableRemoveAdsButton();
            }
        }

        private void RefreshPointsView()
        {
            LabelPoints.text = SingletonInstance<AppData>.Instance.Points.ToString();
        }
        #endregion
        #region ACTIONS

        /// <summary>
        /// Follows the offer that the Buy methods open when points run short. AppData records the
        /// offer as owned, then every category is redrawn so the change shows.
        /// </summary>
        public void UnlockItemForOffer()
        {
            SingletonInstance<AppData>.Instance.SaveOfferAsOwned();
            RefreshView();
        }
        public void ButtonAddCoins()
        {
            ActionAddCoins();
        }

        private void ActionAddCoins()
        {

            AddCoinsCalled.Invoke();
        }

        #region BALLS
        /// <summary>
        /// Owned items are simply selected; unowned ones go through BuyBall, which may charge
        /// points, open an offer or request a store purchase.
        /// </summary>
        public void ButtonBuyBall(int index)
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            if (BallIsOwned(index))
            {
                SelectBall(index);
            }
            else
            {
                BuyBall(index);
            }
            RefreshBallView();
        }

        private bool BallIsOwned(int index)
        {
            return SingletonInstance<AppData>.Instance.OwnedBalls[index];
        }

        private void SelectBall(int index)
        {
            // The old indicator is cleared before the new one is set. When previousIndex equals
            // index, both lines touch the same child and it ends up active; swapping them would
            // leave it hidden.
            var previousIndex = SingletonInstance<AppData>.Instance.SelectedBall;
            SingletonInstance<AppData>.Instance.SelectedBall = index;

            _BallsList[previousIndex].transform.GetChild(1).gameObject.SetActive(false);
            _BallsList[index].transform.GetChild(1).gameObject.SetActive(true);
        }

        private void UnlockBall(int index)
        {
            // An owned item hides its price label (child 0) and child 3; MarkBall shows them
            // again.
            _BallsList[index].transform.GetChild(0).gameObject.SetActive(false);
            _BallsList[index].transform.GetChild(3).gameObject.SetActive(false);
        }

        private void MarkBall(int index)
        {
            string price = ballPointsArray[index];
            // An empty price leaves the existing label text alone, which preserves a store price
            // written by OnItemDataRecieved.
            if (price.Length > 0)
            {
                _BallsList[index].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = price;
            }

            _BallsList[index].transform.GetChild(0).gameObject.SetActive(true);
            _BallsList[index].transform.GetChild(3).gameObject.SetActive(true);
        }

        private void BuyBall(int index)
        {
            // Indices 0 to 8 cost points; 9 and 10 are store purchases. Example: with 3500 points,
            // ball 1 ("3000") is affordable, so 500 points remain, the ball is stored as owned and
            // becomes selected.
            if (index < 9)
            {
                // A failed parse leaves price at 0, so an unparsable entry makes the ball free.
                Int32.TryParse(ballPointsArray[index], out int price);
                if (SingletonInstance<AppData>.Instance.Points >= price)
                {
                    SingletonInstance<AppData>.Instance.Points -= price;
                    SingletonInstance<AppData>.Instance.MarkBallAsOwned(index);
                    SelectBall(index);
                }
                else
                {
                    // Too few points: AppData remembers this ball as the pending offer, which
                    // UnlockItemForOffer can later grant.
                    SingletonInstance<AppData>.Instance.MarkBallAsOffered(index);
                    UnityEngine.Object.FindObjectOfType<UIController>().ShowOffer();
                }
            }
            else if (SingletonInstance<InAppsController>.Instance.StoreIsInitialized)
            {
                // If the store is not initialized, the tap only redraws. Invoking the event just
                // requests the purchase; the ball becomes owned only when OnItemPurchased receives
                // its product id.
                if (index == 9)
                {
                    CallPurchaseBaseball.Invoke();
                }
                else if (index == 10)
                {
                    CallPurchaseTennis.Invoke();
                }
            }

            RefreshPointsView();
            RefreshBallView();
        }

        /// <summary>
        /// Grants the ball without touching points. OnItemPurchased uses it once the store confirms
        /// a purchase.
        /// </summary>
        private void BuyBallAndMark(int index)
        {
            SingletonInstance<AppData>.Instance.MarkBallAsOwned(index);
            SelectBall(index);
            RefreshBallView();
        }

        #endregion

        #region GAME MODES
        /// <summary>
        /// Same flow as ButtonBuyBall, applied to game modes.
        /// </summary>
        public void ButtonBuyMode(int index)
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            if (ModeIsOwned(index))
            {
                SelectMode(index);
            }
            else
            {
                BuyMode(index);
            }
            RefreshModeView();
        }

        private bool ModeIsOwned(int index)
        {
            return SingletonInstance<AppData>.Instance.OwnedModes[index];
        }

        private void SelectMode(int index)
        {
            var previousIndex = SingletonInstance<AppData>.Instance.SelectedMode;
            SingletonInstance<AppData>.Instance.SelectedMode = index;

            _ModesList[previousIndex].transform.GetChild(1).gameObject.SetActive(false);
            _ModesList[index].transform.GetChild(1).gameObject.SetActive(true);
        }

        private void UnlockMode(int index)
        {

            _ModesList[index].transform.GetChild(0).gameObject.SetActive(false);
            _ModesList[index].transform.GetChild(3).gameObject.SetActive(false);
        }

        private void MarkMode(int index)
        {
            if (modePointsArray[index].Length > 0)
            {
                _ModesList[index].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = modePointsArray[index];
            }
            _ModesList[index].transform.GetChild(0).gameObject.SetActive(true);
            _ModesList[index].transform.GetChild(3).gameObject.SetActive(true);
        }

        private void BuyMode(int index)
        {
            // Indices below 3 are bought with points, so mode 1 costs 10000. Higher indices are
            // requested from the store.
            int lastCoinsProductIndex = 3;
            if (index < lastCoinsProductIndex)
            {
                // As with balls, a price that fails to parse counts as 0.
                Int32.TryParse(modePointsArray[index], out int price);
                if (SingletonInstance<AppData>.Instance.Points >= price)
                {
                    SingletonInstance<AppData>.Instance.Points -= price;
                    SingletonInstance<AppData>.Instance.MarkModeAsOwned(index);
                    SelectMode(index);
                }
                else
                {
                    SingletonInstance<AppData>.Instance.MarkModeAsOffered(index);
                    UnityEngine.Object.FindObjectOfType<UIController>().ShowOffer();
                }
            }
            else if (SingletonInstance<InAppsController>.Instance.StoreIsInitialized)
            {
                if (index == 2)
                {
                    CallPurchase10Gamemode.Invoke();
                }
                else
                {
                    CallPurchase15Gamemode.Invoke();
                }
            }

            RefreshPointsView();
            RefreshModeView();
        }

        /// <summary>
        /// Grants a mode without charging points; this is the store-confirmation path used by
        /// OnItemPurchased.
        /// </summary>
        private void BuyModeAndMark(int index)
        {
            SingletonInstance<AppData>.Instance.MarkModeAsOwned(index);
            SelectMode(index);
            RefreshModeView();
        }
        #endregion

        #region WALLPAPERS
        /// <summary>
        /// Tapping an owned wallpaper does not select it. SelectWallpaper exports the image to the
        /// device gallery instead, so it can be saved again any number of times.
        /// </summary>
        public void ButtonBuyWallpaper(int index)
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            if (WallpaperIsOwned(index))
            {
                SelectWallpaper(index);
            }
            else
            {
                BuyWallpaper(index);
            }
            RefreshWallpaperView();
        }

        private bool WallpaperIsOwned(int index)
        {
            return SingletonInstance<AppData>.Instance.OwnedWallpapers[index];
        }

        private void SelectWallpaper(int index)
        {
            // Without gallery permission, nothing is saved. The permission is requested and the
            // user is told to tap again.
            if (NativeGallery.CheckPermission() == NativeGallery.Permission.Granted)
            {
                // For index 2 this loads the Resources asset "wallpapers/iphone5/wp_2"; that asset
                // must exist for every wallpaper index, or myTexture is null.
                string name = "iphone5/wp_"+index;
                Texture2D myTexture = Resources.Load("wallpapers/"+name, typeof(Texture2D)) as Texture2D;
                NativeGallery.SaveImageToGallery(myTexture.EncodeToPNG(), "BasketBall Telrolin", "Image", null);
                // The texture is unloaded once its PNG bytes have been handed to the gallery save.
                Resources.UnloadAsset(myTexture);

                UnityEngine.Object.FindObjectOfType<UIController>().ShowDialog("Wallpaper has been saved in your Camera Roll/Saved Photos");
            }
            else
            {
                NativeGallery.RequestPermission();
                UnityEngine.Object.FindObjectOfType<UIController>().ShowDialog("After you give permission, try again.");
            }
            
        }

        /// <summary>
        /// Passes the image bytes and name on to the external service controller; dataLength is not
        /// passed along.
        /// </summary>
        public void SaveWallpaperToLibrary(byte[] data, int dataLength, string name)
        {
            Debug.Log("SaveWallpaperToLibrary");
            SingletonInstance<Telrolin.Plugins.ExternalServices.ExternalServiceController>.Instance.SaveWallpaperToLibrary(data, name);
        }

        private void UnlockWallpaper(int index)
        {
            _WallpapersList[index].transform.GetChild(0).gameObject.SetActive(false);
            _WallpapersList[index].transform.GetChild(3).gameObject.SetActive(false);
        }

        /// <summary>
        /// Every wallpaper has a non-empty price, so the label always shows its points cost while
        /// unowned.
        /// </summary>
        private void MarkWallpaper(int index)
        {
            if (wallpapersPointsArray[index].Length > 0)
            {
                _WallpapersList[index].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = wallpapersPointsArray[index];
            }

            _WallpapersList[index].transform.GetChild(0).gameObject.SetActive(true);
            _WallpapersList[index].transform.GetChild(3).gameObject.SetActive(true);
        }

        /// <summary>
        /// All wallpapers cost points. A successful purchase saves the image to the gallery at once
        /// through SelectWallpaper.
        /// </summary>
        private void BuyWallpaper(int index)
        {
            Int32.TryParse(wallpapersPointsArray[index], out int price);
            if (SingletonInstance<AppData>.Instance.Points >= price)
            {
                SingletonInstance<AppData>.Instance.Points -= price;
                SingletonInstance<AppData>.Instance.MarkWallpaperAsOwned(index);
                SelectWallpaper(index);
            }
            else
            {
                SingletonInstance<AppData>.Instance.MarkWallpaperAsOffered(index);
                UnityEngine.Object.FindObjectOfType<UIController>().ShowOffer();
            }

            RefreshPointsView();
            RefreshWallpaperView();
        }

        /// <summary>
        /// Grants without charging points, then exports the image just as a purchase does.
        /// </summary>
        private void BuyWallpaperAndMark(int index)
        {
            SingletonInstance<AppData>.Instance.MarkWallpaperAsOwned(index);
            SelectWallpaper(index);
            RefreshWallpaperView();
        }
        #endregion

        #region THEMES
        /// <summary>
        /// Same owned-or-buy flow as the other categories. Themes are bought only with points.
        /// </summary>
        public void ButtonBuyTheme(int index)
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            if (ThemeIsOwned(index))
            {
                SelectTheme(index);
            }
            else
            {
                BuyTheme(index);
            }
            RefreshThemeView();
        }

        private bool ThemeIsOwned(int index)
        {
            return SingletonInstance<AppData>.Instance.OwnedThemes[index];
        }

        private void SelectTheme(int index)
        {
            var previousIndex = SingletonInstance<AppData>.Instance.SelectedTheme;
            SingletonInstance<AppData>.Instance.SelectedTheme = index;

            _ThemesList[previousIndex].transform.GetChild(1).gameObject.SetActive(false);
            _ThemesList[index].transform.GetChild(1).gameObject.SetActive(true);
        }

        private void UnlockTheme(int index)
        {
            _ThemesList[index].transform.GetChild(0).gameObject.SetActive(false);
            _ThemesList[index].transform.GetChild(3).gameObject.SetActive(false);
        }

        private void MarkTheme(int index)
        {
            if (themesPointsArray[index].Length > 0)
            {
                _ThemesList[index].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = themesPointsArray[index];
            }

            _ThemesList[index].transform.GetChild(0).gameObject.SetActive(true);
            _ThemesList[index].transform.GetChild(3).gameObject.SetActive(true);
        }

        private void BuyTheme(int index)
        {
            // Each non-zero theme costs 15000. Theme 0's " " price parses to 0.
            Int32.TryParse(themesPointsArray[index], out int price);
            if (SingletonInstance<AppData>.Instance.Points >= price)
            {
                SingletonInstance<AppData>.Instance.Points -= price;
                SingletonInstance<AppData>.Instance.MarkThemeAsOwned(index);
                SelectTheme(index);

            }
            else
            {
                SingletonInstance<AppData>.Instance.MarkThemeAsOffered(index);
                UnityEngine.Object.FindObjectOfType<UIController>().ShowOffer();
            }

            RefreshPointsView();
            RefreshThemeView();
        }

        /// <summary>
        /// Grants a theme without charging points and makes it the selected one.
        /// </summary>
        private void BuyThemeAndMark(int index)
        {
            SingletonInstance<AppData>.Instance.MarkThemeAsOwned(index);
            SelectTheme(index);
            RefreshThemeView();
        }
        #endregion

        #region BASKETS
        /// <summary>
        /// Unlike the other handlers, this one plays no click sound.
        /// </summary>
        public void ButtonBuyBasket(int index)
        {
            if (BasketIsOwned(index))
            {
                SelectBasket(index);
            }
            else
            {
                BuyBasket(index);
            }
            RefreshBasketView();
        }

        private bool BasketIsOwned(int index)
        {
            return SingletonInstance<AppData>.Instance.OwnedBasket[index];
        }

        private void SelectBasket(int index)
        {
            var previousIndex = SingletonInstance<AppData>.Instance.SelectedBasket;
            SingletonInstance<AppData>.Instance.SelectedBasket = index;

            _BasketsList[previousIndex].transform.GetChild(1).gameObject.SetActive(false);
            _BasketsList[index].transform.GetChild(1).gameObject.SetActive(true);
        }

        private void UnlockBasket(int index)
        {
            _BasketsList[index].transform.GetChild(0).gameObject.SetActive(false);
            _BasketsList[index].transform.GetChild(3).gameObject.SetActive(false);
        }

        private void MarkBasket(int index)
        {
            if (basketsPointsArray[index].Length > 0)
            {
                _BasketsList[index].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = basketsPointsArray[index];
            }

            _BasketsList[index].transform.GetChild(0).gameObject.SetActive(true);
            _BasketsList[index].transform.GetChild(3).gameObject.SetActive(true);
        }

        private void BuyBasket(int index)
        {
            // The index is not used: any unowned basket requests the large-basket store product.
            // The redraw happens only when the store is initialized.
            if (SingletonInstance<InAppsController>.Instance.StoreIsInitialized)
            {
                CallPurchaseLargeBasket.Invoke();
                RefreshPointsView();
                RefreshBasketView();
            }
        }

        /// <summary>
        /// Store-confirmation path for baskets; OnItemPurchased calls it with index 1.
        /// </summary>
        private void BuyBasketAndMark(int index)
        {
            SingletonInstance<AppData>.Instance.MarkBasketAsOwned(index);
            SelectBasket(index);
            RefreshBasketView();
        }

        #endregion

        #region IN APP

        /// <summary>
        /// Maps each confirmed store product id to the item index that BuyBall, BuyMode and
        /// BuyBasket requested it for. Ids that match nothing are ignored.
        /// </summary>
        public void OnItemPurchased(string id)
        {
            if (id == "inapp_6_baseball")
            {
                BuyBallAndMark(9);
            }
            else if (id == "inapp_7_tennis")
            {
                BuyBallAndMark(10);
            }
            else if (id == "inapp_8_10_balls")
            {
                BuyModeAndMark(2);
            }
            else if (id == "inapp_9_15_balls")
            {
                BuyModeAndMark(3);
            }
            else if (id == "inapp_10_basket")
            {
                BuyBasketAndMark(1);
            }

            // This check is separate from the chain above, but no id can match both.
            if (id == "inapp_11_removeads")
            {
                RemoveAds();
                // Asks components on this GameObject and its parents to run RepositionRects.
                SendMessageUpwards("RepositionRects", "");
            }
        }

        /// <summary>
        /// Writes localized store prices into the labels of the store-bought items. A product
        /// missing from the array leaves its label unchanged. Each alias must match the ids handled
        /// in OnItemPurchased.
        /// </summary>
        public void OnItemDataRecieved(ProductInfo[] products)
        {
            // One variable is reused for each lookup below.
            ProductInfo item = null;

            // Update Balls
            item = products.FirstOrDefault(p => p.Alias == "inapp_6_baseball");
            if (item != null)
            {
                _BallsList[9].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = item.LocalizedPrice;
            }

            item = products.FirstOrDefault(p => p.Alias == "inapp_7_tennis");
            if (item != null)
            {
                _BallsList[10].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = item.LocalizedPrice;
            }

            // Update Mode
            item = products.FirstOrDefault(p => p.Alias == "inapp_8_10_balls");
            if (item != null)
            {
                _ModesList[2].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = item.LocalizedPrice;
            }

            item = products.FirstOrDefault(p => p.Alias == "inapp_9_15_balls");
            if (item != null)
            {
                _ModesList[3].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = item.LocalizedPrice;
            }

            // Update Basket
            item = products.FirstOrDefault(p => p.Alias == "inapp_10_basket");
            if (item != null)
            {
                _BasketsList[1].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = item.LocalizedPrice;
            }

            // Update Remove Ad
            item = products.FirstOrDefault(p => p.Alias == "inapp_11_removeads");
            if (item != null)
            {
                labelRemoveAdsPrice.text = item.LocalizedPrice;
            }
        }

        /// <summary>
        /// Does nothing while the store is not initialized. Ads are removed only when
        /// OnItemPurchased receives the remove-ads id.
        /// </summary>
        public void BuyRemoveAds()
        {
            if (SingletonInstance<Telrolin.Plugins.IAP.InAppsController>.Instance.StoreIsInitialized)
            {
                CallPurchaseRemoveAds.Invoke();
            }
        }

        /// <summary>
        /// AppData records the removal first, so later RefreshView calls keep the button disabled.
        /// </summary>
        private void RemoveAds()
        {
            SingletonInstance<AppData>.Instance.RemoveAds();
            DisableRemoveAdsButton();
        }

        /// <summary>
        /// Replaces the price label with a fixed text; OnItemDataRecieved can overwrite it if
        /// product data arrives later.
        /// </summary>
        private void DisableRemoveAdsButton()
        {
            buttonRemoveAds.interactable = false;
            labelRemoveAdsPrice.text = "Ads removed";
        }

        #endregion

        #endregion

        #region REFRESH VIEWS
        /// <summary>
        /// Shows or hides each item's price and child 3 according to ownership. It then re-selects
        /// the stored ball, which, with previous and current equal, turns that indicator on.
        /// Indicators on other items are cleared only when SelectBall moves away from them.
        /// </summary>
        private void RefreshBallView()
        {
            for (int index = 0; index < _BallsList.Length; index++)
            {
                if (BallIsOwned(index))
                {
                    UnlockBall(index);
                }
                else
                {
                    MarkBall(index);
                }
            }

            SelectBall(SingletonInstance<AppData>.Instance.SelectedBall);
        }

        /// <summary>
        /// Mirrors RefreshBallView for modes, including the final re-select of the stored mode.
        /// </summary>
        private void RefreshModeView()
        {
            for (int index = 0; index < _ModesList.Length; index++)
            {
                if (ModeIsOwned(index))
                {
                    UnlockMode(index);
                }
                else
                {
                    MarkMode(index);
                }
            }

            SelectMode(SingletonInstance<AppData>.Instance.SelectedMode);
        }

        /// <summary>
        /// There is no select step here, because SelectWallpaper saves an image and shows a dialog.
        /// Calling it on every redraw would do that each time the tab opens.
        /// </summary>
        private void RefreshWallpaperView()
        {

            for (int index = 0; index < _WallpapersList.Length; index++)
            {
                if (WallpaperIsOwned(index))
                {
                    UnlockWallpaper(index);
                }
                else
                {
                    MarkWallpaper(index);
                }
            }
        }

        /// <summary>
        /// Mirrors RefreshBallView for themes, ending with the stored theme's indicator turned on.
        /// </summary>
        private void RefreshThemeView()
        {
            for (int index = 0; index < _ThemesList.Length; index++)
            {
                if (ThemeIsOwned(index))
                {
                    UnlockTheme(index);
                }
                else
                {
                    MarkTheme(index);
                }
            }

            SelectTheme(SingletonInstance<AppData>.Instance.SelectedTheme);
        }

        /// <summary>
        /// Mirrors RefreshBallView for baskets; SelectedBasket must be a valid index into
        /// _BasketsList.
        /// </summary>
        private void RefreshBasketView()
        {
            for (int index = 0; index < _BasketsList.Length; index++)
            {
                if (BasketIsOwned(index))
                {
                    UnlockBasket(index);
                }
                else
                {
                    MarkBasket(index);
                }
            }

            SelectBasket(SingletonInstance<AppData>.Instance.SelectedBasket);
        }
        #endregion
    }
}
