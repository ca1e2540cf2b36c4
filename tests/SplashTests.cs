/*
 * Loads the splash scene, checks it is still active after 0.2 seconds, then checks that Menu_2 is
 * active after three more seconds.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SplashTests : GameTest
    {
        [Fact]
        public void SplashLoadsTheMenuAfterHalfItsTime()
        {
            Load("Splash");
            Assert.Equal("Splash", EngineHost.ActiveScene);
            EngineHost.Wait(0.2f);
            Assert.Equal("Splash", EngineHost.ActiveScene);
            EngineHost.Wait(3f);
            Assert.Equal("Menu_2", EngineHost.ActiveScene);
        }
    }
}
