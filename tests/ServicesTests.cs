/*
 * Tests the game's outside services from inside the running game: achievements, interstitial,
 * banner and rewarded ads, the house ad, challenge messages from the native layer, sharing and
 * screenshots, game services and the payment menu. Most tests load the menu, drive it with Do, and
 * look for expected lines in the host's records and logs; the ad unit constants and JSON offers at
 * the top supply the expected text. Native messages are simulated with "message" commands that
 * name a game object and a method. MenuWithOffers delivers the offers one step after the menu
 * loads, and Rows and ScoresError read the highscore panel's list and error view directly.
 */
using System.IO;
using System.Linq;
using RalvoTo.Games.HouseAd;
using Telrolin.ArcadeMachine;
using Telrolin.ArcadeMachine.UI;
using Telrolin.Game.Utils;
using Telrolin.Plugins.Achievements;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ScreenCapture = Telrolin.ArcadeMachine.ScreenCapture;

namespace Tests
{
    /// <summary>Achievements, ads, house ad, challenges, share, game services, Facebook pay.</summary>
    public class ServicesTests : GameTest
    {
        const string Board = GPGSIds.leaderboard_basketball_machine;
        /// <summary>
        /// Ad records start with the ad kind and unit id, followed by an event such as loaded, open
        /// or shown, so these strings are matched as substrings.
        /// </summary>
        const string Interstitial = "interstitial ca-app-pub-3940256099942544/1033173712";
        const string Rewarded = "rewarded ca-app-pub-3940256099942544/5224354917";
        const string Banner = "banner ca-app-pub-3940256099942544/6300978111";
        /// <summary>
        /// House ad offers in the shape the server sends them. Title, VideoUrl and DroidUrl come
        /// back as the label text, the played video and the store page id.
        /// </summary>
        const string Bowling = "{\"Title\":\"Bowling\",\"VideoUrl\":\"v.mp4\",\"DroidUrl\":\"com.x.bowling\"}";
        const string Darts = "{\"Title\":\"Darts\",\"VideoUrl\":\"d.mp4\",\"DroidUrl\":\"com.x.darts\"}";

        /// <summary>The menu, past AppData's promo (1 s).</summary>
        static void Menu()
        {
            LoadMenu();
            EngineHost.Wait(1.1f);
        }

        static bool Recorded(string text) => EngineHost.Records.Any(r => r.Contains(text));
        static int Count(string text) => EngineHost.Records.Count(r => r.Contains(text));

        /// <summary>
        /// Builds the set_OfferContent message, whose offers and thresholds are parallel JSON
        /// arrays.
        /// </summary>
        static void Offers(string offers, string percentage) =>
            Do("message HouseAdController set_OfferContent {\"Offers\":[" + offers + "],\"Percentage\":[" + percentage + "]}");

        /// <summary>The menu, with the offers handed over by the server just after the house ad started.</summary>
        static void MenuWithOffers(string offers = Bowling, string percentage = "1.0")
        {
            LoadMenu();
            // One step lets the house ad start before its offers arrive.
            EngineHost.Step();
            Offers(offers, percentage);
        }

        static HouseAdController HouseAd => Find<HouseAdController>("HouseAdController");
        static float Music => Camera.main.GetComponent<AudioSource>().volume;
        static DialogController Dialog => UIController.instance.DialogWall;

        static string[] Rows(string panel)
        {
            Transform list = Find<HighscoreController>(panel).ScoresContainer;
            // Each row reads as its three cells joined by spaces, for example "1 Ann 500".
            return Enumerable.Range(0, list.childCount).Select(list.GetChild)
                .Select(r => string.Join(" ", Enumerable.Range(0, 3).Select(k => r.GetChild(k).GetComponent<Text>().text))).ToArray();
        }

        static bool ScoresError(string panel) => Find<HighscoreController>(panel).ErrorView.activeSelf;

        // ---- 14 achievements ----

