/// <summary>
/// Repeats GPGSIds exactly: the same 32 constant names with the same values in the same order, 31
/// achievement names and one leaderboard name. The two classes are independent, so a value changed
/// in one is not changed in the other, and code using either class gets whichever literal that
/// class holds. Being const, these literals are copied into callers at compile time, so callers
/// must be rebuilt to see a new value.
/// </summary>
public static class GPSConstants
{
    /// <summary>
    /// Names and values stay in step with GPGSIds member by member, which makes comparing the two
    /// classes a row-by-row check.
    /// </summary>
    public const string achievement_unlock_theme_1 = "CgkIjufHw-MREAIQHg";
    public const string achievement_unlock_theme_2 = "CgkIjufHw-MREAIQHw";
    public const string achievement_unlock_theme_3 = "CgkIjufHw-MREAIQIA";
    public const string achievement_10000_point_shooter = "CgkIjufHw-MREAIQCA";
    public const string achievement_unlock_wallpaper_1 = "CgkIjufHw-MREAIQFg";
    public const string achievement_1000_point_shooter = "CgkIjufHw-MREAIQBg";
    public const string achievement_30_in_a_row_shooter = "CgkIjufHw-MREAIQDw";
    public const string achievement_100_point_shooter = "CgkIjufHw-MREAIQBA";
    public const string achievement_unlock_3_different_ball = "CgkIjufHw-MREAIQGg";
    public const string achievement_unlock_10_different_ball = "CgkIjufHw-MREAIQHA";
    public const string achievement_50000_point_shooter = "CgkIjufHw-MREAIQCg";
    /// <summary>
    /// Shares its value with GPGSIds.leaderboard_basketball_machine and is likewise the single
    /// leaderboard constant among achievement ones.
    /// </summary>
    public const string leaderboard_basketball_machine = "CgkIjufHw-MREAIQAQ";
    public const string achievement_50_in_a_row_shooter = "CgkIjufHw-MREAIQEA";
    public const string achievement_double_shoot = "CgkIjufHw-MREAIQEQ";
    public const string achievement_like_us_on_facebook = "CgkIjufHw-MREAIQAw";
    public const string achievement_rate_us = "CgkIjufHw-MREAIQAg";
    public const string achievement_unlock_5_different_ball = "CgkIjufHw-MREAIQGw";
    public const string achievement_50_shots_on_level_2 = "CgkIjufHw-MREAIQEw";
    public const string achievement_20000_point_shooter = "CgkIjufHw-MREAIQCQ";
    public const string achievement_unlock_wallpaper_2 = "CgkIjufHw-MREAIQFw";
    public const string achievement_unlock_wallpaper_3 = "CgkIjufHw-MREAIQGA";
    public const string achievement_unlock_wallpaper_4 = "CgkIjufHw-MREAIQGQ";
    public const string achievement_5_in_a_row_shooter = "CgkIjufHw-MREAIQDA";
    public const string achievement_100000_point_shooter = "CgkIjufHw-MREAIQCw";
    public const string achievement_40_shots_on_level_1 = "CgkIjufHw-MREAIQEg";
    public const string achievement_20_in_a_row_shooter = "CgkIjufHw-MREAIQDg";
    public const string achievement_40_shots_on_level_3 = "CgkIjufHw-MREAIQFA";
    public const string achievement_40_shots_on_level_4 = "CgkIjufHw-MREAIQFQ";
    public const string achievement_500_point_shooter = "CgkIjufHw-MREAIQBQ";
    public const string achievement_5000_point_shooter = "CgkIjufHw-MREAIQBw";
    public const string achievement_bank_shot = "CgkIjufHw-MREAIQHQ";
    public const string achievement_10_in_a_row_shooter = "CgkIjufHw-MREAIQDQ";
}
