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
            GameObject camera = SceneKit.Make("Main Camera", new Vector3(0, 1, -10));
            camera.tag = "MainCamera";
            UiBuilder.Add<Camera>(camera);

            GameObject canvas = SceneKit.Ui("SplashCanvas");
            UiBuilder.Add<CanvasScaler>(canvas);
            UiBuilder.Add<SplashCanvas>(canvas).splashTime = 4f;
            UiBuilder.Add<Image>(SceneKit.Ui("Logo", canvas.transform)).sprite = SceneKit.Blank("splash_logo");
        }
    }
}