        [Fact]
        public void AchievementUnlockPersistsAndIsReportedNativelyWithItsGooglePlayId()
        {
            // On Android the unlock goes through the native game service, carrying the
            // achievement's id.
            EngineHost.Platform = RuntimePlatform.Android;
            Menu();
            Do("click ButtonStore", "wait 1", "click ButtonTabObjectives", "wait 1", "click ButtonRateUs", "wait 1");
            Assert.Contains("android: com.telrolin.natives.GameServiceProvider.UnlockAchievement(\"" + GPGSIds.achievement_rate_us + "\")", EngineHost.Records);

            // Restarts on the same data folder, so achievement 0 stays unlocked only if it was
            // saved; achievement 1 was never earned.
            Assert.Empty(EngineHost.Exceptions);
            EngineHost.Reset(DataPath);
            Example.Scenes.RegisterAll();
            Menu();
            Assert.True(AchievementsController.Instance.AchievementIsUnlocked(0));
            Assert.False(AchievementsController.Instance.AchievementIsUnlocked(1));
        }

        // ---- 15 ads ----

        [Fact]
        public void InterstitialShowsAfterItsDelayMutedThenReloads()
        {
            Menu();
            // The interstitial is loaded once at start and loaded again after it has been shown.
            Assert.Equal(1, Count(Interstitial + " loaded"));
            Do("click ButtonHighscore", "wait 1.5");
            Assert.False(Recorded(Interstitial + " open"));
            Do("wait 0.5");
            // Opens two seconds after the panel click with the audio volume at 0; afterwards the
            // listener volume is back at 1.
            Assert.True(Recorded(Interstitial + " open, audio volume 0"));
            Assert.Equal(2, Count(Interstitial + " loaded"));
            Assert.Equal(1f, AudioListener.volume);
        }

        [Fact]
        public void OneBannerAndARewardedVideoLoadedShownAndReloaded()
        {
            Menu();
            // The rewarded video opens muted and is loaded again after it is shown. Later the
            // banner is shown only once, even across a second menu load.
            Do("click ButtonStore", "wait 1", "click ButtonTabPoints", "wait 1", "click ButtonWatchVideo");
            Assert.True(Recorded(Rewarded + " open, audio volume 0"));
            Assert.Equal(2, Count(Rewarded + " loaded"));
            Assert.Equal(1f, AudioListener.volume);

            Do("click ButtonCloseStore", "wait 1", "load Menu_2", "wait 1");
            Assert.Equal(1, Count(Banner + " shown"));
        }

        [Fact]
        public void NoAdShowsAfterAdsAreRemoved()
        {
            // Seeds the raw key this test uses to mark ads as removed, then goes through every
            // path that could show an ad: banner and promo, the highscore interstitial, a whole
            // game and its exit, and the rewarded video.
            PlayerPrefs.SetInt("remadused", 1);
            MenuWithOffers();
            Do("wait 2", "click ButtonHighscore", "wait 3", "click ButtonHighscoreClose", "wait 1");
            Do("load Game_2", "wait 8", "click ButtonPause", "wait 0.5", "click ButtonExit", "wait 2");
            Do("click ButtonStore", "wait 1", "click ButtonTabPoints", "wait 1", "click ButtonWatchVideo");

            Assert.False(Recorded("shown"));
            Assert.False(Recorded(" open"));
            Assert.False(Recorded("video:"));
            // With no rewarded video, the button falls back to a dialog saying none is available.
            Assert.Equal("Eh, No video is available", Dialog.Content.text);
        }

        [Fact]
        public void DebugButtonOpensTheMediationTestSuite()
        {
            Menu();
            // The button is found among the host's drawn items and clicked by its label.
            Assert.Contains("button: Open Test Suit", EngineHost.Drawn);
            Do("click Open Test Suit", "wait 0.1");
            Assert.Equal(1, Count("ads: mediation test suite opened"));
        }

        // ---- 16 house ad ----

