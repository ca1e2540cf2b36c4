/*
 * Lists achievement kinds as an enum with implicit values counted from zero in declaration order.
 */
using UnityEngine;

namespace Telrolin.ArcadeMachine.UI
{
    /// <summary>
    /// Rate is 0, LikeUs 1, PointShooter100 2, up to UnlockTheme3 at 31, so inserting or reordering
    /// members shifts every later number stored or compared as an int.
    /// </summary>
    public enum Achievemnts
    {
        Rate,
        LikeUs,
        PointShooter100,
        PointShooter500,
        PointShooter1000,
        PointShooter5000,
        PointShooter10000,
        PointShooter20000,
        PointShooter50000,
        PointShooter100000,
        RowShooter5,
        RowShooter10,
        RowShooter20,
        RowShooter30,
        RowShooter40,
        RowShooter50,
        DoubleShoot,
        Level1Shoot40,
        Level2Shoot50,
        Level3Shoot40,
        Level4Shoot40,
        UnlockWallpaper1,
        UnlockWallpaper2,
        UnlockWallpaper3,
        UnlockWallpaper4,
        Unlock3DifferentBalls,
        Unlock5DifferentBalls,
        Unlock10DifferentBalls,
        BankShot,
        UnlockTheme1,
        UnlockTheme2,
        UnlockTheme3
    }
}
