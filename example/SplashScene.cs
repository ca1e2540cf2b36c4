// The scene "Splash" (build index 0): the splash canvas, which loads the menu after half its
// splashTime (2 seconds).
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
        }
    }
}
