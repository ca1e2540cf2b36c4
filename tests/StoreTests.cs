/*
 * Drives the menu's store through scripted Do commands (clicks and waits). It then checks AppData
 * fields, UI texts, achievement state and the EngineHost record log. Most tests begin with
 * OpenStore. Some set flags on the fake purchasing and ads classes, and where they do so matters:
 * StoreAvailable, DeclineReason and the price table are set before the store opens, while
 * NextPurchasePays is set just before the buying click. The helpers look up live scene objects on
 * every access, so they always read the current state. Purchase outcomes are detected only through
 * records prefixed "purchasing:".
 */
using System.IO;
using System.Linq;
using Example;
using GoogleMobileAds.Api;
using Telrolin.ArcadeMachine;
using Telrolin.ArcadeMachine.UI;
using Telrolin.Plugins.Achievements;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The store tab, in-app purchases, the points tab, the objectives tab and their rules.</summary>
    public class StoreTests : GameTest
    {
        /// <summary>The menu with the player's points, then the store on its Store tab.</summary>
        static void OpenStore(int points = 0)
        {
            // Points are written after the menu has loaded and settled and before the store opens.
            // After OpenStore(100) the points label reads "100".
            LoadMenu();
            Do("wait 0.5");
            AppData.Instance.Points = points;
            Do("click ButtonStore", "wait 0.5");
        }

        static AppData Data => AppData.Instance;

        /// <summary>
        /// FindObjectOfType runs on every access, so the controller is whatever instance is
        /// currently in the scene.
        /// </summary>
        static UIController Ui => Object.FindObjectOfType<UIController>();

        /// <summary>
        /// Null when the dialog wall is hidden. This lets tests use Assert.Null(Dialog) to prove no
        /// dialog appeared.
        /// </summary>
        static string Dialog => Ui.DialogWall.IsVisible ? Ui.DialogWall.Content.text : null;

        /// <summary>
        /// Matches by name across all tracked objects; an object under an inactive parent counts as
        /// inactive.
        /// </summary>
        static bool Active(string name) => EngineHost.Objects.Any(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// Reads activeSelf on the button's fourth child, which serves as the lock marker, so a
        /// parent's state does not affect the result.
        /// </summary>
        static bool Locked(string item) => Program.Find(item).transform.GetChild(3).gameObject.activeSelf;

        /// <summary>
        /// The second child of a store button is its selection marker.
        /// </summary>
        static bool Selected(string item) => Program.Find(item).transform.GetChild(1).gameObject.activeSelf;

        static bool Unlocked(int achievement) => AchievementsController.Instance.AchievementIsUnlocked(achievement);

        /// <summary>
        /// In the objectives tests the row index equals the achievement id: row 10 for achievement
        /// 10, rows 0 and 1 for rate and like.
        /// </summary>
        static bool RowUnlocked(int row) => Program.Find("ObjectivesContainer").transform.GetChild(row).GetChild(1).GetChild(1).gameObject.activeSelf;

        /// <summary>
        /// True once any purchase attempt ended as paid or declined. Tests use it to show that no
        /// purchase was attempted.
        /// </summary>
        static bool Purchased => EngineHost.Records.Any(r => r.StartsWith("purchasing: paid") || r.StartsWith("purchasing: declined"));

        // ---- store tab ----

        [Fact]
        public void BuyingABallWithEnoughPointsTakesThemOwnsAndSelectsIt()
        {
            // Starts with 5000 points; ball 1 costs 3000, so 2000 must remain. Ball 0 starts owned
            // and selected.
            OpenStore(5000);
            Assert.Equal("3000", Find<Text>("Price_Ball_1").text);
            Assert.True(Locked("ButtonBuy_Ball_1"));
            Assert.True(Selected("ButtonBuy_Ball_0") && !Locked("ButtonBuy_Ball_0"));
            Do("click ButtonBuy_Ball_1");
            Assert.Equal(2000, Data.Points);
            Assert.Equal("2000", Find<Text>("LabelPoints").text);
            Assert.True(Data.OwnedBalls[1]);
            Assert.Equal(1, Data.SelectedBall);
            Assert.True(Selected("ButtonBuy_Ball_1") && !Locked("ButtonBuy_Ball_1"));
            Assert.False(Selected("ButtonBuy_Ball_0"));
        }

        [Fact]
        public void ABoughtThemeUnlocksItsAchievementAndAddsOnePercent()
        {
            // 20000 − 5000 means theme 1 costs 15000.
            OpenStore(20000);
            Do("click ButtonBuy_Theme_1");
            Assert.Equal((5000, 1), (Data.Points, Data.SelectedTheme));
            Assert.True(Unlocked(28));
            Assert.Equal(1, Data.BonusPercentage);
        }

        [Fact]
        public void ABoughtWallpaperIsSavedToTheGalleryOnceItsPermissionIsGiven()
        {
            // 2500 − 500 means wallpaper 2 costs 2000.
            OpenStore(2500);
            Do("click ButtonBuy_Wallpaper_2");
            Assert.Equal(500, Data.Points);
            Assert.True(Data.OwnedWallpapers[2] && Unlocked(22));
            Assert.Equal(1, Data.BonusPercentage);
            // The first click buys the item and requests gallery permission, but nothing is
            // written yet; the dialog asks for a retry.
            Assert.Contains("gallery: permission granted", EngineHost.Records);
            Assert.Equal("After you give permission, try again.", Dialog);
            string saved = Path.Combine(DataPath, "BasketBall Telrolin", "Image.png");
            Assert.False(File.Exists(saved));
            // The second click on an owned wallpaper saves the image. Unchanged points and bonus
            // show it is not charged again.
            Do("click ButtonDialogOk", "click ButtonBuy_Wallpaper_2");
            Assert.True(File.Exists(saved));
            Assert.Equal("Wallpaper has been saved in your Camera Roll/Saved Photos", Dialog);
            Assert.Equal((500, 1), (Data.Points, Data.BonusPercentage));
        }

        [Fact]
        public void ThreeFiveAndEightBallsEachUnlockTheirAchievementAndAddTheBonusOnce()
        {
            OpenStore(100000);
            // Buys balls 1 to 8 in turn and records the bonus after each purchase. Ball 0 is
            // already owned, so buying balls 2, 4 and 7 brings the count to 3, 5 and 8 owned.
            // Those are the steps where the bonus rises.
            int[] bonus = Enumerable.Range(1, 8).Select(i => { Do("click ButtonBuy_Ball_" + i); return Data.BonusPercentage; }).ToArray();
            Assert.Equal(new[] { 0, 1, 1, 2, 2, 2, 3, 3 }, bonus);
            Assert.True(Unlocked(24) && Unlocked(25) && Unlocked(26));
        }

        [Fact]
        public void ShortOfPointsTheOfferWallOpensAndLikingUsUnlocksTheOfferedItem()
        {
            // 100 points cannot cover theme 2, so the offer wall opens instead and no points are
            // spent.
            OpenStore(100);
            Do("click ButtonBuy_Theme_2");
            Assert.True(Ui.OfferWall.IsVisible);
            Assert.True(Find<Button>("ButtonOfferLike").interactable);
            Assert.Equal(100, Data.Points);
            // Liking opens the page, grants theme 2, unlocks achievement 1 and adds 1% without
            // spending any points.
            Do("click ButtonOfferLike");
            Assert.False(Ui.OfferWall.IsVisible);
            Assert.Contains("OpenURL: https://www.facebook.com/examplestudiogames/", EngineHost.Records);
            Assert.True(Data.OwnedThemes[2] && !Locked("ButtonBuy_Theme_2"));
            Assert.True(Unlocked(1));
            Assert.Equal((100, 1), (Data.Points, Data.BonusPercentage));
            // Once liked, the wall only offers points.
            Do("click ButtonBuy_Ball_1");
            // After the first like, the like button stays disabled for later offers.
            Assert.False(Find<Button>("ButtonOfferLike").interactable);
            // The points option only switches to the points tab; ball 1 stays unowned.
            Do("click ButtonOfferPoints");
            Assert.True(Active("TabPoints"));
            Assert.False(Data.OwnedBalls[1]);
        }

        [Fact]
        public void AnItemPricedBlankIsFree()
        {
            OpenStore(0);
            // Ownership of mode 0 is cleared so the click goes through buying. With zero points
            // and a blank price it still succeeds, and no offer wall appears.
            Data.OwnedModes[0] = false;
            Do("click ButtonBuy_Mode_0");
            Assert.True(Data.OwnedModes[0]);
            Assert.False(Ui.OfferWall.IsVisible);
            Assert.Equal(0, Data.Points);
        }

        [Fact]
        public void OwnedItemsAreSelectedWithoutPayingOrAnOffer()
        {
            // The preference keys are written before the menu loads, and the store treats all four
            // items as owned. Basket 1 is otherwise store-only, so Purchased staying false shows
            // no purchase was attempted.
            foreach (string key in new[] { "boughtball_4", "gamemodeisavailable_1", "theme_2", "large_basket" }) PlayerPrefs.SetInt(key, 1);
            OpenStore(0);
            Do("click ButtonBuy_Ball_4", "click ButtonBuy_Mode_1", "click ButtonBuy_Theme_2", "click ButtonBuy_Basket_1");
            Assert.Equal((4, 1, 2, 1), (Data.SelectedBall, Data.SelectedMode, Data.SelectedTheme, Data.SelectedBasket));
            Assert.True(Selected("ButtonBuy_Basket_1") && !Selected("ButtonBuy_Basket_0"));
            Assert.False(Ui.OfferWall.IsVisible);
            Assert.False(Purchased);
        }

        [Theory]
        [InlineData("ButtonBuy_Ball_9", "inapp_6_baseball")]
        [InlineData("ButtonBuy_Ball_10", "inapp_7_tennis")]
        [InlineData("ButtonBuy_Mode_3", "inapp_9_15_balls")]
        [InlineData("ButtonBuy_Basket_1", "inapp_10_basket")]
        [InlineData("ButtonRemoveAds", "inapp_11_removeads")]
        public void StoreOnlyItemsGoToThePurchaseWhateverThePoints(string button, string product)
        {
            // Even a million points does not buy these items: each click reaches purchasing, which
            // declines with PaymentDeclined unless told otherwise, and the points stay untouched.
            OpenStore(1000000);
            Do("click " + button);
            Assert.Contains("purchasing: declined " + product + ": PaymentDeclined", EngineHost.Records);
            Assert.Equal(1000000, Data.Points);
        }

        // ---- in-app purchases ----

        [Fact]
        public void OpeningTheStoreInitializesItAndPutsTheStorePricesOnTheButtons()
        {
            // Store prices are set before the menu loads. Purchasing stays untouched until the
            // store is opened, and only then initializes and copies these strings onto the
            // buttons.
            UnityPurchasing.Prices["inapp_7_tennis"] = "1,99 €";
            UnityPurchasing.Prices["inapp_11_removeads"] = "2,99 €";
            UnityPurchasing.Prices["inapp_3"] = "4,99 €";
            LoadMenu();
            Do("wait 0.5");
            Assert.DoesNotContain(EngineHost.Records, r => r.StartsWith("purchasing:"));
            Do("click ButtonStore", "wait 0.5");
            Assert.Contains("purchasing: store initialized with 11 products", EngineHost.Records);
            Assert.Equal("1,99 €", Find<Text>("Price_Ball_10").text);
            Assert.Equal("2,99 €", Find<Text>("Price_RemoveAds").text);
            Do("click ButtonTabPoints");
            Assert.Equal("4,99 €", Find<Text>("Price_Points_3").text);
        }

        [Fact]
        public void APaidPurchaseGrantsTheItemAndThanks()
        {
            OpenStore();
            // Set after OpenStore and just before the click, so only this purchase pays.
            UnityPurchasing.NextPurchasePays = true;
            Do("click ButtonBuy_Ball_10");
            Assert.Contains("purchasing: paid inapp_7_tennis", EngineHost.Records);
            Assert.True(Data.OwnedBalls[10]);
            Assert.Equal(10, Data.SelectedBall);
            Assert.False(Locked("ButtonBuy_Ball_10"));
            Assert.Equal("WOW, Thanks, your purchase was successful", Dialog);
            // The loading view must be hidden again once the purchase completes.
            Assert.False(Active("LoadingView"));
        }

        [Fact]
        public void APaidAdRemovalDestroysTheAdsAndMovesTheLayoutUp()
        {
            OpenStore();
            UnityPurchasing.NextPurchasePays = true;
            Do("click ButtonRemoveAds");
            Assert.True(Data.AdIsRemoved());
            // The ads manager instance is destroyed along with the banner.
            Assert.True(AdsManager.instance == null);
            Assert.Contains(EngineHost.Records, r => r.StartsWith("ads: banner") && r.EndsWith("destroyed"));
            Assert.False(Find<Button>("ButtonRemoveAds").interactable);
            Assert.Equal("Ads removed", Find<Text>("Price_RemoveAds").text);
            StoreController store = Find<StoreController>("StorePanel");
            // The store's top and main panels are moved to y 155 and y 25.
            Assert.Equal(new Vector2(0, 155f), store.topRect.anchoredPosition);
            Assert.Equal(new Vector2(0, 25f), store.mainRect.anchoredPosition);
        }

        [Theory]
        [InlineData(PurchaseFailureReason.PaymentDeclined, "Sorry, something went wrong")]
        [InlineData(PurchaseFailureReason.UserCancelled, "Eh, you have canceled purchase")]
        public void AFailedPurchaseGrantsNothingAndShowsItsDialog(PurchaseFailureReason reason, string dialog)
        {
            // Set before OpenStore; the store is already initialized with this decline reason when
            // the click arrives.
            UnityPurchasing.DeclineReason = reason;
            OpenStore();
            Do("click ButtonBuy_Basket_1");
            Assert.False(Data.OwnedBasket[1]);
            Assert.Equal(dialog, Dialog);
            Assert.False(Active("LoadingView"));
        }

        [Fact]
        public void RestoreShowsItsDialog()
        {
            OpenStore();
            Do("click ButtonRestore");
            // Even with nothing to restore, the success dialog is shown.
            Assert.Contains("purchasing: restore: nothing to restore", EngineHost.Records);
            Assert.Equal("WOW, Your purchases were restored", Dialog);
        }

        [Fact]
        public void BuyingBeforeTheStoreIsReadyDoesNothing()
        {
            // Set before opening so store initialization fails. Every purchase, restore and
            // point-pack click afterwards must then log nothing, show no loading view or dialog,
            // and leave the points alone.
            UnityPurchasing.StoreAvailable = false;
            OpenStore(1000000);
            Do("click ButtonBuy_Ball_9", "click ButtonBuy_Basket_1", "click ButtonRemoveAds", "click ButtonRestore",
               "click ButtonTabPoints", "click ButtonBuy_Points_1");
            Assert.Contains("purchasing: store unavailable", EngineHost.Records);
            Assert.False(Purchased);
            Assert.False(Active("LoadingView"));
            Assert.Null(Dialog);
            Assert.Equal(1000000, Data.Points);
        }

        // ---- points tab ----

        [Fact]
        public void APaidPointPackAddsItsPoints()
        {
            OpenStore(100);
            Do("click ButtonTabPoints");
            Assert.Equal("100", Find<Text>("LabelPoints").text);
            UnityPurchasing.NextPurchasePays = true;
            // Pack 2 adds 10000 points: 100 becomes 10100, and the label is refreshed too.
            Do("click ButtonBuy_Points_2");
            Assert.Equal(10100, Data.Points);
            Assert.Equal("10100", Find<Text>("LabelPoints").text);
        }

        [Theory]
        [InlineData(true, true, 150, "Thanks, you recieved 150 points")]
        [InlineData(false, true, 0, "Eh, No video is available")]
        [InlineData(true, false, 0, "You must watch video to the end")]
        public void ARewardedVideoGrantsPointsOnlyWhenWatchedToTheEnd(bool fill, bool toTheEnd, int points, string dialog)
        {
            // No fill means no video and no reward. A video stopped early also grants nothing;
            // only a full watch adds 150 points.
            MobileAds.Fill = fill;
            RewardedAd.WatchToEnd = toTheEnd;
            OpenStore(100);
            Do("click ButtonTabPoints", "click ButtonWatchVideo");
            Assert.Equal(100 + points, Data.Points);
            Assert.Equal((100 + points).ToString(), Find<Text>("LabelPoints").text);
            Assert.Equal(dialog, Dialog);
        }

        // ---- objectives tab ----

        [Fact]
        public void ObjectivesShowARowPerAchievementLockedOrUnlockedAndTheBonus()
        {
            OpenStore();
            // Achievement 10 and a bonus of 3 are set before the tab opens. In this test and the
            // rate/like test, the label shows twice BonusPercentage (3 → "6 %", 1 → "2 %").
            AchievementsController.Instance.UnlockAchievement(10);
            Data.BonusPercentage = 3;
            Do("click ButtonTabObjectives", "wait 0.5");
            Transform rows = Program.Find("ObjectivesContainer").transform;
            Assert.Equal(31, rows.childCount);
            Assert.Equal("5 in a row shooter", rows.GetChild(10).GetChild(0).GetComponent<Text>().text);
            Assert.True(RowUnlocked(10));
            Assert.False(RowUnlocked(11));
            Assert.Equal("6 %", Find<Text>("BonusPercentage").text);
            // Leaving the tab and coming back must not add rows; the count stays at 31.
            Do("click ButtonTabStore", "click ButtonTabObjectives", "wait 0.5");
            Assert.Equal(31, rows.childCount);
        }

        [Theory]
        [InlineData("ButtonRateUs", 0, "market://details?id=com.examplestudio.BasketBallMachine")]
        [InlineData("ButtonLikeUs", 1, "https://www.facebook.com/examplestudiogames/")]
        public void RateUsAndLikeUsOpenTheirPageAndTheFirstTimeUnlockWithOnePercent(string button, int achievement, string url)
        {
            OpenStore();
            // Clicks the button twice. The page opens both times, but the achievement and the 1%
            // bonus are granted only once.
            Do("click ButtonTabObjectives", "wait 0.5", "click " + button, "wait 0.5", "click " + button, "wait 0.5");
            Assert.Equal(2, EngineHost.Records.Count(r => r == "OpenURL: " + url));
            Assert.True(Unlocked(achievement) && RowUnlocked(achievement));
            Assert.Equal(1, Data.BonusPercentage);
            Assert.Equal("2 %", Find<Text>("BonusPercentage").text);
        }
    }
}
