/*
 * Implements IExternalService without any native call. Each method only logs its name to the Unity
 * console; sharing also logs the text and path, and SaveWallpaperToLibrary logs the name but not
 * the byte data.
 */
using UnityEngine;

namespace Telrolin.Plugins.ExternalServices
{
    public class EditorExternalServiceController : IExternalService
    {
        public void OpenMoreApps()
        {
            Debug.Log("NATIVE CALL: OpenMoreApps");
        }

        public void OpenRateUs()
        {
            Debug.Log("NATIVE CALL: OpenRateUs");
        }

        public void AskToRateUs()
        {
            Debug.Log("NATIVE CALL: AskToRateUs");
        }

        public void InitializeBasicSDKs()
        {
            Debug.Log("NATIVE CALL: InitializeBasicSDKs");
        }

        public void InitializeAdditionalSDKs()
        {
            Debug.Log("NATIVE CALL: InitializeAdditionalSDKs");
        }

        public void OpenShareView(string content, string path)
        {
            Debug.Log("NATIVE CALL: OpenShareView " + content + " " + path);
        }

        public void SaveWallpaperToLibrary(byte[] data, string name)
        {
            Debug.Log("NATIVE CALL: SaveWallpaperToLibrary " + name);
        }
    }
}
