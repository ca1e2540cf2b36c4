using System.Diagnostics;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class GameTests : GameTest
    {
        readonly ITestOutputHelper _out;
        public GameTests(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Timing()
        {
            var sw = Stopwatch.StartNew();
            Load("Menu_2");
            EngineHost.Wait(1.5f);
            Load("Game_2");
            _out.WriteLine("load " + sw.ElapsedMilliseconds);
            for (int i = 0; i < 12; i++) { EngineHost.Wait(5f); _out.WriteLine(i + " " + sw.ElapsedMilliseconds + " logs " + EngineHost.Logs.Count + " objs " + EngineHost.Objects.Count); }
        }
    }
}
