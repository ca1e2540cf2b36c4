/*
 * Plays the arcade basketball game through host commands and checks scoring, the level timer,
 * combos, levels, game over, pausing, audio and the GameController scene. Each test reaches a
 * scene through the menu: Menu runs the splash to Menu_2 and applies setup, and Play then loads
 * Game_2 and waits until the countdown is over. Tests act with mouse, touch, collision, key and
 * click commands through Do, compose helpers such as Throw, Baskets and WaitFor, and read results
 * from AppData.Instance, the main component on the camera, in-world TextMesh labels, active
 * objects and the host's record list.
 */
using System;
using System.Linq;
using Example;
using Telrolin.ArcadeMachine;
using Telrolin.ArcadeMachine.Game;
using Telrolin.Plugins.Achievements;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Game_2 (main) and the GameController scene.</summary>
    public class GameTests : GameTest
    {
        /// <summary>
        /// Read afresh on each use, so after a scene reload it returns the new instance; the
        /// restart tests check that a reference kept from before the reload then compares equal to
        /// null.
        /// </summary>
        static main Game => Camera.main.GetComponent<main>();
        static AppData Data => AppData.Instance;
        static bool Unlocked(int id) => AchievementsController.Instance.AchievementIsUnlocked(id);

        /// <summary>The menu first (AppData's promo needs it), then the scene.</summary>
        static void Menu(Action setup = null)
        {
            // Setup runs only after the menu has run for 1.5 seconds, so the AppData values it
            // sets are in place when Game_2 or GameController loads.
            LoadMenu();
            EngineHost.Wait(1.5f);
            setup?.Invoke();
        }

        /// <summary>Game_2 through the menu, until the level timer runs and throws score.</summary>
        static void Play(Action setup = null)
        {
            Menu(setup);
            Load("Game_2");
            // Six seconds covers the countdown: the countdown test sees count_go with the counter
            // hidden at 5.5 seconds after load, and the timer running after that.
            EngineHost.Wait(6f);
        }

        /// <summary>
        /// The score, time and level displays are TextMesh labels in the scene, not UI Text.
        /// </summary>
        static string Lcd(string name) => Find<TextMesh>(name).text;
        /// <summary>
        /// Parses "m:ss" into total seconds, e.g. "0:38" gives 38 and "1:05" gives 65; a string
        /// without a colon throws at index 1.
        /// </summary>
        static int Seconds(string time) => int.Parse(time.Split(':')[0]) * 60 + int.Parse(time.Split(':')[1]);
        /// <summary>
        /// Matches a whole record line, so the argument must give the source, the clip and the
        /// volume exactly as they are recorded.
        /// </summary>
        static bool Heard(string sound) => EngineHost.Records.Contains("sound: " + sound);
        /// <summary>
        /// An object counts only when it is active in the hierarchy, so a panel under an inactive
        /// parent counts as hidden; one matching object is enough.
        /// </summary>
        static bool Shown(string name) => EngineHost.Objects.Any(g => g.name == name && g.activeInHierarchy);
        static Ball BallAt(int n) => Find<Ball>("ball#" + n);

        static void Baskets(int count)
        {
            // Each basket is only a drop-trigger entry for ball#1, with no throw; the scoring and
            // combo tests show that this still scores and extends the combo.
            for (int i = 0; i < count; i++) Do("enter drop ball#1");
        }

        /// <summary>Picks ball N with the mouse where it is on screen, drags it and lets go at height upY.</summary>
        static Vector3 Throw(int n, int upY = 1000)
        {
            // The ball's world position is projected to screen pixels so that the mouse-down lands
            // on it; the drag moves 100 pixels up, and the release at x 540 and height upY sets
            // the throw, whose velocity is read right after.
            Vector3 p = Camera.main.WorldToScreenPoint(Program.Find("ball#" + n).transform.position);
            Do($"mouse down {(int)p.x} {(int)p.y}", $"mouse drag {(int)p.x} {(int)p.y + 100}", $"mouse up 540 {upY}");
            return Find<Rigidbody>("ball#" + n).velocity;
        }

        static void WaitFor(Func<bool> condition, float seconds = 60f)
        {
            // Steps at 60 frames per second, so 60 seconds allows 3600 frames, and stops as soon
            // as the condition holds; the assert checks once more, so a condition that first holds
            // on the last frame still passes.
            for (int i = 0; i < seconds * 60 && !condition(); i++) EngineHost.Step();
            Assert.True(condition(), "timed out");
        }

        /// <summary>
        /// Either the horn from the game-over path or the LEVEL 2 label ends the wait, so the same
        /// wait serves both a failed and a passed level 1.
        /// </summary>
        static bool LevelOver() => Heard("Main Camera plays horn at volume 0.7") || Lcd("levelText") == "  LEVEL 2";

        // ---- the game session ----

        [Fact]
        public void SessionUsesTheChosenThemeBasketBallAndModeAndSpawnsRowsWithShadows()
        {
            // The chosen theme 2, basket 1, ball 3 and mode 1 show up as the machine_2 and
            // handler_2 materials, the big basket, the machine back at z 318, soccer balls and the
            // Arcade analytics event.
            Play(() => { Data.SelectedTheme = 2; Data.SelectedBasket = 1; Data.SelectedBall = 3; Data.SelectedMode = 1; });
            Assert.Equal("machine_2", Find<Renderer>("TaroMain").sharedMaterial.name);
            Assert.Equal("handler_2", Find<Renderer>("Handler").sharedMaterial.name);
            Assert.True(Shown("BigBasket") && !Shown("Basket"));
            Assert.Equal(318f, Program.Find("MachineBehind").transform.position.z, 2);
            Assert.Contains("analytics: Game_mode_Arcade", EngineHost.Records);

            GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
            Assert.Equal(7, balls.Length);
            Assert.All(balls, b => Assert.Equal(new Vector3(10, 10, 10), b.transform.localScale));
            Assert.All(balls, b => Assert.Equal("Ball_Soccer", b.GetComponent<Renderer>().sharedMaterial.name));
            // GroupBy keeps the order in which each y value is first found, so {5, 2} means the
            // first row found holds five balls and the other row holds two.
            Assert.Equal(new[] { 5, 2 }, balls.GroupBy(b => b.transform.position.y).Select(g => g.Count()));
            GameObject[] shadows = EngineHost.Objects.Where(g => g.name == "Shadow" && g.activeInHierarchy).ToArray();
            Assert.Equal(7, shadows.Length);
            Assert.All(shadows, s => Assert.Null(s.transform.parent));
            // The positions are compared pairwise, in the order each query returns them, so every
            // shadow must sit exactly at its ball's position while having no parent.
            Assert.Equal(balls.Select(b => b.transform.position), shadows.Select(s => s.transform.position));
        }

        [Fact]
        public void CountdownShowsItsSpritesAndTheLevelThenTheHandlerSwingsAndTheTimerRuns()
        {
            Menu();
            Load("Game_2");
            EngineHost.Wait(1.5f);
            // The material is read once and checked again later, so the countdown swaps its
            // textures on this same material.
            Material counter = Find<Renderer>("Counter").material;
            Assert.Equal("count_3", counter.mainTexture.name);
            Assert.Equal("  LEVEL 1", Lcd("levelText"));
            Assert.Contains("animation: levelText plays", EngineHost.Records);
            Assert.False(Find<UnityEngine.UI.Button>("ButtonPause").interactable);
            // Timeline after load: count_3 at 1.5 seconds, count_2 at 2.5, count_1 at 3.5, and
            // count_go at 5.5 with the counter hidden.
            EngineHost.Wait(1f);
            Assert.Equal("count_2", counter.mainTexture.name);
            EngineHost.Wait(1f);
            Assert.Equal("count_1", counter.mainTexture.name);
            EngineHost.Wait(2f);
            Assert.Equal("count_go", counter.mainTexture.name);
            Assert.False(Shown("Counter"));
            // Adding 360 and taking the remainder turns a negative angle such as -9.09 into 350.91
            // before the comparison to one decimal place.
            Assert.Equal(350.91f, (Program.Find("Handler").transform.localEulerAngles.x + 360) % 360, 1);
            EngineHost.Wait(1f);
            int time = Seconds(Lcd("timeText"));
            // With 37 to 39 seconds left at 6.5 seconds, two more seconds must take off one to
            // three whole seconds, which allows for the label rounding to whole seconds.
            Assert.InRange(time, 37, 39);
            Assert.True(Find<UnityEngine.UI.Button>("ButtonPause").interactable);
            EngineHost.Wait(2f);
            Assert.InRange(Seconds(Lcd("timeText")), time - 3, time - 1);
        }

        [Fact]
        public void MousePicksABallAndThrowsItWithSpeedFromTheReleaseHeight()
        {
            Play();
            Vector3 v = Throw(1, 1000);
            Assert.True(BallAt(1).Thrown);
            // A release at height 1000 on the 1920-pixel screen gives a planar speed of 1000 /
            // 1920 * 145, about 75.52, with z fixed at 32 and y pointing up.
            Assert.Equal(1000f / 1920 * 145, new Vector2(v.x, v.y).magnitude, 2);
            Assert.Equal(32f, v.z);
            Assert.True(v.y > 0);
            Assert.True(Heard("Main Camera plays shoot at volume 0.7"));
            // By the same rule a release at 1700 would give about 128.39, yet the expected speed
            // is 90, so the planar speed stops at 90.
            v = Throw(2, 1700);
            Assert.Equal(90f, new Vector2(v.x, v.y).magnitude, 2);
        }

        [Fact]
        public void TouchPicksABallAndThrowsItOnAndroid()
        {
            // Set before Play, so that the game session takes its input from the touch commands.
            EngineHost.Platform = RuntimePlatform.Android;
            Play();
            Vector3 p = Camera.main.WorldToScreenPoint(Program.Find("ball#1").transform.position);
            // The first touch moves 50 pixels right and 60 up, then lifts at the same release
            // point as the mouse test, and the throw comes out at the same speed; ball#2 stays
            // untouched.
            Do($"touch began {(int)p.x} {(int)p.y}", $"touch moved {(int)p.x + 50} {(int)p.y + 60}", "touch ended 540 1000");
            Vector3 v = Find<Rigidbody>("ball#1").velocity;
            Assert.True(BallAt(1).Thrown);
            Assert.Equal(1000f / 1920 * 145, new Vector2(v.x, v.y).magnitude, 2);
            Assert.Equal(32f, v.z);
            Assert.False(BallAt(2).Thrown);

            // A second finger lets go while the first still holds a ball.
            Vector3 p2 = Camera.main.WorldToScreenPoint(Program.Find("ball#2").transform.position);
            Vector3 p3 = Camera.main.WorldToScreenPoint(Program.Find("ball#3").transform.position);
            // The trailing number is the finger id: finger 1 picks ball#3, drags it and lifts, and
            // ball#3 is thrown at the usual 75.52 while finger 0 still holds ball#2.
            Do($"touch began {(int)p2.x} {(int)p2.y} 0", $"touch began {(int)p3.x} {(int)p3.y} 1", $"touch moved {(int)p3.x} {(int)p3.y + 60} 1", "touch ended 540 1000 1");
            v = Find<Rigidbody>("ball#3").velocity;
            Assert.True(BallAt(3).Thrown);
            Assert.Equal(1000f / 1920 * 145, new Vector2(v.x, v.y).magnitude, 2);
        }

        // ---- scoring ----

        [Fact]
        public void BasketScoresAndUpdatesScoreHighScorePointsAndTotalWithTheDropSound()
        {
            // Starting from 40 points, highscore 2 and total 7, one basket gives score 1, points
            // 41 and total 8, with highscore left at 2; after two more baskets the score of 3
            // passes 2, so highscore becomes 3.
            Play(() => { Data.Points = 40; Data.Highscore = 2; Data.TotalScore = 7; });
            Throw(1);
            Do("enter drop ball#1");
            Assert.Equal(1, Data.Score);
            Assert.Equal("1", Lcd("score"));
            Assert.Equal(2, Data.Highscore);
            Assert.Equal(41, Data.Points);
            Assert.Equal(8, Data.TotalScore);
            Assert.True(BallAt(1).Scored);
            Assert.True(Heard("drop plays drop at volume 1"));
            Baskets(2);
            Assert.Equal(3, Data.Highscore);
            Assert.Equal("3", Lcd("highscore"));
        }

        [Fact]
        public void BankShotUnlocksAchievement27WithOnePercentOnce()
        {
            Play();
            for (int i = 0; i < 2; i++)
            {
                Throw(1);
                // Each round throws ball#1, then sends a hit, a basket and a nullz entry; after
                // two rounds BonusPercentage is still 1, so the achievement adds its percent only
                // once.
                Do("hit ball#1 left", "enter drop ball#1", "enter nullz ball#1");
            }
            Assert.True(Unlocked(27));
            Assert.Equal(1, Data.BonusPercentage);
        }

        [Fact]
        public void UnscoredThrownBallEndsTheComboWhereverItLands()
        {
            Play();
            // Each contact is tried twice: after a scored throw it keeps combo at 1 and clears the
            // ball's thrown and scored flags, and after an unscored throw it drops combo to 0.
            foreach (string contact in new[] { "enter nullCollider", "enter nullz", "hit TaroMain", "hit Handler" })
            {
                Throw(2);
                Do("enter drop ball#2", contact + " ball#2");
                Assert.Equal(1, Game.combo);
                Assert.False(BallAt(2).Thrown || BallAt(2).Scored);
                Throw(2);
                Do(contact + " ball#2");
                Assert.Equal(0, Game.combo);
                Assert.False(BallAt(2).Thrown);
            }
        }

        [Fact]
        public void BallLeavingNullColliderBecomesPickableAndTheDockCountFalls()
        {
            Play();
            // The dock count is read before the ball leaves, for the later check that it falls by
            // exactly one.
            int docked = Game.ballsInDock;
            Do("enter ballpickdenied_collider ball#1");
            Assert.False(BallAt(1).CanPickUp);
            // While CanPickUp is false, the mouse throw leaves the velocity at zero; leaving
            // nullCollider makes the ball pickable again, and then it throws with z 32.
            Assert.Equal(Vector3.zero, Throw(1));
            Do("exit nullCollider ball#1");
            Assert.True(BallAt(1).CanPickUp);
            Assert.Equal(docked - 1, Game.ballsInDock);
            Assert.Equal(32f, Throw(1).z);
        }

        [Fact]
        public void ContactSoundsTakeTheirVolumeFromTheContactSpeed()
        {
            Play();
            // The trailing number is the contact speed; speeds of 50 on the rim and 10 on the
            // machine back both give 0.5, so each target scales the speed in its own way.
            Do("hit Rim ball#1 50", "hit MachineBehind ball#1 10");
            Assert.True(Heard("Rim plays rim at volume 0.5"));
            Assert.True(Heard("MachineBehind plays machine_behind at volume 0.5"));
            Vector3 v = Throw(1);
            Do("hit ball#2 ball#1");
            // The click volume is the thrown ball's speed over 100: about 82 (75.52 planar and 32
            // in z) gives 0.82, compared to three decimals.
            Assert.Equal(v.magnitude / 100, Find<AudioSource>("ball#2").LastVolume, 3);
            Assert.Equal("ball_click", Find<AudioSource>("ball#2").LastPlayed.name);
        }

        [Fact]
        public void GameSoundsAreSilentWithSoundOff()
        {
            Play(() => Data.SoundIsOn = false);
            Throw(1);
            Do("enter drop ball#1", "hit Rim ball#2 50", "hit MachineBehind ball#2 10");
            Throw(1);
            Do("hit ball#2 ball#1");
            // Every sound record ends at volume 0, so with sound off the sounds still play, only
            // muted.
            string[] sounds = EngineHost.Records.Where(r => r.StartsWith("sound: ")).ToArray();
            Assert.Contains("sound: drop plays drop at volume 0", sounds);
            Assert.Contains("sound: ball plays ball_click at volume 0", sounds);
            Assert.All(sounds, s => Assert.EndsWith("at volume 0", s));
        }

        // ---- combos ----

        [Fact]
        public void CombosAddTimeFireworksAndRowAchievementsOnceAndShowLongRowMessages()
        {
            Play();
            var expected = new (int row, string text, string plus, int achievement)[]
            {
                (5, " 5 IN A ROW", "+2", 10), (10, "10 IN A ROW", "+3", 11), (20, "20 IN A ROW", "+5", 12),
                (30, "30 IN A ROW", null, 13), (50, "50 IN A ROW", null, 14), (100, "100 IN A ROW", null, 15)
            };
            // Counts the baskets so far, so that each step adds only the difference, e.g. 5 more
            // to go from a row of 5 to a row of 10.
            int scored = 0;
            foreach (var (row, text, plus, achievement) in expected)
            {
                int bonus = Data.BonusPercentage;
                // Cleared before each step, so the fireworks and animation checks see only this
                // step's records.
                EngineHost.Records.Clear();
                Baskets(row - scored);
                scored = row;
                Assert.Equal(text, Lcd("levelText"));
                Assert.True(Unlocked(achievement));
                Assert.True(Data.BonusPercentage > bonus);
                // Only the row of 30 plays Fireworks; the other rows play FireworksEmitter.
                Assert.Contains(row == 30 ? "particles: Fireworks plays" : "particles: FireworksEmitter plays", EngineHost.Records);
                // Rows of 30 and above show no time bonus, so the time checks stop there.
                if (plus == null) continue;
                Assert.Equal(plus, Lcd("timePlus"));
                Assert.Contains("animation: timePlus plays", EngineHost.Records);
            }
            // An unscored throw into nullz breaks the combo; a new row of five shows its message
            // again but adds no bonus, since achievement 10 is already unlocked.
            Throw(2);
            Do("enter nullz ball#2");
            int before = Data.BonusPercentage;
            Baskets(5);
            Assert.Equal(" 5 IN A ROW", Lcd("levelText"));
            Assert.Equal(before, Data.BonusPercentage);
        }

        [Fact]
        public void RowsOfFiveTenAndTwentyAddTwoThreeAndFiveSecondsToTheLevelTimerOnce()
        {
            Play();
            int scored = 0;
            foreach (var (row, seconds) in new[] { (5, 2), (10, 3), (20, 5) })
            {
                // Stops one basket short of the row, reads the time and then scores two more, so
                // the row is crossed and scored becomes row + 1 (6, then 11, then 21); the range
                // allows for the timer ticking down by one second in between.
                Baskets(row - 1 - scored);
                int time = Seconds(Lcd("timeText"));
                Baskets(2);
                scored = row + 1;
                // Three frames let the timer label show the added seconds.
                EngineHost.Step(3);
                Assert.InRange(Seconds(Lcd("timeText")), time + seconds - 1, time + seconds);
            }
            // After the last bonus the timer keeps counting down: two seconds later it shows one
            // to three seconds fewer.
            int last = Seconds(Lcd("timeText"));
            EngineHost.Wait(2f);
            Assert.InRange(Seconds(Lcd("timeText")), last - 3, last - 1);
        }

        // ---- levels and game over ----

        [Fact]
        public void TenBasketsPassLevelOneAndLevelTwoScoresDouble()
        {
            Play();
            // Read before the level-up; level 2 moves it 15 further in local z.
            float z = Program.Find("nullCollider").transform.localPosition.z;
            Baskets(10);
            WaitFor(LevelOver);
            Assert.Equal("  LEVEL 2", Lcd("levelText"));
            Assert.Equal(2, Game.level);
            // Six seconds covers the level-2 countdown, which leaves 32 to 35 seconds; one level-2
            // basket adds 2, so ten baskets plus one make 12 in both score and points.
            EngineHost.Wait(6f);
            Assert.Equal(z + 15, Program.Find("nullCollider").transform.localPosition.z, 2);
            Assert.InRange(Seconds(Lcd("timeText")), 32, 35);
            Baskets(1);
            Assert.Equal(12, Data.Score);
            Assert.Equal(12, Data.Points);
        }

        [Fact]
        public void LevelsThreeAndFourMoveTheBasket()
        {
            foreach (int level in new[] { 3, 4 })
            {
                Menu();
                Load("Game_2");
                // The level is set after the load but before the countdown ends, so the session
                // starts at level 3 or 4; half a second later the basket has moved, and the
                // fireworks emitter shares its x.
                Game.level = level;
                EngineHost.Wait(6f);
                Transform basket = Program.Find("Basket").transform;
                float x = basket.position.x;
                EngineHost.Wait(0.5f);
                Assert.NotEqual(x, basket.position.x);
                Assert.Equal(basket.position.x, Program.Find("FireworksEmitter").transform.position.x);
            }
        }

        [Fact]
        public void NineBasketsEndTheGameWithScreenshotHornScoreAndPanelAfterThreeSeconds()
        {
            // Nine baskets, one short of the ten that pass the level, end the game at level 1;
            // points go from 5 to 14.
            Play(() => Data.Points = 5);
            Baskets(9);
            WaitFor(LevelOver);
            Assert.Contains("screenshot: " + DataPath + "/shareimage.png", EngineHost.Records);
            Assert.Equal(1, Game.level);
            // The game-over panel is still hidden 1.4 seconds after LevelOver holds and is shown
            // by 1.6 seconds.
            EngineHost.Wait(1.4f);
            Assert.False(Shown("GameOverPanel"));
            EngineHost.Wait(0.2f);
            Assert.True(Shown("GameOverPanel"));
            Assert.Contains(EngineHost.Records, r => r.StartsWith("social: report score 9 to "));
            Assert.Equal("9", Find<UnityEngine.UI.Text>("ScoreLabel").text);
            Assert.Equal("14", Find<UnityEngine.UI.Text>("PointsLabel").text);
            Assert.Equal("9", Find<UnityEngine.UI.Text>("HighscoreLabel").text);
            Assert.False(Shown("BonusBar"));
        }

        [Fact]
        public void BonusBarCountsTheWholeNumberBonusIntoScorePointsAndHighScore()
        {
            // Score is set after Play; the social report carries 250 before the bonus. Then 3
            // percent of 250 is 7.5, and its whole part 7 gives 257, 107 points and a highscore of
            // 257 that replaces 200.
            Play(() => { Data.BonusPercentage = 3; Data.Points = 100; Data.Highscore = 200; });
            Data.Score = 250;
            WaitFor(LevelOver);
            Assert.True(Shown("BonusBar"));
            Assert.True(Heard("BonusBar plays bonus at volume 1"));
            Assert.Contains(EngineHost.Records, r => r.StartsWith("social: report score 250 to "));
            WaitFor(() => Shown("GameOverPanel"), 10f);
            Assert.False(Shown("BonusBar"));
            Assert.Equal(257, Data.Score);
            Assert.Equal(107, Data.Points);
            Assert.Equal(257, Data.Highscore);
            Assert.Equal("257", Lcd("score"));
            Assert.Equal("107", Find<UnityEngine.UI.Text>("PointsLabel").text);
            Assert.Equal("257", Find<UnityEngine.UI.Text>("HighscoreLabel").text);
        }

        [Fact]
        public void OneLevelChallengeLastsThirtySecondsAndAlwaysEnds()
        {
            // Button30Seconds starts the one-level challenge: 27 to 29 seconds remain after six
            // seconds, twenty baskets leave combo at 0, and the game still ends at level 1 with
            // the panel shown within three seconds.
            Menu();
            Do("click ButtonPlay");
            EngineHost.Wait(1f);
            Do("click Button30Seconds");
            EngineHost.Wait(6f);
            Assert.InRange(Seconds(Lcd("timeText")), 27, 29);
            Baskets(20);
            Assert.Equal(0, Game.combo);
            WaitFor(LevelOver, 40f);
            Assert.Equal(1, Game.level);
            WaitFor(() => Shown("GameOverPanel"), 3f);
        }

        // ---- pause ----

        [Fact]
        public void PauseOpensThePanelAndStopsTheTimerUntilResumed()
        {
            // While paused the time label stays the same for two seconds; after resuming it counts
            // down again.
            Play();
            Do("click ButtonPause");
            EngineHost.Wait(0.5f);
            Assert.True(Shown("PausePanel"));
            string time = Lcd("timeText");
            EngineHost.Wait(2f);
            Assert.Equal(time, Lcd("timeText"));
            Do("click ButtonResume");
            EngineHost.Wait(2f);
            Assert.False(Shown("PausePanel"));
            Assert.True(Seconds(Lcd("timeText")) < Seconds(time));
        }

        [Fact]
        public void RestartFromPauseReloadsTheGame()
        {
            // After restarting from the pause, the kept main equals null, the score is back to 0
            // and the pause panel is hidden.
            Play();
            Baskets(1);
            main first = Game;
            Do("click ButtonPause");
            EngineHost.Wait(0.5f);
            Do("click ButtonRestart");
            EngineHost.Step(2);
            Assert.Equal("Game_2", EngineHost.ActiveScene);
            Assert.True(first == null);
            Assert.Equal(0, Data.Score);
            Assert.False(Shown("PausePanel"));
        }

        [Fact]
        public void ChallengePauseOpensItsPanelAndExitShowsAnAdOpensTheMenuAndClearsTheScore()
        {
            // With IsChallenge set, pause opens the challenge panel in place of the normal one;
            // exiting records an opened interstitial ad and returns to Menu_2 with the score
            // cleared.
            Play(() => Data.IsChallenge = true);
            Baskets(1);
            Do("click ButtonPause");
            EngineHost.Wait(0.5f);
            Assert.True(Shown("ChallengePausePanel"));
            Assert.False(Shown("PausePanel"));
            Do("click ButtonChallengeExit");
            EngineHost.Step();
            Assert.Contains(EngineHost.Records, r => r.StartsWith("ads: interstitial") && r.Contains(" open"));
            Assert.Equal("Menu_2", EngineHost.ActiveScene);
            Assert.Equal(0, Data.Score);
        }

        [Fact]
        public void EscapeResumesFromTheChallengePause()
        {
            // Escape closes the challenge pause, and the timer label changes again within 1.5
            // seconds.
            Play(() => Data.IsChallenge = true);
            Do("click ButtonPause");
            EngineHost.Wait(0.5f);
            Do("key Escape");
            EngineHost.Wait(1f);
            Assert.False(Shown("ChallengePausePanel"));
            string time = Lcd("timeText");
            EngineHost.Wait(1.5f);
            Assert.NotEqual(time, Lcd("timeText"));
        }

        [Fact]
        public void StoreOpenedInGameBeforeGameOverClosesWithBack()
        {
            Play();
            // The store is opened through the UI controller directly; the first Escape closes the
            // store, and the second opens the pause panel.
            Telrolin.ArcadeMachine.UI.UIController.instance.ActionStoreCalled(0);
            EngineHost.Wait(0.5f);
            Assert.True(Shown("StorePanel"));
            Do("key Escape", "wait 0.5");
            Assert.False(Shown("StorePanel"));
            Do("key Escape", "wait 0.5");
            Assert.True(Shown("PausePanel"));
        }

        [Fact]
        public void InSceneButtonsResumeRestartAndExit()
        {
            Play();
            // Screen points 203, 542 and 882 at height 1851 press resume, restart and exit; a
            // mouse down and up on the same spot counts as a click there.
            Do("mouse down 203 1851", "mouse up 203 1851");
            Assert.Contains("PauseMenu resume", EngineHost.Logs);
            Assert.True(Heard("Main Camera plays menu at volume 0.7"));
            main first = Game;
            Do("mouse down 542 1851", "mouse up 542 1851");
            EngineHost.Step();
            Assert.Equal("Game_2", EngineHost.ActiveScene);
            Assert.True(first == null);
            EngineHost.Wait(3.5f);
            Do("mouse down 882 1851", "mouse up 882 1851");
            EngineHost.Step();
            Assert.Equal("Menu_2", EngineHost.ActiveScene);
        }

        // ---- audio ----

        [Fact]
        public void AudioControllersPlayTheirSoundsAndStaySilentWithSoundOff()
        {
            // Unlike Game_2, where muted sounds are recorded at volume 0, these audio controllers
            // record nothing at all with sound off.
            Menu();
            Do("click ButtonPlay");
            Assert.True(Heard("AudioController plays button_click at volume 1"));
            Load("GameController");
            EngineHost.Wait(1f);
            string[] contacts = { "hit LeftCollider ball#1", "hit MachineBackCollider ball#1", "enter DropCollider ball#1" };
            // A downward velocity of 60 is set on ball#1 before the contacts, with the drop sound
            // recorded at volume 0.6.
            Find<Rigidbody>("ball#1").velocity = new Vector3(0, -60, 0);
            Do(contacts);
            Assert.True(Heard("AudioController plays ball_bounce at volume 1"));
            Assert.True(Heard("AudioController plays machine_bounce at volume 1"));
            Assert.True(Heard("AudioController plays drop at volume 0.6"));
            Data.SoundIsOn = false;
            EngineHost.Records.Clear();
            Do(contacts);
            AudioController.Instance.PlayButtonClick();
            Assert.DoesNotContain(EngineHost.Records, r => r.StartsWith("sound: "));

            Load("Game_2");
            BasketBall.AudioControllerOld.Instance.PlayClick();
            BasketBall.AudioControllerOld.Instance.PlayCashSound();
            Assert.True(Heard("AudioControllerOld plays click at volume 1"));
            Assert.True(Heard("AudioControllerOld plays cash at volume 1"));
        }

        // ---- the GameController scene ----

        [Fact]
        public void GameControllerSetsUpSkinsBasketBallsNetAndCountdown()
        {
            // Theme 1, basket 1, ball 8 and mode 1 give the machine_1 and handler_1 materials, the
            // big basket, the moved colliders, balls scaled to 6, 4, 4, seven parentless shadows
            // and seven net colliders.
            Menu(() => { Data.SelectedTheme = 1; Data.SelectedBasket = 1; Data.SelectedBall = 8; Data.SelectedMode = 1; });
            Load("GameController");
            EngineHost.Wait(1.5f);
            Assert.Equal("machine_1", Find<Renderer>("TaroMain").sharedMaterial.name);
            Assert.Equal("handler_1", Find<Renderer>("Ground").sharedMaterial.name);
            Assert.True(Shown("BigBasket") && !Shown("Basket"));
            Assert.Equal(337f, Program.Find("MachineBackCollider").transform.position.z, 2);
            Assert.Equal(-48f, Program.Find("LeftCollider").transform.localPosition.x, 2);
            GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
            Assert.Equal(7, balls.Length);
            Assert.All(balls, b => Assert.Equal(new Vector3(6, 4, 4), b.transform.localScale));
            Assert.Equal(7, EngineHost.Objects.Count(g => g.name == "Shadow" && g.transform.parent == null));
            Assert.Equal(7, Find<Cloth>("Net").sphereColliders.Length);
            Assert.Equal("count_3", Find<Renderer>("Counter").sharedMaterial.mainTexture.name);
            Assert.Contains("animation: levelText plays", EngineHost.Records);
            EngineHost.Wait(3f);
            Assert.False(Shown("Counter"));
        }

        [Fact]
        public void ActionTriggersReportBallsToTheGameController()
        {
            Menu();
            Load("GameController");
            EngineHost.Wait(1f);
            // The BallController flags are set directly to steer how each trigger treats the ball.
            BallController ball = Find<BallController>("ball#1");
            Do("enter DropCollider ball#1");
            Assert.True(ball.Scored);
            foreach (string zone in new[] { "BackCollider", "GroundCollider" })
            {
                ball.Thrown = true;
                Do($"enter {zone} ball#1");
                Assert.False(ball.Thrown || ball.Scored);
            }
            // With ShootedInTimer set, a drop followed by leaving BackCollider leaves the ball
            // unscored and clears the flag.
            ball.ShootedInTimer = true;
            Do("enter DropCollider ball#1", "exit BackCollider ball#1");
            Assert.False(ball.Scored);
            Assert.False(ball.ShootedInTimer);
        }

        [Fact]
        public void TimeControllerCountsDownToItsEventAndScoreControllerShowsItsScore()
        {
            // From 2, the label shows 1 after 0.6 seconds and 0 after 1.2 seconds, and the event
            // fires once, at zero.
            int[] fired = StartCountdown(2);
            Assert.Equal("2", Find<UnityEngine.UI.Text>("TimeLabel").text);
            EngineHost.Wait(0.6f);
            Assert.Equal("1", Find<UnityEngine.UI.Text>("TimeLabel").text);
            Assert.Equal(0, fired[0]);
            EngineHost.Wait(0.6f);
            Assert.Equal("0", Find<UnityEngine.UI.Text>("TimeLabel").text);
            Assert.Equal(1, fired[0]);
            Find<ScoreController>("ScoreController").Score = 12;
            Assert.Equal("12", Find<UnityEngine.UI.Text>("ScoreLabel").text);
        }

        [Fact]
        public void TimeControllerStartedAtZeroFiresItsEventOnceAtTheNextFrame()
        {
            // Started at zero, the countdown fires nothing at once, fires within two frames, and
            // fires only once over the next two seconds.
            int[] fired = StartCountdown(0);
            Assert.Equal(0, fired[0]);
            EngineHost.Step(2);
            Assert.Equal(1, fired[0]);
            EngineHost.Wait(2f);
            Assert.Equal(1, fired[0]);
            Assert.Equal("0", Find<UnityEngine.UI.Text>("TimeLabel").text);
        }

        /// <summary>Starts the GameController scene's TimeController at seconds; fired[0] counts its events.</summary>
        static int[] StartCountdown(int seconds)
        {
            // One frame after the load lets the scene's objects start before the listener is
            // attached; fired is an array so that the lambda can raise a count which the caller
            // reads.
            Menu();
            Load("GameController");
            EngineHost.Step();
            var time = Find<TimeController>("TimeController");
            var fired = new int[1];
            time.OnTimeEclipsedEvent.AddListener(() => fired[0]++);
            time.StartCountdown(seconds);
            return fired;
        }
    }
}
