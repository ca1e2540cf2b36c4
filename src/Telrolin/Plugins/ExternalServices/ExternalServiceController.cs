using Telrolin.Game.Utils;
using UnityEngine;

namespace Telrolin.Plugins.ExternalServices
{
    /// <summary>
    /// Singleton front for the native services: each call goes to the platform's IExternalService,
    /// the Android bridge on Android and the logging editor service elsewhere.
    /// </summary>
    public class ExternalServiceController : SingletonInstance<ExternalServiceController>
    {
        IExternalService externalService;

        protected override void PersonalAwake()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                externalService = new AndroidExternalServiceController();
            }
            else
            {
                externalService = new EditorExternalServiceController();
            }
        }

        public void OpenMoreApps()
        {
            externalService.OpenMoreApps();
        }

        public void OpenShareView(string shareContent, string shareImagePath)
        {
            externalService.OpenShareView(shareContent, shareImagePath);
        }

        public void SaveWallpaperToLibrary(byte[] data, string name)
        {
            externalService.SaveWallpaperToLibrary(data, name);
        }
    }
}