        [Fact]
        public void PromoPlaysTheOfferOneSecondAfterStart()
        {
            MenuWithOffers();
            // The promo appears between 0.5 and 1.1 s after the offers arrive. When it does, its
            // video plays, the analytics event is logged and the music is muted.
            Do("wait 0.5");
            Assert.False(HouseAd.OfferWall.activeSelf);
            Do("wait 0.6");
            Assert.True(HouseAd.OfferWall.activeSelf);
            Assert.Equal("Bowling", HouseAd.LabelTitle.text);
            Assert.True(Recorded("video: HouseAdController plays v.mp4"));
            Assert.True(Recorded("analytics: Promo {Offer=Bowling}"));
            Assert.Equal(0f, Music);
        }

        [Fact]
        public void PlayOpensTheOffersStorePageAndCloses()
        {
            MenuWithOffers();
            Do("wait 1.5", "click ButtonHouseAdPlay");
            // Play opens the store page built from DroidUrl, logs its analytics event, hides the
            // wall and sets the music back to 0.7.
            Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=com.x.bowling", EngineHost.Records);
            Assert.True(Recorded("analytics: Promo {Play=Bowling}"));
            Assert.False(HouseAd.OfferWall.activeSelf);
            Assert.Equal(0.7f, Music);
        }

        [Fact]
        public void CloseHidesTheWallAndStopsTheVideo()
        {
            MenuWithOffers();
            // Close hides the wall and stops the video without opening any page.
            Do("wait 1.5", "click ButtonHouseAdClose");
            Assert.False(HouseAd.OfferWall.activeSelf);
            Assert.False(HouseAd.Video.isPlaying);
            Assert.False(Recorded("OpenURL"));
            Assert.Equal(0.7f, Music);
        }

        [Fact]
        public void OfflineTapRaisesTheConnectionProblem()
        {
            Menu();
            Offers(Bowling, "1.0");
            // With no network, tapping the house ad shows a connection dialog and plays no video.
            EngineHost.Reachability = NetworkReachability.NotReachable;
            Do("click ButtonHouseAd");
            Assert.True(Dialog.IsVisible);
            Assert.Equal("Eh, there is a problem with your internet connection", Dialog.Content.text);
            Assert.False(Recorded("video:"));
        }

        [Fact]
        public void OfferIsPickedByTheFirstThresholdReachedAndThenKept()
        {
            Menu();
            // With one threshold of -1.0 no offer is picked. With thresholds 0.0 and 1.0 the
            // second offer, Darts, is picked, and it is kept: offering only Bowling afterwards
            // still plays Darts on the next tap.
            Offers(Bowling, "-1.0");
            Do("click ButtonHouseAd");
            Assert.False(Recorded("video:"));

            Offers(Bowling + "," + Darts, "0.0,1.0");
            Do("click ButtonHouseAd");
            Assert.Equal("Darts", HouseAd.LabelTitle.text);

            Offers(Bowling, "1.0");
            Do("click ButtonHouseAdClose", "click ButtonHouseAd");
            Assert.Equal(2, Count("video: HouseAdController plays d.mp4"));
            Assert.False(Recorded("plays v.mp4"));
        }

        // ---- 17 challenges ----

        [Theory]
        [InlineData(1, false, false)]
        [InlineData(2, true, false)]
        [InlineData(3, true, true)]
        public void ChallengeMessageSetsTheSelectionsAndStartsItsType(int type, bool oneLevel, bool movingBasket)
        {
            Menu();
            AppData.Instance.SelectedMode = 1;
            // Challenge types 1 to 3 set the same flag pairs as the arcade, thirty-second and
            // moving-basket buttons. The mode stays at the player's 1 because the message names
            // none.
            Do("message UnitySocialController StartChallange {\"Type\":" + type + ",\"Ball\":4,\"Theme\":2}", "wait 0.1");
            Assert.Equal("Game_2", EngineHost.ActiveScene);
            AppData data = AppData.Instance;
            Assert.True(data.IsChallenge);
            Assert.Equal((4, 2, 1), (data.SelectedBall, data.SelectedTheme, data.SelectedMode));
            Assert.Equal((oneLevel, movingBasket), (data.ChallangeOneLevel, data.ChallangeMovingBasket));
        }

