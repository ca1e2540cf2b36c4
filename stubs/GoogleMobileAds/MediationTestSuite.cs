// Stands in for GoogleMobileAdsMediationTestSuite.Api.MediationTestSuite (the Google Mobile Ads
// Mediation Test Suite): Show() goes through a stand-in client that implements the project's own
// GoogleMobileAdsMediationTestSuite.Common.IMediationTestClient; the client logs that the suite
// opened and raises OnMediationTestSuiteDismissed, which the suite logs and records.
//
// Why reflection: IMediationTestClient is declared in src/ (assembly ArcadeMachine), which references
// this assembly, so no class here can name it at compile time without a cycle. On the first Show the
// suite finds that interface among the loaded assemblies (it is loaded: its caller AdsManager lives
// there) and makes the client with System.Reflection.DispatchProxy, whose Invoke below answers the
// interface's members (add/remove of the event, the AdRequest setter, Show). The suite then talks to
// it only through the interface. Nothing in src/ or the host has to set anything up.
using System;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAdsMediationTestSuite.Api
{
    public static class MediationTestSuite
    {
        const string ClientInterface = "GoogleMobileAdsMediationTestSuite.Common.IMediationTestClient";
        static object client;
        static Type clientType;

        static void HostReset() { client = null; clientType = null; }

        public static void Show()
        {
            if (client == null && !MakeClient())
            {
                Debug.LogError("MediationTestSuite: no " + ClientInterface + " is loaded");
                return;
            }
            clientType.GetMethod("Show", Type.EmptyTypes).Invoke(client, null);
        }

        static bool MakeClient()
        {
            clientType = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(ClientInterface, false)).FirstOrDefault(t => t != null);
            if (clientType == null) return false;
            client = DispatchProxy.Create(clientType, typeof(MediationTestClient));
            clientType.GetEvent("OnMediationTestSuiteDismissed")
                .AddEventHandler(client, new EventHandler<EventArgs>(OnDismissed));
            return true;
        }

        static void OnDismissed(object sender, EventArgs args)
        {
            EngineHost.Record("ads", "mediation test suite dismissed");
        }
    }

    /// <summary>The stand-in client: a proxy that implements IMediationTestClient at run time.</summary>
    class MediationTestClient : DispatchProxy
    {
        Delegate dismissed;
        AdRequest request;

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            switch (targetMethod.Name)
            {
                case "add_OnMediationTestSuiteDismissed": dismissed = Delegate.Combine(dismissed, (Delegate)args[0]); break;
                case "remove_OnMediationTestSuiteDismissed": dismissed = Delegate.Remove(dismissed, (Delegate)args[0]); break;
                case "set_AdRequest": request = (AdRequest)args[0]; break;
                case "Show":
                    string from = args.Length > 0 ? " for app " + args[0] : "";
                    EngineHost.Record("ads", "mediation test suite opened" + from);
                    dismissed?.DynamicInvoke(this, EventArgs.Empty);
                    break;
            }
            return null;
        }
    }
}
