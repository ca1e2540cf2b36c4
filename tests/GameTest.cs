using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts a fresh engine with its own data folder and the scenes as example/ builds
    /// them, and fails if a script threw (unless the test takes the exceptions it expects).
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "arcade-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            EngineHost.Reset(DataPath);
            Scenes.RegisterAll();
        }

        /// <summary>Runs host commands, as typed into example/.</summary>
        protected static void Do(params string[] commands)
        {
            foreach (string c in commands) Program.Run(c);
        }

        protected static void Load(string scene) => EngineHost.LoadScene(scene);

        /// <summary>The program's start: the splash, with the ad manager, until the menu is loaded.</summary>
        protected static void LoadMenu()
        {
            Load("Splash");
            while (EngineHost.ActiveScene != "Menu_2") EngineHost.Step();
        }

        protected static T Find<T>(string name) where T : Component => Program.Find(name).GetComponent<T>();

        public virtual void Dispose()
        {
            Exception[] thrown = EngineHost.Exceptions.ToArray();
            EngineHost.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
            Assert.Empty(thrown);
        }
    }
}
