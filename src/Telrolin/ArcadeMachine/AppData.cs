/*
 * Holds the game's persistent player state: bonus percentage, high score, points, total score, the
 * selected ball, mode, theme and basket, and which items of each kind are owned. Each value is
 * read lazily from PreferenceManager on first access, with -1 or null meaning "not loaded yet",
 * and each setter writes straight back to preferences. In challenge mode the selection getters
 * return separate, unsaved challenge values instead. Buying items can unlock achievements, and
 * each one adds 1 to BonusPercentage. A two-step offer flow stores a pending item key, which
 * SaveOfferAsOwned later turns into ownership. On wake the class loads the sound setting, sets the
 * frame rate, and then either removes ads or shows the house promo.
 */
using Telrolin.Game.Utils;
using System;
using UnityEngine;
using Telrolin.ArcadeMachine.UI;
using Telrolin.Plugins.Achievements;
using System.Linq;
using RalvoTo.Games.HouseAd;

namespace Telrolin.ArcadeMachine
{
    public class AppData : SingletonInstance<AppData>
    {
        /// <summary>
        /// Sizes of the ownership arrays below. Entry i of each array is stored under that array's
        /// key prefix followed by i.
        /// </summary>
        [SerializeField] int _BallsCount = 11;
        [SerializeField] int _ModesCount = 4;
        [SerializeField] int _WallpapersCount = 4;
        [SerializeField] int _ThemesCount = 4;
        [SerializeField] int _BasketsCount = 2;

        /// <summary>
        /// These are the key names in PreferenceManager, and in PlayerPrefs for the ads flag. If
        /// one is renamed, the game reads a fresh value with its default.
        /// </summary>
        [Header("Preference Keys")]
        [SerializeField] string _KeyBonus = "BonusPercentage";
        [SerializeField] string _KeySound = "soundIsOn";
        [SerializeField] string _KeyBoughtBall = "boughtball_";
        [SerializeField] string _KeyBoughtMode = "gamemodeisavailable_";
        [SerializeField] string _KeyBoughtTheme = "theme_";
        [SerializeField] string _KeyBoughtWalpaper = "wallpaper_";
        [SerializeField] string _KeyBoughtBasket = "large_basket";
        [SerializeField] string _KeySelectedBall = "currentball";
        [SerializeField] string _KeySelectedMode = "currentmode";
        [SerializeField] string _KeySelectedTheme = "currenttheme";
        [SerializeField] string _KeySelectedBasket = "currentbasket";
        [SerializeField] string _KeyTotalPoints = "totalpoints";
        [SerializeField] string _KeyTotalScore = "totalscore";
        [SerializeField] string _KeyHighscore = "high";
        [SerializeField] string _KeyRemoveads = "remadused";
        
        /// <summary>
        /// -1 marks a value that has not been loaded yet. A negative value saved in preferences
        /// would therefore be reloaded on every read.
        /// </summary>
        private int _BonusPercentage = -1;
        private int _highscore = -1;
        private int _points = -1;
        private int _totalscore = -1;

        private int _selectedBall = -1;
        private int _selectedMode = -1;
        private int _selectedTheme = -1;
        private int _selectedBasket = -1;


        /// <summary>
        /// When true, the Selected* getters return the matching *Challenge value instead of the
        /// saved selection.
        /// </summary>
        public bool IsChallenge { get; set; }

        protected override void PersonalAwake()
        {
            // Sound is loaded eagerly here, defaulting to on, unlike the lazy values below.
            _soundIsOn = SingletonInstance<PreferenceManager>.Instance.GetBool(_KeySound, true);
            Application.targetFrameRate = 60;

            // Invoke calls ShowPromo by name after one second, and at that moment a
            // HouseAdController must exist in the scene.
            if (AdIsRemoved())
            {
                AdsManager.DestroyAds();
            }else{
                Invoke("ShowPromo",1f);
            }
          
        }

        void ShowPromo () {
            FindObjectOfType<HouseAdController>().Show();
        }
        public int BonusPercentage
        {
            get
            {
                // Read once from preferences with a default of 0; after that the cached field is
                // returned without touching storage.
                if (_BonusPercentage < 0)
                {
                    _BonusPercentage = SingletonInstance<PreferenceManager>.Instance.GetInt(_KeyBonus, 0);
                }
                return _BonusPercentage;
            }
            set
            {
                _BonusPercentage = value;
                SingletonInstance<PreferenceManager>.Instance.SetInt(_KeyBonus, _BonusPercentage);
            }
        }