        [Fact]
        public void RewardMessageAddsPointsAndShowsItsDialog()
        {
            // The 100 seeded points plus the 150 from the message give 250.
            PlayerPrefs.SetInt("totalpoints", 100);
            Menu();
            Do("message UnitySocialController RewardCoins 150");
            Assert.Equal(250, AppData.Instance.Points);
            Assert.True(Dialog.IsVisible);
            Assert.Equal("WOW, You have recieved 150 points as reward for Challenge", Dialog.Content.text);
        }

        [Fact]
        public void MissingChallengeKeysKeepThePlayersSelectionsNotAnEarlierChallenges()
        {
            Menu();
            AppData data = AppData.Instance;
            (data.SelectedBall, data.SelectedMode, data.SelectedTheme, data.SelectedBasket) = (2, 1, 3, 1);
            // The second message names only Mode, so ball, theme and basket fall back to the
            // player's own 2, 3 and 1, not to the first message's 5, 0 and 0.
            Do("message UnitySocialController StartChallange {\"Ball\":5,\"Theme\":0,\"Basket\":0}");
            Do("message UnitySocialController StartChallange {\"Mode\":2}");

            // Neither message names a Type, so the scene stays on the menu, and the saved current
            // selections keep the player's values.
            Assert.Equal("Menu_2", EngineHost.ActiveScene);
            Assert.Equal((2, 2, 3, 1), (data.SelectedBallChallenge, data.SelectedModeChallenge, data.SelectedThemeChallenge, data.SelectedBasketChallenge));
            Assert.Equal((2, 1, 3, 1), (PlayerPrefs.GetInt("currentball"), PlayerPrefs.GetInt("currentmode"), PlayerPrefs.GetInt("currenttheme"), PlayerPrefs.GetInt("currentbasket")));
        }

        // ---- 18 share and screenshot ----

        [Fact]
        public void CaptureScaledWritesANineBySixteenPng()
        {
            Menu();
            // The capture is cut to a 9:16 frame inside the screen. On 1536 by 2048 the height
            // stays 2048 and the width becomes 2048 * 9 / 16 = 1152; on 1080 by 2340 the width
            // stays 1080 and the height becomes 1920.
            EngineHost.SetScreen(1536, 2048);
            SingletonInstance<ScreenCapture>.Instance.CaptureScaled();
            byte[] png = File.ReadAllBytes(Path.Combine(DataPath, "shareimage.png"));
            // Reads a big-endian 32-bit integer; in a PNG, bytes 16 and 20 hold the width and
            // height from the IHDR chunk.
            int Int(int at) => (png[at] << 24) | (png[at + 1] << 16) | (png[at + 2] << 8) | png[at + 3];
            Assert.Equal((1152, 2048), (Int(16), Int(20)));
            EngineHost.SetScreen(1080, 2340);
            SingletonInstance<ScreenCapture>.Instance.CaptureScaled();
            png = File.ReadAllBytes(Path.Combine(DataPath, "shareimage.png"));
            Assert.Equal((1080, 1920), (Int(16), Int(20)));
        }

        [Theory]
        [InlineData(RuntimePlatform.Android, "android: com.telrolin.natives.ExternalServiceProvider.OpenShareView(\"42\", \"{0}\")")]
        [InlineData(RuntimePlatform.LinuxPlayer, "NATIVE CALL: OpenShareView 42 {0}")]
        public void ShareSendsTheScoreAndImageToThePlatformsService(RuntimePlatform platform, string expected)
        {
            EngineHost.Platform = platform;
            PlayerPrefs.SetInt("high", 42);
            Menu();
            Do("click ButtonHighscore", "wait 1", "click ButtonHighscoreShare");
            // Android calls appear in the records and desktop calls in the logs; the image path is
            // the data folder plus shareimage.png.
            Assert.Contains(string.Format(expected, DataPath + "/shareimage.png"), platform == RuntimePlatform.Android ? EngineHost.Records : EngineHost.Logs);
        }

        // ---- 19 game services ----

