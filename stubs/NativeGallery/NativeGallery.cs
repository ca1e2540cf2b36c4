// Stands in for NativeGallery (the plugin that saves images to the device's photo gallery).
// The gallery is a folder: SaveImageToGallery writes the bytes to
// Application.persistentDataPath/<album>/<filename>.png ("<filename> (2).png" and on when that
// file exists, so every save is kept), and records it. The permission is asked once and granted.
//
// Host knob (public static, reset by HostReset):
//   NativeGallery.CurrentPermission - what CheckPermission answers (ShouldAsk until RequestPermission
//                                     grants it; the host may set Granted or Denied).
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    /// <summary>Called with null when the image was saved, else with the error.</summary>
    public delegate void MediaSaveCallback(string error);

    public static Permission CurrentPermission = Permission.ShouldAsk;

    static void HostReset() { CurrentPermission = Permission.ShouldAsk; }

    public static Permission CheckPermission() => CurrentPermission;

    public static Permission RequestPermission()
    {
        CurrentPermission = Permission.Granted;
        EngineHost.Record("gallery", "permission granted");
        return CurrentPermission;
    }

    public static Permission SaveImageToGallery(byte[] mediaBytes, string album, string filename, MediaSaveCallback callback = null)
    {
        if (CurrentPermission != Permission.Granted)
        {
            callback?.Invoke("Permission not granted");
            return CurrentPermission;
        }
        string folder = Path.Combine(Application.persistentDataPath, album);
        Directory.CreateDirectory(folder);
        string name = Path.HasExtension(filename) ? filename : filename + ".png";
        string path = Path.Combine(folder, name);
        for (int n = 2; File.Exists(path); n++)
            path = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + " (" + n + ")" + Path.GetExtension(name));
        File.WriteAllBytes(path, mediaBytes);
        EngineHost.Record("gallery", "saved " + path);
        callback?.Invoke(null);
        return Permission.Granted;
    }
}