        public int Highscore
        {
            get
            {
                if (_highscore < 0)
                {
                    _highscore = SingletonInstance<PreferenceManager>.Instance.GetInt(_KeyHighscore, 0);
                }
                return _highscore;
            }
            set
            {
                _highscore = value;
                SingletonInstance<PreferenceManager>.Instance.SetInt(_KeyHighscore, _highscore);
            }
        }

        public float Time { get; internal set; }

        public int CurrentLevel { get; internal set; }

        public int Score { get; set; }

        public bool ShowTips { get; internal set; }
        private bool _soundIsOn;
        public bool SoundIsOn
        {
            get
            {
                return _soundIsOn;
            }
            set
            {
                _soundIsOn = value;
                SingletonInstance<PreferenceManager>.Instance.SetBool(_KeySound, _soundIsOn);
            }
        }

        public event Action PointsUpdated;
        public int Points
        {
            get
            {
                if (_points < 0)
                {
                    _points = SingletonInstance<PreferenceManager>.Instance.GetInt(_KeyTotalPoints, 0);
                }
                return _points;
            }
            set
            {
                _points = value;
                SingletonInstance<PreferenceManager>.Instance.SetInt(_KeyTotalPoints, _points);
                // Listeners are notified on every assignment, including ones that leave the value
                // unchanged.
                if (PointsUpdated != null) PointsUpdated();
            }
        }

        public int TotalScore
        {
            get
            {
                if (_totalscore < 0)
                {
                    _totalscore = SingletonInstance<PreferenceManager>.Instance.GetInt(_KeyTotalScore, 0);
                }
                return _totalscore;
            }
            set
            {
                _totalscore = value;
                SingletonInstance<PreferenceManager>.Instance.SetInt(_KeyTotalScore, _totalscore);
            }
        }
        
        public int SelectedBallChallenge
		{
			get;
			set;
		}
		/// <summary>
		/// The getter always loads the saved value first, but returns the challenge value while
		/// IsChallenge is set. The setter updates the saved selection even in challenge mode.
		/// </summary>
		public int SelectedBall
        {
            get
            {
                if (_selectedBall < 0)
                {
                    _selectedBall = SingletonInstance<PreferenceManager>.Instance.GetInt(_KeySelectedBall, 0);
                }
                return IsChallenge ? SelectedBallChallenge: _selectedBall;
            }
            set
            {
                _selectedBall = value;
                SingletonInstance<PreferenceManager>.Instance.SetInt(_KeySelectedBall, _selectedBall);
            }
        }

        public int SelectedModeChallenge
		{
			get;
			set;
		}

        /// <summary>
        /// Uses the same lazy loading and challenge override as SelectedBall.
        /// </summary>
        public int SelectedMode
        {
            get
            {
                if (_selectedMode < 0)
                {
                    _selectedMode = SingletonInstance<PreferenceManager>.Instance.GetInt(_KeySelectedMode, 0);
                }
                return IsChallenge ? SelectedModeChallenge: _selectedMode;
            }
            set
            {
                _selectedMode = value;
                SingletonInstance<PreferenceManager>.Instance.SetInt(_KeySelectedMode, _selectedMode);
            }
        }

        public int SelectedThemeChallenge
		{
			get;
			set;
		}

        public int SelectedTheme
        {
            get
            {
                if (_selectedTheme < 0)
                {
                    _selectedTheme = SingletonInstance<PreferenceManager>.Instance.GetInt(_KeySelectedTheme, 0);
                }
                return IsChallenge ? SelectedThemeChallenge: _selectedTheme;
            }
            set
            {
                _selectedTheme = value;
                SingletonInstance<PreferenceManager>.Instance.SetInt(_KeySelectedTheme, _selectedTheme);
            }
        }

        public int SelectedBasketChallenge
		{
			get;
			set;
		}

        public int SelectedBasket
        {
            get
            {
                if (_selectedBasket < 0)
                {
                    _selectedBasket = SingletonInstance<PreferenceManager>.Instance.GetInt(_KeySelectedBasket, 0);
                }
                return IsChallenge ? SelectedBasketChallenge: _selectedBasket;
            }
            set
            {
                _selectedBasket = value;
                SingletonInstance<PreferenceManager>.Instance.SetInt(_KeySelectedBasket, _selectedBasket);
            }
        }

        public bool ChallangeOneLevel { get; internal set; }

