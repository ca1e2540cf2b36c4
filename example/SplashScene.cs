// The scene "Splash" (build index 0): the splash canvas, which loads the menu after half its
// splashTime (2 seconds), and the ad manager, which stays across scene loads (its IMGUI debug
// button "Open Test Suit" opens the mediation test suite). Only this first scene holds it, so a
// manager that AppData destroyed because ads were removed never comes back with the menu.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class SplashScene
    {
        public static void Build()
        {
            SceneKit.MakeCamera(new Vector3(0, 1, -10));

            GameObject canvas = SceneKit.Ui("SplashCanvas");
            SceneKit.Add<CanvasScaler>(canvas);
            SceneKit.Add<SplashCanvas>(canvas).splashTime = 4f;
            SceneKit.Add<Image>(SceneKit.Ui("Logo", canvas.transform)).sprite = SceneKit.Blank("splash_logo");

            AdsManager ads = SceneKit.Add<AdsManager>(SceneKit.Make("AdsManager"));
            AdsData adsData = ScriptableObject.CreateInstance<AdsData>();
            adsData.name = "AdsData";
            adsData.Android = new AdsData.PlatformSpecific
            {
                AppID = "ca-app-pub-3940256099942544~3347511713",
                InterstialID = "ca-app-pub-3940256099942544/1033173712",
                BannerID = "ca-app-pub-3940256099942544/6300978111",
                RewardedID = "ca-app-pub-3940256099942544/5224354917",
            };
            adsData.IOS = new AdsData.PlatformSpecific
            {
                AppID = "ca-app-pub-3940256099942544~1458002511",
                InterstialID = "ca-app-pub-3940256099942544/4411468910",
                BannerID = "ca-app-pub-3940256099942544/2934735716",
                RewardedID = "ca-app-pub-3940256099942544/1712485313",
            };
            SceneKit.SetField(ads, "AdsData", adsData);
            ads.DebugTestSuit = true;
        }
    }
}
