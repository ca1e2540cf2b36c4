using Telrolin.Game.Utils;
using Telrolin.Plugins.GameServices;

namespace Telrolin.Plugins.Achievements
{
    /// <summary>
    /// Achievements by number, in the order of their Google Play ids: 0 rate us, 1 like us, 2-9 the
    /// point shooters, 10-14 in a row, 15 double shoot, 16-19 the level shots, 20-23 wallpapers,
    /// 24-26 different balls, 27 bank shot, 28-30 themes. An unlock is saved and reported to the
    /// game service.
    /// </summary>
    public class AchievementsController : SingletonInstance<AchievementsController>
    {
        private readonly string[] _googleIds =
        {
            GPGSIds.achievement_rate_us,
            GPGSIds.achievement_like_us_on_facebook,
            GPGSIds.achievement_100_point_shooter,
            GPGSIds.achievement_500_point_shooter,
            GPGSIds.achievement_1000_point_shooter,
            GPGSIds.achievement_5000_point_shooter,
            GPGSIds.achievement_10000_point_shooter,
            GPGSIds.achievement_20000_point_shooter,
            GPGSIds.achievement_50000_point_shooter,
            GPGSIds.achievement_100000_point_shooter,
            GPGSIds.achievement_5_in_a_row_shooter,
            GPGSIds.achievement_10_in_a_row_shooter,
            GPGSIds.achievement_20_in_a_row_shooter,
            GPGSIds.achievement_30_in_a_row_shooter,
            GPGSIds.achievement_50_in_a_row_shooter,
            GPGSIds.achievement_double_shoot,
            GPGSIds.achievement_40_shots_on_level_1,
            GPGSIds.achievement_50_shots_on_level_2,
            GPGSIds.achievement_40_shots_on_level_3,
            GPGSIds.achievement_40_shots_on_level_4,
            GPGSIds.achievement_unlock_wallpaper_1,
            GPGSIds.achievement_unlock_wallpaper_2,
            GPGSIds.achievement_unlock_wallpaper_3,
            GPGSIds.achievement_unlock_wallpaper_4,
            GPGSIds.achievement_unlock_3_different_ball,
            GPGSIds.achievement_unlock_5_different_ball,
            GPGSIds.achievement_unlock_10_different_ball,
            GPGSIds.achievement_bank_shot,
            GPGSIds.achievement_unlock_theme_1,
            GPGSIds.achievement_unlock_theme_2,
            GPGSIds.achievement_unlock_theme_3,
        };

        public bool AchievementIsUnlocked(int index)
        {
            return SingletonInstance<PreferenceManager>.Instance.GetBool(PreferenceKeyFor(index));
        }

        /// <summary>
        /// Saves the unlock at once, then reports it under the achievement's Google Play id.
        /// </summary>
        public void UnlockAchievement(int index)
        {
            SingletonInstance<PreferenceManager>.Instance.SetBool(PreferenceKeyFor(index), true);
            SingletonInstance<PreferenceManager>.Instance.Save();
            SingletonInstance<GameServiceController>.Instance.UnlockAchievement(_googleIds[index]);
        }

        private string PreferenceKeyFor(int index)
        {
            return "achievement_" + index;
        }
    }
}