        public bool ChallangeMovingBasket { get; internal set; }

        private bool[] _ownedBalls;
        public bool[] OwnedBalls
        {
            get
            {
                if (_ownedBalls == null)
                {
                    // Index 0 is the starter ball and counts as owned without a saved flag.
                    // Indices 1 to _BallsCount-1 read their key prefix plus the index, for example
                    // boughtball_3.
                    _ownedBalls = new bool[_BallsCount];
                    _ownedBalls[0] = true;
                    for (int i = 1; i < _BallsCount; i++)
                    {
                        _ownedBalls[i] = SingletonInstance<PreferenceManager>.Instance.GetBool(_KeyBoughtBall + i, false);
                    }

                    // Achievements 24, 25 and 26 unlock at 3, 5 and 8 owned balls, and each adds 1
                    // to BonusPercentage once. For example, loading 5 owned balls with none of
                    // them unlocked adds 2.
                    var ballsCount = _ownedBalls.Count(a => a);
                    if (ballsCount >= 3 && !SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(24))
                    {
                        this.BonusPercentage += 1;
                        SingletonInstance<AchievementsController>.Instance.UnlockAchievement(24);
                    }
                    if (ballsCount >= 5 && !SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(25))
                    {
                        this.BonusPercentage += 1;
                        SingletonInstance<AchievementsController>.Instance.UnlockAchievement(25);
                    }
                    if (ballsCount >= 8 && !SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(26))
                    {
                        this.BonusPercentage += 1;
                        SingletonInstance<AchievementsController>.Instance.UnlockAchievement(26);
                    }
                }
                return _ownedBalls;
            }
        }

        public bool IsLocalCall { get; internal set; }

        private bool[] _ownedModes;
        public bool[] OwnedModes
        {
            get
            {
                if (_ownedModes == null)
                {
                    // Mode 0 is always available; the other modes read their saved flags by index.
                    _ownedModes = new bool[_ModesCount];
                    _ownedModes[0] = true;
                    for (int i = 1; i < _ModesCount; i++)
                    {
                        _ownedModes[i] = SingletonInstance<PreferenceManager>.Instance.GetBool(_KeyBoughtMode + i, false);
                    }
                }
                return _ownedModes;
            }
        }

        private bool[] _ownedWallpapers;
        public bool[] OwnedWallpapers
        {
            get
            {
                if (_ownedWallpapers == null)
                {
                    // Unlike balls, modes and themes, wallpaper 0 is not owned by default and is
                    // read from preferences like the others.
                    _ownedWallpapers = new bool[_WallpapersCount];
                    for (int i = 0; i < _WallpapersCount; i++)
                    {
                        _ownedWallpapers[i] = SingletonInstance<PreferenceManager>.Instance.GetBool(_KeyBoughtWalpaper + i, false);
                    }
                }
                return _ownedWallpapers;
            }
        }

        private bool[] _ownedThemes;
        public bool[] OwnedThemes
        {
            get
            {
                if (_ownedThemes == null)
                {
                    _ownedThemes = new bool[_ThemesCount];
                    _ownedThemes[0] = true;
                    for (int i = 1; i < _ThemesCount; i++)
                    {
                        _ownedThemes[i] = SingletonInstance<PreferenceManager>.Instance.GetBool(_KeyBoughtTheme + i, false);
                    }
                }
                return _ownedThemes;
            }
        }

        private bool[] _ownedBasket;
        public bool[] OwnedBasket
        {
            get
            {
                if (_ownedBasket == null)
                {
                    // Only two baskets are handled, so _BasketsCount must be at least 2. Index 0
                    // is owned by default, and index 1 reads the single large-basket flag.
                    _ownedBasket = new bool[_BasketsCount];
                    _ownedBasket[0] = true;
                    _ownedBasket[1] = SingletonInstance<PreferenceManager>.Instance.GetBool(_KeyBoughtBasket, false);
                }
                return _ownedBasket;
            }
        }

        /// <summary>
        /// Updates the cached array and the saved flag, then repeats the collection checks, so a
        /// purchase that brings the count to 3, 5 or 8 balls unlocks the matching achievement.
        /// Reading OwnedBalls builds the array first if it has not been built yet.
        /// </summary>
        public void MarkBallAsOwned(int index)
        {
            OwnedBalls[index] = true;
            SingletonInstance<PreferenceManager>.Instance.SetBool(_KeyBoughtBall + index, true);

            var ballsCount = OwnedBalls.Count(a => a);
            if (ballsCount >= 3 && !SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(24))
            {
                this.BonusPercentage += 1;
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement(24);
            }
            if (ballsCount >= 5 && !SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(25))
            {
                this.BonusPercentage += 1;
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement(25);
            }
            if (ballsCount >= 8 && !SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(26))
            {
                this.BonusPercentage += 1;
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement(26);
            }
        }

