/*
 * Declares calls for more-apps and rating screens, sharing, saving wallpaper bytes under a name,
 * and two SDK initialization steps.
 */
namespace Telrolin.Plugins.ExternalServices
{
    public interface IExternalService
    {
        void OpenMoreApps();

        void OpenRateUs();

        void AskToRateUs();

        void OpenShareView(string shareContent, string shareImagePath);

        void SaveWallpaperToLibrary(byte[] data, string name);

        void InitializeBasicSDKs();

        void InitializeAdditionalSDKs();
    }
}
