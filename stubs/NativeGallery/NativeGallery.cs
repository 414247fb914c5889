// Stand-in for the NativeGallery and NativeCamera plug-ins: the gallery and the camera give a copy
// of the image file that GALLERY_IMAGE names, in the app's cache, on a later frame (null, i.e.
// cancelled, when it is unset); LoadImageAtPath reads a picture file into a Texture2D.
using System;
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission
    {
        Granted = 1,
    }

    public static Permission GetImageFromGallery(Action<string> callback, string title, string mime, int maxSize)
    {
        var path = PickedImage("");
        Engine.Post(() => callback(path));
        return Permission.Granted;
    }

    /// <summary>A copy in the cache named prefix + the file's name, as the plug-ins hand out; null when none is set.</summary>
    internal static string PickedImage(string prefix)
    {
        var source = Environment.GetEnvironmentVariable("GALLERY_IMAGE");
        if (string.IsNullOrEmpty(source))
        {
            return null;
        }
        var path = Path.Combine(Application.temporaryCachePath, prefix + Path.GetFileName(source));
        File.Copy(source, path, true);
        return path;
    }
}

public static class NativeCamera
{
    public enum Permission
    {
        Granted = 1,
    }

    public static Permission TakePicture(Action<string> callback, int maxSize)
    {
        var path = NativeGallery.PickedImage("IMG_");
        Engine.Post(() => callback(path));
        return Permission.Granted;
    }

    public static Texture2D LoadImageAtPath(string imagePath)
    {
        var texture = new Texture2D(2, 2);
        return texture.LoadImage(File.ReadAllBytes(imagePath)) ? texture : null;
    }
}
