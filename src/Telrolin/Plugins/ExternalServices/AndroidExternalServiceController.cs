/*
 * Implements IExternalService on Android by forwarding each call, by method name, to a Java
 * ExternalServiceProvider object. That provider is built on first use from the current Unity
 * activity, which is looked up once and cached. Every public method except InitializeBasicSDKs
 * builds the provider first if it is missing. The Java side must expose methods with these exact
 * names and argument lists, or the call fails at run time.
 */
using UnityEngine;

namespace Telrolin.Plugins.ExternalServices
{
    public class AndroidExternalServiceController : IExternalService
    {
        AndroidJavaObject _nativeExternalServiceProvider;
        AndroidJavaObject _UnityActivity;

        AndroidJavaObject UnityActivity
        {
            get
            {
                if (_UnityActivity == null)
                {
                    // The UnityPlayer class handle is disposed once currentActivity has been read,
                    // but the activity reference itself is kept in the field.
                    using (var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        _UnityActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    }
                }
                return _UnityActivity;
            }
        }

        public void OpenMoreApps()
        {
            if (_nativeExternalServiceProvider == null)
            {
                InitializeBasicSDKs();
            }
            _nativeExternalServiceProvider.Call("OpenMoreApps");
        }

        public void OpenRateUs()
        {
            if (_nativeExternalServiceProvider == null)
            {
                InitializeBasicSDKs();
            }
            _nativeExternalServiceProvider.Call("OpenRateUs");
        }

        public void AskToRateUs()
        {
            if (_nativeExternalServiceProvider == null)
            {
                InitializeBasicSDKs();
            }
            _nativeExternalServiceProvider.Call("AskToRateUs");
        }

        public void OpenShareView(string shareContent, string shareImagePath)
        {
            if (_nativeExternalServiceProvider == null)
            {
                InitializeBasicSDKs();
            }
            // Arguments are packed in the order the Java method receives them.
            _nativeExternalServiceProvider.Call("OpenShareView", new object[] { shareContent, shareImagePath });
        }

        public void SaveWallpaperToLibrary(byte[] data, string name)
        {
            if (_nativeExternalServiceProvider == null)
            {
                InitializeBasicSDKs();
            }
            _nativeExternalServiceProvider.Call("SaveWallpaperToLibrary", new object[] { data, name });
        }

        public void InitializeBasicSDKs()
        {
            // Each call builds a new provider and replaces the field, so calling this again after
            // first use swaps in a fresh Java object.
            _nativeExternalServiceProvider = new AndroidJavaObject("com.telrolin.natives.ExternalServiceProvider", UnityActivity);
        }

        public void InitializeAdditionalSDKs()
        {
            if (_nativeExternalServiceProvider == null)
            {
                InitializeBasicSDKs();
            }
            _nativeExternalServiceProvider.Call("InitializeAdditionalSDKs");
        }

        public void OpenAndroidApp(string id)
        {
            if (_nativeExternalServiceProvider == null)
            {
                InitializeBasicSDKs();
            }
            _nativeExternalServiceProvider.Call("OpenAndroidApp", new object[] { id });
        }
    }
}
