/*
 * Drives the main menu scene through the EngineHost test host with scripted Do commands (clicks,
 * key presses, waits, loads), then checks game objects, AppData settings and the records and logs
 * the host collects. The constructor loads the menu and waits half a second before every test, so
 * each test starts from a settled menu. The three helpers look up active objects by name, the
 * single UIController and recorded text. The tests cover the menu buttons, moving between panels
 * with Escape as back, the order in which overlays take a back press, and the highscore panel's
 * scores, buttons and delayed interstitial.
 */
using System.Linq;
using Example;
using Telrolin.ArcadeMachine;
using Telrolin.ArcadeMachine.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The menu, its panels and back presses, and the menu's highscore panel.</summary>
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Runs before each test, because xUnit builds a fresh instance per test; the half-second
        /// wait lets the menu finish starting before any click.
        /// </summary>
        public MenuTests()
        {
            LoadMenu();
            Do("wait 0.5");
        }

        /// <summary>
        /// Counts an object as active only if it is active in the hierarchy, so an object enabled
        /// under an inactive parent counts as inactive; if several objects share the name, any one
        /// active object is enough.
        /// </summary>
        static bool Active(string name) => EngineHost.Objects.Any(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// Looked up again on each access rather than cached, so it still finds the controller
        /// after a scene reload.
        /// </summary>
        static UIController Ui => Object.FindObjectOfType<UIController>();

        /// <summary>
        /// Matches a substring of any record, so a short fragment such as the start of an ad record
        /// is enough.
        /// </summary>
        static bool Recorded(string text) => EngineHost.Records.Any(r => r.Contains(text));

        // ---- menu ----

        [Fact]
        public void SoundSwitchFlipsTheSettingItsSpriteAndTheMusic()
        {
            // Music plays from an AudioSource on the main camera; its volume shows whether sound
            // is on, 0 when off and 0.7 when on.
            AudioSource music = Camera.main.GetComponent<AudioSource>();
            // Each click toggles the setting, so the second click must bring the flag, the sprite
            // and the volume back to their starting values.
            Do("click ButtonSound");
            Assert.False(AppData.Instance.SoundIsOn);
            Assert.Equal("sound_off", Find<Image>("ButtonSound").sprite.name);
            Assert.Equal(0f, music.volume);
            Do("click ButtonSound");
            Assert.True(AppData.Instance.SoundIsOn);
            Assert.Equal("sound_on", Find<Image>("ButtonSound").sprite.name);
            Assert.Equal(0.7f, music.volume);
        }

        [Fact]
        public void PlaySwapsInTheModeButtonsAfterTheirAnimationAndCloseSwapsBack()
        {
            // Half a second into the swap the Play button must still be visible, which shows that
            // the mode buttons replace it only after the animation and not on the click.
            Do("click ButtonPlay", "wait 0.5");
            Assert.True(Active("ButtonPlay"));
            Do("wait 0.5");
            Assert.False(Active("ButtonPlay"));
            Assert.True(Active("ButtonArcade"));
            // Waiting a full second covers the reverse animation before the buttons are checked.
            Do("click ButtonCloseModes", "wait 1");
            Assert.True(Active("ButtonPlay"));
            Assert.False(Active("ButtonArcade"));
        }

        /// <summary>
        /// Each mode button sets one combination of the two challenge flags: arcade clears both,
        /// thirty seconds sets only the one-level flag, and moving basket sets both.
        /// </summary>
        [Theory]
        [InlineData("ButtonArcade", false, false)]
        [InlineData("Button30Seconds", true, false)]
        [InlineData("ButtonMovingBasket", true, true)]
        public void ModeButtonsSetTheChallengeFlagsAndLoadTheGame(string button, bool oneLevel, bool movingBasket)
        {
            // The one-second wait lets the mode buttons become active before one of them is
            // clicked.
            Do("click ButtonPlay", "wait 1", "click " + button);
            Assert.Equal("Game_2", EngineHost.ActiveScene);
            Assert.Equal(oneLevel, AppData.Instance.ChallangeOneLevel);
            Assert.Equal(movingBasket, AppData.Instance.ChallangeMovingBasket);
        }

        /// <summary>
        /// On a desktop player the native call only shows up in the logs, and on Android it shows
        /// up as a record; searching both lists at once lets one assertion serve both rows.
        /// </summary>
        [Theory]
        [InlineData(RuntimePlatform.LinuxPlayer, "NATIVE CALL: OpenMoreApps")]
        [InlineData(RuntimePlatform.Android, "android: com.telrolin.natives.ExternalServiceProvider.OpenMoreApps()")]
        public void MoreAppsReachesThePlatformsExternalService(RuntimePlatform platform, string call)
        {
            EngineHost.Platform = platform;
            Do("click ButtonMore");
            Assert.Contains(call, EngineHost.Logs.Concat(EngineHost.Records));
        }

        [Fact]
        public void MenuShowsTheBannerAndEscapeOnItQuits()
        {
            // Assert.Single needs exactly one matching record, so a second banner shown by the
            // menu would also fail the test.
            Assert.Single(EngineHost.Records, r => r.StartsWith("ads: banner") && r.Contains("shown"));
            // With no panel open, Escape on the menu asks the application to quit.
            Do("key Escape");
            Assert.True(EngineHost.QuitRequested);
        }

        // ---- panels ----

        [Fact]
        public void StoreOpensWithItsShowAnimationAndBackReturnsToTheMenu()
        {
            Do("click ButtonStore", "wait 0.5");
            StoreController store = Find<StoreController>("StorePanel");
            Assert.True(store.IsActivated);
            // The first Escape is used by the open store: it fires the Hide trigger and hides the
            // panel root without quitting. Only the second Escape, with nothing open, quits.
            Do("key Escape", "wait 0.5");
            Assert.Contains("Hide", store.Animator.Triggers);
            Assert.False(store.IsActivated);
            Assert.False(Active("StorePanelRoot"));
            Assert.False(EngineHost.QuitRequested);
            Do("key Escape");
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void BackFromAPanelReturnsToThePreviousPanel()
        {
            // Opening the store from the highscore panel hides the highscore panel, and closing
            // the store shows it again, so panels return to the one that opened them.
            Do("click ButtonHighscore", "wait 0.5", "click ButtonHighscoreStore", "wait 0.5");
            Assert.False(Active("HighscorePanelRoot"));
            Assert.True(Active("StorePanel"));
            Do("click ButtonCloseStore", "wait 0.5");
            Assert.False(Active("StorePanelRoot"));
            Assert.True(Find<HighscoreController>("HighscorePanel").IsActivated);
            Do("click ButtonHighscoreClose", "wait 0.5");
            // Once both panels are closed nothing is left open, so the next Escape reaches the
            // menu and quits.
            Assert.False(Active("HighscorePanelRoot") || Active("StorePanelRoot"));
            Do("key Escape");
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void LoadingViewOfferWallAndDialogTakeTheBackPressFirst()
        {
            Do("click ButtonStore", "wait 0.5");
            // ShowLoading is called directly. The loading view must take the Escape so that the
            // store behind it stays open.
            Ui.ShowLoading();
            Do("key Escape", "wait 0.5");
            Assert.True(Active("LoadingView"));
            Assert.True(Active("StorePanel"));
            Ui.HideLoading();
            // After these two clicks the offer wall and the dialog are both visible at once.
            Do("click ButtonRestore", "click ButtonBuy_Ball_1");
            Assert.True(Ui.OfferWall.IsVisible && Ui.DialogWall.IsVisible);
            // Escape closes one overlay at a time: first the offer wall, then the dialog, and the
            // store stays open after both.
            Do("key Escape");
            Assert.False(Ui.OfferWall.IsVisible);
            Assert.True(Ui.DialogWall.IsVisible);
            Do("key Escape", "wait 0.5");
            Assert.False(Ui.DialogWall.IsVisible);
            Assert.True(Active("StorePanel"));
        }

        // ---- highscore panel (menu) ----

        [Fact]
        public void HighscoreShowsTheBestScoreTheRankedTopScoresAndALateInterstitial()
        {
            // The best score and the two leaderboard entries are set before the menu signs in; the
            // two-second wait lets sign-in finish before the panel opens.
            AppData.Instance.Highscore = 420;
            Social.HostAddScore(GPGSIds.leaderboard_basketball_machine, "ann", "Ann", 300);
            Social.HostAddScore(GPGSIds.leaderboard_basketball_machine, "bo", "Bo", 900);
            Do("wait 2", "click ButtonHighscore", "wait 0.5");
            Assert.Equal("420", Find<Text>("HighscoreLabel").text);
            Transform rows = Program.Find("ScoresContainer").transform;
            // Joins a row's three text cells, in child order, into one string such as "1 Bo 900".
            string Row(int i) => string.Join(" ", Enumerable.Range(0, 3).Select(c => rows.GetChild(i).GetChild(c).GetComponent<Text>().text));
            Assert.Equal(2, rows.childCount);
            // Rows are ranked by score, highest first, whatever order the scores were added in, so
            // Bo's 900 comes before Ann's 300.
            Assert.Equal("1 Bo 900", Row(0));
            Assert.Equal("2 Ann 300", Row(1));
            Assert.False(Active("ScoresLoading"));
            // The interstitial must not have opened half a second after the panel was clicked, and
            // must have opened 1.5 s later, two seconds after the click.
            Assert.False(Recorded("open, audio volume"));
            Do("wait 1.5");
            Assert.True(Recorded("open, audio volume"));
        }

        [Fact]
        public void TopScoresShowTheErrorViewWhenSignInIsRefused()
        {
            // When sign-in is refused, the scores list ends on its error view instead of staying
            // on the loading view.
            Social.SignInSucceeds = false;
            Do("wait 2", "click ButtonHighscore", "wait 0.5");
            Assert.True(Active("ScoresError"));
            Assert.False(Active("ScoresLoading"));
        }

        [Fact]
        public void HighscoreButtonsReachLeaderboardShareCloseAndTheStoreTabs()
        {
            AppData.Instance.Highscore = 420;
            Do("click ButtonHighscore", "wait 0.5", "click ButtonHighscoreLeaderboard", "click ButtonHighscoreShare");
            Assert.True(Recorded("social: leaderboard UI shown"));
            // The share call must carry the score 420 as its first argument, followed by a path
            // that ends with the share image file.
            Assert.Contains(EngineHost.Logs, l => l.StartsWith("NATIVE CALL: OpenShareView 420 ") && l.EndsWith("shareimage.png"));
            Do("click ButtonHighscoreClose", "wait 0.5");
            Assert.False(Active("HighscorePanelRoot"));
            // The add-points and store buttons both open the store panel, each on its own tab. The
            // store has to be closed in between, because while it is open it hides the highscore
            // panel.
            Do("click ButtonHighscore", "wait 0.5", "click ButtonHighscoreAddPoints", "wait 0.5");
            Assert.True(Active("TabPoints"));
            Do("click ButtonCloseStore", "wait 0.5", "click ButtonHighscoreStore", "wait 0.5");
            Assert.True(Active("TabStore"));
        }
    }
}