        /// <summary>
        /// Stores the full preference key of the offered item under one fixed pending key,
        /// replacing any earlier pending item. SaveOfferAsOwned later marks that key as owned.
        /// </summary>
        public void MarkBallAsOffered(int index)
        {
            SingletonInstance<PreferenceManager>.Instance.SetString("oiitu", _KeyBoughtBall + index);
        }

        public void MarkModeAsOwned(int index)
        {
            OwnedModes[index] = true;
            SingletonInstance<PreferenceManager>.Instance.SetBool(_KeyBoughtMode + index, true);
        }

        public void MarkModeAsOffered(int index)
        {
            SingletonInstance<PreferenceManager>.Instance.SetString("oiitu", _KeyBoughtMode + index);
        }

        public void MarkWallpaperAsOwned(int index)
        {
            OwnedWallpapers[index] = true;
            SingletonInstance<PreferenceManager>.Instance.SetBool(_KeyBoughtWalpaper + index, true);

            // Each wallpaper has its own achievement, numbered 20 plus its index. For example,
            // wallpaper 2 unlocks achievement 22 and adds 1 to BonusPercentage the first time.
            if (!SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(20+index))
            {
                this.BonusPercentage += 1;
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement(20+index);
            }
        }

        public void MarkWallpaperAsOffered(int index)
        {
            SingletonInstance<PreferenceManager>.Instance.SetString("oiitu", _KeyBoughtWalpaper + index);
        }

        public void MarkThemeAsOwned(int index)
        {
            OwnedThemes[index] = true;
            SingletonInstance<PreferenceManager>.Instance.SetBool(_KeyBoughtTheme + index, true);

            // Theme achievements are numbered 27 plus the index, so theme 1 unlocks achievement
            // 28.
            if (!SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(27 + index))
            {
                this.BonusPercentage += 1;
                SingletonInstance<AchievementsController>.Instance.UnlockAchievement(27 + index);
            }
        }

        public void MarkThemeAsOffered(int index)
        {
            SingletonInstance<PreferenceManager>.Instance.SetString("oiitu", _KeyBoughtTheme + index);
        }

        /// <summary>
        /// The index chooses the array slot, but the saved flag is always the single large-basket
        /// key.
        /// </summary>
        public void MarkBasketAsOwned(int index)
        {
            OwnedBasket[index] = true;
            SingletonInstance<PreferenceManager>.Instance.SetBool(_KeyBoughtBasket, true);
        }

        /// <summary>
        /// Sets the pending item's stored key to true and then deletes the pending key. Dropping
        /// the ball, mode, theme and wallpaper caches makes their next read reload from
        /// preferences, which also re-runs the ball collection checks. The basket cache is left in
        /// place.
        /// </summary>
        public void SaveOfferAsOwned()
        {
            var key = SingletonInstance<PreferenceManager>.Instance.GetString("oiitu");
            SingletonInstance<PreferenceManager>.Instance.SetBool(key, true);
            SingletonInstance<PreferenceManager>.Instance.Delete("oiitu");
            _ownedBalls = null;
            _ownedModes = null;
            _ownedThemes = null;
            _ownedWallpapers = null;
        }

        /// <summary>
        /// Finds the UIController in the scene on every call and shows a dialog containing the
        /// reward amount.
        /// </summary>
        public void ShowRewardRecieve(int reward)
        {
            FindObjectOfType<UIController>().ShowDialog(String.Concat("WOW, You have recieved " ,reward," points as reward for Challenge"));
        }

        /// <summary>
        /// The ads flag is written to PlayerPrefs directly rather than through PreferenceManager,
        /// and AdIsRemoved reads it from there; any value above 0 counts as removed.
        /// </summary>
        public void RemoveAds()
        {
            PlayerPrefs.SetInt(_KeyRemoveads, 1);
            AdsManager.DestroyAds();
        }

        public bool AdIsRemoved()
        {
            return PlayerPrefs.GetInt(this._KeyRemoveads, 0) > 0;
        }
    }
}
