// The scene "Pay" (build index 4): the Facebook SDK's Pay test menu (IMGUI: a "Product: " text
// field and the button "Call Pay").
using System;
using UnityEngine;

namespace Example
{
    public static class PayScene
    {
        public static void Build()
        {
            SceneKit.MakeCamera(new Vector3(0, 1, -10));

            // Pay is internal to the game's assembly; the scene file names its script by type.
            Type pay = typeof(SplashCanvas).Assembly.GetType("Facebook.Unity.Example.Pay", true);
            SceneKit.Add(SceneKit.Make("Pay"), pay);
        }
    }
}
