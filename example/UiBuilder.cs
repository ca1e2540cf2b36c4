// The UI canvas of Menu_2 and Game_2: the UIController with its panels, dialogs, offer wall and
// loading view, as the scene files hold them.
//
// Buttons (names for the host's `click NAME`):
//   both scenes  store: ButtonTabStore, ButtonTabObjectives, ButtonTabPoints, ButtonCloseStore, ButtonRestore,
//                  ButtonAddCoins, ButtonBuy_Ball_0..10, ButtonBuy_Mode_0..3, ButtonBuy_Wallpaper_0..3,
//                  ButtonBuy_Theme_0..3, ButtonBuy_Basket_0..1, ButtonRemoveAds,
//                  ButtonBuy_Points_1..5 (inapp_1..inapp_5), ButtonWatchVideo,
//                  ButtonRateUs, ButtonLikeUs (objective rows, from their prefabs)
//                offer wall: ButtonOfferPoints, ButtonOfferLike, ButtonOfferClose; dialog: ButtonDialogOk
//   Menu_2       menu (MenuScene adds ButtonHouseAd): ButtonPlay, ButtonStore, ButtonHighscore, ButtonMore,
//                  ButtonSound; after Play: ButtonArcade, Button30Seconds, ButtonMovingBasket, ButtonCloseModes
//                highscore: ButtonHighscoreLeaderboard, ButtonHighscoreShare, ButtonHighscoreAddPoints,
//                  ButtonHighscoreStore, ButtonHighscoreClose
//   Game_2       ButtonPause; pause: ButtonResume, ButtonRestart, ButtonExit;
//                challenge pause: ButtonChallengeResume, ButtonChallengeRestart, ButtonChallengeExit;
//                game over: ButtonGameOverLeaderboard, ButtonGameOverShare, ButtonGameOverAddPoints,
//                  ButtonGameOverStore, ButtonGameOverRestart, ButtonGameOverClose
using Telrolin.ArcadeMachine.UI;
using Telrolin.ArcadeMachine.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The panel builders run in dependency order: BuildStore must run before BuildOfferWall,
    /// because the offer wall's listeners reach store.ObjectivesTab and store.StoreTab.
    /// </summary>
    public static class UiBuilder
    {
        /// <summary>
        /// Thirty-one titles; each objectives tab receives its own copy, so a tab that changes its
        /// array leaves this shared list and the other scene's tab untouched.
        /// </summary>
        static readonly string[] ObjectiveTitles =
        {
            "Rate us", "Like us on Facebook",
            "100 point shooter", "500 point shooter", "1000 point shooter", "5000 point shooter",
            "10000 point shooter", "20000 point shooter", "50000 point shooter", "100000 point shooter",
            "5 in a row shooter", "10 in a row shooter", "20 in a row shooter", "30 in a row shooter", "50 in a row shooter",
            "Double shoot", "40 shots on level 1", "50 shots on level 2", "40 shots on level 3", "40 shots on level 4",
            "Unlock wallpaper 1", "Unlock wallpaper 2", "Unlock wallpaper 3", "Unlock wallpaper 4",
            "Unlock 3 different balls", "Unlock 5 different balls", "Unlock 10 different balls",
            "Bank shot", "Unlock theme 1", "Unlock theme 2", "Unlock theme 3"
        };

        /// <summary>
        /// The canvas "Canvas" with the UIController. Menu (isIngame false): Panels 0 menu, 1 store,
        /// 2 highscore. Game (isIngame true): Panels 1 store, 3 pause, 4 game over, 5 challenge pause,
        /// and the pause button; UIController.OnPauseGameCalled/OnResumeGameCalled are left for the
        /// game scene to wire. Every panel sits under its own root ("...Root", inactive but the menu's).
        /// </summary>
        public static UIController Build(bool isIngame)
        {
            GameObject canvas = SceneKit.Ui("Canvas");
            SceneKit.Add<CanvasScaler>(canvas);
            UIController ui = SceneKit.Add<UIController>(canvas);
            ui.IsIngame = isIngame;
            // Six slots, with some left null in each mode. The menu scene fills 0, 1 and 2, and
            // the game scene fills 1, 3, 4 and 5.
            ui.Panels = new PanelView[6];

            if (!isIngame)
            {
                // Only the menu scene gets the menu, and it is the one panel whose root starts
                // active.
                ui.Panels[0] = BuildMenu(canvas.transform, ui);
            }
            // The store is built in both modes and kept in a local, because the offer wall below
            // wires its listeners to the store and its tabs.
            StoreController store = BuildStore(canvas.transform, ui);
            ui.Panels[1] = store;
            if (isIngame)
            {
                // Pause and challenge pause share one builder; only the name prefix differs, so
                // the buttons stay unique, for example ButtonResume and ButtonChallengeResume.
                ui.Panels[3] = BuildPause("PausePanel", "Button", canvas.transform, ui);
                // Game over reuses the highscore builder with fromGameOver true, which shows the
                // score and points labels and adds a Restart button.
                ui.Panels[4] = BuildHighscore("GameOverPanel", "ButtonGameOver", true, canvas.transform, ui);
                ui.Panels[5] = BuildPause("ChallengePausePanel", "ButtonChallenge", canvas.transform, ui);

                // The pause button sits directly on the canvas, not under a panel root, so hiding
                // a panel's root never hides it.
                ui.pauseButton = SceneKit.MakeButton("ButtonPause", canvas.transform, ui.ButtonPauseGame);
                // The game turns it on once the handler has swung in.
                ui.pauseButton.interactable = false;
            }
            else
            {
                ui.Panels[2] = BuildHighscore("HighscorePanel", "ButtonHighscore", false, canvas.transform, ui);
            }

            ui.OfferWall = BuildOfferWall(canvas.transform, ui, store);
            ui.DialogWall = BuildDialogWall(canvas.transform);

            // The loading view starts inactive, with its text as a child.
            ui.LoadingView = SceneKit.Ui("LoadingView", canvas.transform, false);
            SceneKit.MakeText("LoadingText", ui.LoadingView.transform, "Loading...");
            return ui;
        }

        // ---- panels ----

        /// <summary>
        /// A panel object under its own root, with its Animator and PanelAnimEventHandler: the show
        /// clip (played on activation or the Show trigger) ends with PanelShowDone, the hide clip
        /// (trigger Hide) with PanelHideDone, which also turns the root off.
        /// </summary>
        static T MakePanel<T>(string name, Transform canvas, bool rootActive = false) where T : PanelView
        {
            // The root starts inactive unless rootActive is set, while the panel object inside it
            // is created active, so turning the root on is what activates the panel.
            GameObject root = SceneKit.Ui(name + "Root", canvas, rootActive);
            GameObject g = SceneKit.Ui(name, root.transform);
            T panel = SceneKit.Add<T>(g);
            Animator animator = SceneKit.Add<Animator>(g);
            animator.OnActivation("PanelShowDone");
            animator.OnTrigger("Show", "PanelShowDone");
            animator.OnTrigger("Hide", "PanelHideDone");
            panel.Animator = animator;
            PanelAnimEventHandler events = SceneKit.Add<PanelAnimEventHandler>(g);
            // The lambdas capture panel and root, so each panel's handler reaches only its own
            // pair.
            events.OnPanelShow.AddListener(() => panel.PanelStateChanged(true));
            // This listener is registered before the root is turned off, and UnityEvent runs
            // runtime listeners in the order they were added, so the panel hears the state change
            // before its root goes inactive.
            events.OnPanelHide.AddListener(() => panel.PanelStateChanged(false));
            events.OnPanelHide.AddListener(() => root.SetActive(false));
            return panel;
        }

        static MenuController BuildMenu(Transform canvas, UIController ui)
        {
            // rootActive is true here, so the menu is showing as soon as the scene is built.
            MenuController menu = MakePanel<MenuController>("MenuPanel", canvas, true);
            menu.SoundOn = SceneKit.Blank("sound_on");
            menu.SoundOff = SceneKit.Blank("sound_off");
            menu.EntryPoint = menu.transform;

            // The first button group starts active with its own Animator; the second group below
            // starts inactive and holds the mode buttons under their own Animator.
            GameObject buttons1 = SceneKit.Ui("MenuButton1", menu.transform);
            SceneKit.Add<Animator>(buttons1);
            SceneKit.MakeButton("ButtonPlay", buttons1.transform, menu.ButtonPlay);
            SceneKit.MakeButton("ButtonStore", buttons1.transform, menu.ButtonStore);
            SceneKit.MakeButton("ButtonHighscore", buttons1.transform, menu.ButtonHighscore);
            SceneKit.MakeButton("ButtonMore", buttons1.transform, menu.ButtonMore);
            menu.SoundSwitch = SceneKit.MakeButton("ButtonSound", buttons1.transform, menu.ButtonSoundswitch).image;
            menu.MenuButton1 = buttons1;

            GameObject buttons2 = SceneKit.Ui("MenuButton2", menu.transform, false);
            GameObject modes = SceneKit.Ui("ModeButtons", buttons2.transform);
            SceneKit.Add<Animator>(modes);
            SceneKit.MakeButton("ButtonArcade", modes.transform, menu.ButtonArcadeMode);
            // The 30-seconds and moving-basket buttons call UIController directly with true, while
            // Arcade goes through menu.ButtonArcadeMode.
            SceneKit.MakeButton("Button30Seconds", modes.transform, () => ui.ButtonStartGameOneChallange(true));
            SceneKit.MakeButton("ButtonMovingBasket", modes.transform, () => ui.ButtonStartGameMovingBasket(true));
            SceneKit.MakeButton("ButtonCloseModes", modes.transform, menu.ButtonCloseModes);
            menu.MenuButton2 = buttons2;

            // The menu raises events and UIController answers them; the store opens with argument
            // 0, the same value the highscore panel's Store button passes.
            menu.OnPlayCalled.AddListener(ui.ButtonStartGame);
            menu.OnStoreCalled.AddListener(() => ui.ActionStoreCalled(0));
            menu.OnHighscoreCalled.AddListener(ui.ActionHighscoreCalled);
            return menu;
        }

        static StoreController BuildStore(Transform canvas, UIController ui)
        {
            StoreController store = MakePanel<StoreController>("StorePanel", canvas);
            store.TabNormal = SceneKit.Blank("tab_normal");
            store.TabActive = SceneKit.Blank("tab_active");

            GameObject top = SceneKit.Ui("Top", store.transform);
            // These casts cannot fail, because Ui always creates its objects with a RectTransform.
            store.topRect = (RectTransform)top.transform;
            store.TabTitle = SceneKit.MakeText("TabTitle", top.transform, "Store");
            SceneKit.MakeButton("ButtonCloseStore", top.transform, store.ButtonClose);
            // The tab order is Store, Objectives, Points; the Points button calls TabItemsClick,
            // so the Points tab is the one built by BuildItemsTab.
            store.Tabs = new[]
            {
                SceneKit.MakeButton("ButtonTabStore", top.transform, store.TabStoreClick),
                SceneKit.MakeButton("ButtonTabObjectives", top.transform, store.TabObjectivesClick),
                SceneKit.MakeButton("ButtonTabPoints", top.transform, store.TabItemsClick),
            };
            SceneKit.MakeButton("ButtonRestore", top.transform, store.ButtonRestore);

            GameObject main = SceneKit.Ui("Main", store.transform);
            store.mainRect = (RectTransform)main.transform;
            store.StoreTab = BuildStoreTab(main.transform, store);
            store.ObjectivesTab = BuildObjectivesTab(main.transform);
            store.ItemsTab = BuildItemsTab(main.transform, store);

            // Closing the store hands control back to UIController.OnButtonBack, which the offer
            // wall's close button also uses.
            store.ActionCloseCalled.AddListener(ui.OnButtonBack);
            return store;
        }

        static TabStoreController BuildStoreTab(Transform parent, StoreController store)
        {
            GameObject g = SceneKit.Ui("TabStore", parent, false);
            TabStoreController tab = SceneKit.Add<TabStoreController>(g);
            tab.LabelPoints = SceneKit.MakeText("LabelPoints", g.transform);
            SceneKit.MakeButton("ButtonAddCoins", g.transform, tab.ButtonAddCoins);

            // The item lists go into private fields by name. A name that matches no field makes
            // GetField return null, and the call then throws. The counts give Ball_0..10,
            // Mode_0..3, Wallpaper_0..3, Theme_0..3 and Basket_0..1.
            SceneKit.SetField(tab, "_BallsList", StoreItems("Ball", 11, g.transform, tab.ButtonBuyBall));
            SceneKit.SetField(tab, "_ModesList", StoreItems("Mode", 4, g.transform, tab.ButtonBuyMode));
            SceneKit.SetField(tab, "_WallpapersList", StoreItems("Wallpaper", 4, g.transform, tab.ButtonBuyWallpaper));
            SceneKit.SetField(tab, "_ThemesList", StoreItems("Theme", 4, g.transform, tab.ButtonBuyTheme));
            SceneKit.SetField(tab, "_BasketsList", StoreItems("Basket", 2, g.transform, tab.ButtonBuyBasket));

            tab.buttonRemoveAds = SceneKit.MakeButton("ButtonRemoveAds", g.transform, tab.BuyRemoveAds);
            // The remove-ads price label is a child of its button, like the per-item price labels.
            tab.labelRemoveAdsPrice = SceneKit.MakeText("Price_RemoveAds", tab.buttonRemoveAds.transform);

            // Add Coins on the store tab switches the store to its Points tab.
            tab.AddCoinsCalled.AddListener(store.TabItemsClick);
            // Each purchase event maps to one fixed in-app alias, passed unchanged to
            // store.ButtonBuyInApp.
            tab.CallPurchaseBaseball.AddListener(() => store.ButtonBuyInApp("inapp_6_baseball"));
            tab.CallPurchaseTennis.AddListener(() => store.ButtonBuyInApp("inapp_7_tennis"));
            tab.CallPurchase10Gamemode.AddListener(() => store.ButtonBuyInApp("inapp_8_10_balls"));
            tab.CallPurchase15Gamemode.AddListener(() => store.ButtonBuyInApp("inapp_9_15_balls"));
            tab.CallPurchaseLargeBasket.AddListener(() => store.ButtonBuyInApp("inapp_10_basket"));
            tab.CallPurchaseRemoveAds.AddListener(() => store.ButtonBuyInApp("inapp_11_removeads"));
            return tab;
        }

        /// <summary>
        /// Store items "ButtonBuy_KIND_i" with the children the tab reads: 0 the price label, 1 the
        /// selection marker, 2 the icon, 3 the lock overlay.
        /// </summary>
        static GameObject[] StoreItems(string kind, int count, Transform parent, UnityAction<int> buy)
        {
            // Each kind gets its own container, named with an added s, for example Balls or Modes.
            GameObject list = SceneKit.Ui(kind + "s", parent);
            var items = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                // The copy is needed because a for loop shares one variable across all iterations;
                // without it every lambda would see the final value, and all eleven ball buttons
                // would call buy(11).
                int index = i;
                Button item = SceneKit.MakeButton("ButtonBuy_" + kind + "_" + i, list.transform, () => buy(index));
                SceneKit.MakeText("Price_" + kind + "_" + i, item.transform);
                // The children are created in the order the tab reads them by index; the Selected
                // marker starts off. An icon sprite is named, for example, ball_3.
                SceneKit.Ui("Selected", item.transform, false);
                SceneKit.Add<Image>(SceneKit.Ui("Icon", item.transform)).sprite = SceneKit.Blank(kind.ToLower() + "_" + i);
                SceneKit.Add<Image>(SceneKit.Ui("Lock", item.transform)).sprite = SceneKit.Blank("lock");
                items[i] = item.gameObject;
            }
            return items;
        }

        static TabObjectivesController BuildObjectivesTab(Transform parent)
        {
            GameObject g = SceneKit.Ui("TabObjectives", parent, false);
            TabObjectivesController tab = SceneKit.Add<TabObjectivesController>(g);
            // Cloned, so this tab owns its array rather than the shared static one.
            tab.ObjectivesIds = (string[])ObjectiveTitles.Clone();
            tab.BonusPercentageLabel = SceneKit.MakeText("BonusPercentage", g.transform);
            GameObject container = SceneKit.Ui("ObjectivesContainer", g.transform);
            SceneKit.Add<ContentClearer>(container);
            tab.ObjectivesContainer = container.transform;
            return tab;
        }

        static TabItemsController BuildItemsTab(Transform parent, StoreController store)
        {
            GameObject g = SceneKit.Ui("TabPoints", parent, false);
            TabItemsController tab = SceneKit.Add<TabItemsController>(g);
            tab.PointsLabel = SceneKit.MakeText("LabelPoints", g.transform);
            // Five grant amounts, matching the count of the five in-app buttons made below.
            tab.PointsToGrant = new[] { 3000, 10000, 25000, 60000, 150000 };
            tab.PointToGrantOnVideo = 150;
            tab.InAppButtons = new Button[5];
            for (int i = 0; i < 5; i++)
            {
                // Declared inside the loop body, so each lambda captures its own alias, from
                // inapp_1 through inapp_5.
                string alias = "inapp_" + (i + 1);
                tab.InAppButtons[i] = SceneKit.MakeButton("ButtonBuy_Points_" + (i + 1), g.transform, () => store.ButtonBuyInApp(alias));
                SceneKit.MakeText("Price_Points_" + (i + 1), tab.InAppButtons[i].transform);
            }
            SceneKit.MakeButton("ButtonWatchVideo", g.transform, tab.WatchAwardedVideo);
            return tab;
        }

        /// <summary>The menu's highscore panel, or the game-over panel (fromGameOver).</summary>
        static HighscoreController BuildHighscore(string name, string buttons, bool fromGameOver, Transform canvas, UIController ui)
        {
            HighscoreController panel = MakePanel<HighscoreController>(name, canvas);
            panel.IsFromGameOver = fromGameOver;
            panel.interstialTime = 1.75f;

            GameObject top = SceneKit.Ui("Top", panel.transform);
            panel.topRect = (RectTransform)top.transform;
            panel.HighscoreLabel = SceneKit.MakeText("HighscoreLabel", top.transform);
            // The score and points labels are active only in the game-over variant; the menu's
            // highscore panel has them but keeps them hidden.
            panel.ScoreLabel = SceneKit.MakeText("ScoreLabel", top.transform, "", fromGameOver);
            panel.PointsLabel = SceneKit.MakeText("PointsLabel", top.transform, "", fromGameOver);

            GameObject main = SceneKit.Ui("Main", panel.transform);
            panel.mainRect = (RectTransform)main.transform;
            panel.ScoresContainer = SceneKit.Ui("ScoresContainer", main.transform).transform;
            // The loading and error views start inactive.
            panel.LoadingView = SceneKit.Ui("ScoresLoading", main.transform, false);
            SceneKit.MakeText("ScoresLoadingText", panel.LoadingView.transform, "Loading...");
            panel.ErrorView = SceneKit.Ui("ScoresError", main.transform, false);
            SceneKit.MakeText("ScoresErrorText", panel.ErrorView.transform, "Could not load the scores");

            SceneKit.MakeButton(buttons + "Leaderboard", panel.transform, panel.ButtonOpenLeaderboard);
            // Share receives true from the menu's highscore panel and false from game over.
            SceneKit.MakeButton(buttons + "Share", panel.transform, () => panel.ButtonShare(!fromGameOver));
            SceneKit.MakeButton(buttons + "AddPoints", panel.transform, panel.ButtonAddPoints);
            SceneKit.MakeButton(buttons + "Store", panel.transform, panel.ButtonOpenStore);
            // Only the game-over variant gets Restart; the ActionRestartCalled wiring below exists
            // in both variants.
            if (fromGameOver)
            {
                SceneKit.MakeButton(buttons + "Restart", panel.transform, panel.ButtonRestart);
            }
            SceneKit.MakeButton(buttons + "Close", panel.transform, panel.ButtonClose);

            panel.ActionCloseCalled.AddListener(ui.OnButtonBack);
            panel.ActionRestartCalled.AddListener(ui.ButtonRestartGame);
            panel.ActionStoreCalled.AddListener(() => ui.ActionStoreCalled(0));
            // Add Points opens the store just like the Store button does, but passes 2 instead of
            // 0.
            panel.ActionAddPointsCalled.AddListener(() => ui.ActionStoreCalled(2));
            return panel;
        }

        static PauseController BuildPause(string name, string buttons, Transform canvas, UIController ui)
        {
            PauseController panel = MakePanel<PauseController>(name, canvas);
            // The pause panels hold a title and three buttons, and each button's event is routed
            // to the matching UIController method.
            SceneKit.MakeText("Title", panel.transform, "Pause");
            SceneKit.MakeButton(buttons + "Resume", panel.transform, panel.ButtonResume);
            SceneKit.MakeButton(buttons + "Restart", panel.transform, panel.ButtonRestart);
            SceneKit.MakeButton(buttons + "Exit", panel.transform, panel.ButtonExit);
            panel.OnResumeCalled.AddListener(ui.ButtonResumeGame);
            panel.OnRestartCalled.AddListener(ui.ButtonRestartGame);
            panel.OnExitCalled.AddListener(ui.ButtonQuitGame);
            return panel;
        }

        // ---- dialogs ----

        /// <summary>
        /// Short of points: the first choice opens the Points tab, the second (off once the like-us
        /// achievement is unlocked) opens the Facebook page and unlocks the offered item.
        /// </summary>
        static DialogController BuildOfferWall(Transform canvas, UIController ui, StoreController store)
        {
            // The offer wall is a plain dialog under its own inactive root, with no PanelView or
            // Animator; its close button goes through UIController.OnButtonBack.
            GameObject root = SceneKit.Ui("OfferWallRoot", canvas, false);
            GameObject g = SceneKit.Ui("OfferWall", root.transform);
            DialogController dialog = SceneKit.Add<DialogController>(g);
            dialog.Content = SceneKit.MakeText("Content", g.transform,
                "Not enough points! Get more points, or like us on Facebook and get this item for free.");
            SceneKit.MakeButton("ButtonOfferPoints", g.transform, dialog.ButtonFirst);
            // Only the second button is kept on the dialog; the other two are reached only through
            // their listeners.
            dialog.SecondButton = SceneKit.MakeButton("ButtonOfferLike", g.transform, dialog.ButtonSecond);
            SceneKit.MakeButton("ButtonOfferClose", g.transform, ui.OnButtonBack);
            dialog.OnFirstChoice.AddListener(store.TabItemsClick);
            // The second choice runs two listeners in order: the objectives tab's page-and-unlock
            // first, then the store tab's item unlock. Both tabs must already be assigned, so this
            // has to run after BuildStore; otherwise reading the null tab throws while the
            // listener is being made.
            dialog.OnSecondChoice.AddListener(store.ObjectivesTab.OpenFBPageAndUnlock);
            dialog.OnSecondChoice.AddListener(store.StoreTab.UnlockItemForOffer);
            return dialog;
        }

        static DialogController BuildDialogWall(Transform canvas)
        {
            // The dialog wall has a single OK button and starts with empty content text.
            GameObject root = SceneKit.Ui("DialogWallRoot", canvas, false);
            GameObject g = SceneKit.Ui("DialogWall", root.transform);
            DialogController dialog = SceneKit.Add<DialogController>(g);
            dialog.Content = SceneKit.MakeText("Content", g.transform);
            SceneKit.MakeButton("ButtonDialogOk", g.transform, dialog.ButtonFirst);
            return dialog;
        }
    }
}
