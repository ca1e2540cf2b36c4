using UnityEngine;

namespace Example
{
    /// <summary>The build settings: every scene by name and build index, with the code that builds it.</summary>
    public static class Scenes
    {
        public static void RegisterAll()
        {
            EngineHost.RegisterScene("Splash", 0, SplashScene.Build);
            EngineHost.RegisterScene("Menu_2", 1, MenuScene.Build);
            EngineHost.RegisterScene("Game_2", 2, GameScene.Build);
            EngineHost.RegisterScene("GameController", 3, GameControllerScene.Build);
            EngineHost.RegisterScene("Pay", 4, PayScene.Build);
        }
    }
}