        [Fact]
        public void SignsInAfterTwoSecondsAndListsTopScoresWithNames()
        {
            // Bo is added first, so the rows must be ordered by score and not by the order the
            // scores were added.
            Social.HostAddScore(Board, "u2", "Bo", 300);
            Social.HostAddScore(Board, "u1", "Ann", 500);
            LoadMenu();
            // Sign-in must happen between 1.9 and 2.1 s after the menu loads.
            EngineHost.Wait(1.9f);
            Assert.False(Recorded("social: signed in"));
            EngineHost.Wait(0.2f);
            Assert.True(Recorded("social: signed in as Player"));

            Do("click ButtonHighscore", "wait 1");
            Assert.Equal(new[] { "1 Ann 500", "2 Bo 300" }, Rows("HighscorePanel"));
            Assert.False(ScoresError("HighscorePanel"));
            Do("click ButtonHighscoreLeaderboard");
            Assert.Contains("social: leaderboard UI shown", EngineHost.Records);
        }

        [Fact]
        public void ScoreIsSubmittedToTheLeaderboardWhenTheGameEnds()
        {
            Menu();
            // A thirty-second game with no throws; 45 s covers its end, after which a score of 0
            // is reported.
            Do("click ButtonPlay", "wait 1", "click Button30Seconds", "wait 45");
            Assert.Contains("social: report score 0 to " + Board, EngineHost.Records);
        }

        [Fact]
        public void NativeTopScoreStringBecomesRankedRows()
        {
            Menu();
            Do("wait 1", "click ButtonHighscore", "wait 1");
            // The native callback sends records as id@score@name, each followed by %, and the
            // panel numbers them from 1.
            Do("message GameServiceController GetTopScoresCallback a@100@Ann%b@90@Bo%", "wait 0.5");
            Assert.Equal(new[] { "1 Ann 100", "2 Bo 90" }, Rows("HighscorePanel"));
        }

        [Fact]
        public void TopScoreStringKeepsALastRecordWithoutSeparatorAndAnEmptyOneIsAnError()
        {
            Menu();
            Do("wait 1", "click ButtonHighscore", "wait 1");
            // A last record without a trailing % is still read.
            Do("message GameServiceController GetTopScoresCallback x@7@Cy", "wait 0.5");
            Assert.Equal(new[] { "1 Cy 7" }, Rows("HighscorePanel"));

            // Reopening the panel keeps the Cy row; an empty callback string then switches the
            // panel to its error view.
            Do("click ButtonHighscoreClose", "wait 1", "click ButtonHighscore", "wait 1");
            Assert.Equal(new[] { "1 Cy 7" }, Rows("HighscorePanel"));
            EngineHost.Send(Example.Program.Find("GameServiceController"), "GetTopScoresCallback", "");
            Assert.True(ScoresError("HighscorePanel"));
        }

        [Fact]
        public void TopScoresSignInAgainWhenTheFirstSignInWasRefused()
        {
            // A refused first sign-in shows the error view. Once sign-in is allowed, opening the
            // panel again retries and lists the score.
            Social.SignInSucceeds = false;
            Menu();
            Do("wait 1", "click ButtonHighscore", "wait 1");
            Assert.True(ScoresError("HighscorePanel"));

            Social.SignInSucceeds = true;
            Social.HostAddScore(Board, "u1", "Ann", 500);
            Do("click ButtonHighscoreClose", "wait 1", "click ButtonHighscore", "wait 1");
            Assert.Equal(new[] { "1 Ann 500" }, Rows("HighscorePanel"));
        }

        // ---- 24 Facebook pay ----

        [Fact]
        public void PayMenuSendsTheTypedProductAndHandlesTheResult()
        {
            Load("Pay");
            // The typed product id becomes a one-item purchase that the host declines, and the
            // error response is then logged.
            Do("type coins_100", "click Call Pay");
            Assert.Contains("facebook: pay 1 x 'coins_100' (purchaseitem): declined", EngineHost.Records);
            Assert.Contains("Error Response:\nCanvas payments are not available: nothing was paid", EngineHost.Logs);
        }
    }
}
