/*
 * Checks what AppData and PreferenceManager keep in PlayerPrefs across a simulated restart, and
 * how ownership, bonus and challenge selections come out. Restart resets the host on the same data
 * folder, registers the scenes again and reloads the menu, so only values that were saved survive.
 * Some tests write raw PlayerPrefs keys before the menu first loads, to check how AppData reads
 * values it did not write itself.
 */
using System.Linq;
using Example;
using Telrolin.ArcadeMachine;
using Telrolin.Game.Utils;
using Telrolin.Plugins.Achievements;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>AppData and PreferenceManager, and the rules of ownership, bonus and challenge selections.</summary>
    public class PlayerDataTests : GameTest
    {
        static AppData Data => AppData.Instance;

        static void Menu()
        {
            LoadMenu();
            // Waits just over one second so the timers the menu starts at load have run before the
            // test goes on.
            EngineHost.Wait(1.1f);
        }

        /// <summary>Quits and starts again on the same data folder.</summary>
        void Restart()
        {
            // Fails on any exception raised so far, before the host is reset.
            Assert.Empty(EngineHost.Exceptions);
            EngineHost.Reset(DataPath);
            Scenes.RegisterAll();
            Menu();
        }

        [Fact]
        public void PlayerDataIsSavedAndSurvivesARestart()
        {
            // Seeds 5000 points; buying ball 2 must cost 3000, which leaves the 2000 checked after
            // the restart.
            PlayerPrefs.SetInt("totalpoints", 5000);
            Menu();
            Do("click ButtonStore", "wait 1", "click ButtonBuy_Ball_2", "click ButtonCloseStore", "wait 1", "click ButtonSound");
            (Data.Highscore, Data.TotalScore, Data.BonusPercentage) = (42, 900, 4);
            // Mode 2 is only marked as offered here. Granting the offer after the restart shows
            // that the mark itself was saved.
            Data.MarkModeAsOffered(2);
            Data.RemoveAds();

            Restart();
            Assert.Equal((2000, 42, 900, 4), (Data.Points, Data.Highscore, Data.TotalScore, Data.BonusPercentage));
            Assert.True(Data.OwnedBalls[2]);
            Assert.Equal(2, Data.SelectedBall);
            Assert.False(Data.SoundIsOn);
            Assert.True(Data.AdIsRemoved());
            Data.SaveOfferAsOwned();
            Assert.True(Data.OwnedModes[2]);
        }

        [Fact]
        public void FirstItemsAreFreeButTheFirstWallpaperAndOnlyTheLastOfferIsGranted()
        {
            Menu();
            // Index 0 of balls, modes, themes and baskets counts as owned from the start;
            // wallpaper 0 does not.
            Assert.Equal((true, true, true, true), (Data.OwnedBalls[0], Data.OwnedModes[0], Data.OwnedThemes[0], Data.OwnedBasket[0]));
            Assert.False(Data.OwnedWallpapers[0]);
            Data.MarkBasketAsOwned(1);
            Data.MarkWallpaperAsOffered(1);
            Data.MarkThemeAsOffered(2);
            // Only the most recent offer mark, theme 2, is granted; the wallpaper offer made
            // before it is not.
            Data.SaveOfferAsOwned();

            Restart();
            Assert.True(Data.OwnedBasket[1]);
            Assert.Equal((false, true), (Data.OwnedWallpapers[1], Data.OwnedThemes[2]));
            // No pending offer is left under the raw key "oiitu" once the offer has been granted.
            Assert.False(PlayerPrefs.HasKey("oiitu"));
        }

        [Fact]
        public void BallsOwnedBeforeTheirAchievementsAddTheBonusOnFirstRead()
        {
            // Marks balls 1 to 4 as bought under their raw keys before AppData first reads them.
            for (int i = 1; i <= 4; i++) PlayerPrefs.SetInt("boughtball_" + i, 1);
            Menu();
            Assert.True(Data.OwnedBalls[4]);
            // Reading these balls gives a bonus of 2 percent while achievement 26 stays locked, so
            // the bonus does not come from unlocking that achievement.
            Assert.Equal(2, Data.BonusPercentage);
            Assert.False(AchievementsController.Instance.AchievementIsUnlocked(26));
        }

        [Fact]
        public void ChallengeSelectionsHoldOnlyDuringTheChallengeAndAreNeverSaved()
        {
            Menu();
            Data.SelectedBall = 2;
            // The challenge's ball 5 overrides the player's selection. Writing 3 during the
            // challenge does not change what SelectedBall returns, but the 3 is kept for later.
            Do("message UnitySocialController StartChallange {\"Type\":1,\"Ball\":5}", "wait 1");
            Assert.Equal(5, Data.SelectedBall);
            Data.SelectedBall = 3;
            Assert.Equal(5, Data.SelectedBall);

            // Back on the menu the challenge is over, so the 3 written during it shows. After a
            // restart the challenge ball reads as 0, because it was never saved.
            Do("load Menu_2", "wait 1");
            Assert.Equal(3, Data.SelectedBall);
            Restart();
            Assert.Equal((3, 0), (Data.SelectedBall, Data.SelectedBallChallenge));
        }

        [Fact]
        public void BoolsAreOneOrZeroAndTheDefaultOnlyStandsForAMissingKey()
        {
            Menu();
            Assert.True(Data.SoundIsOn);
            PreferenceManager prefs = PreferenceManager.Instance;
            // AppData reads SoundIsOn from the "soundIsOn" key, so a value written through
            // PreferenceManager is what AppData sees after the restart.
            prefs.SetBool("soundIsOn", false);
            prefs.SetBool(PreferenceKey.AddKeys, true);
            // A stored 2 is neither 1 nor 0. GetBool reads it as false even with a true default,
            // because the default applies only when the key is missing.
            PlayerPrefs.SetInt("two", 2);

            Restart();
            Assert.False(Data.SoundIsOn);
            // A true bool is stored as the int 1.
            Assert.Equal(1, PreferenceManager.Instance.GetInt("AddKeys"));
            Assert.True(PreferenceManager.Instance.GetBool(PreferenceKey.AddKeys));
            Assert.False(PreferenceManager.Instance.GetBool("two", true));
            Assert.True(PreferenceManager.Instance.GetBool("missing", true));
        }
    }
}
