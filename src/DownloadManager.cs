/*
 * Caches remote files in the app's persistent data folder, with one local file per URL.
 * DownloadFile works out the local path. If that file already exists, it reports at once through
 * the callback with false. Otherwise it trims the cache and downloads asynchronously to a ".tmp"
 * file, which is renamed on success before the callback gets true. Each instance stores a single
 * url, path and callback, so use a new instance for each download.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;

public class DownloadManager
{
    public static string PREFIX = "vdad_";
    public static string TMP = ".tmp";
    public static int MAX_CACHE_NUM = 20;

    private string localFile;
    private Action<bool> onCompletedAction;
    private string url;

    public void DownloadFile(string url, Action<bool> onCompletedAction)
    {
        // An empty url returns here, and the callback is never invoked.
        if (string.IsNullOrEmpty(url)) return;
        this.url = url;
        localFile = GetLocalFile(url);
        this.onCompletedAction = onCompletedAction;

        if (File.Exists(localFile))
        {
            // False tells the caller the file came from the cache and was not fetched now.
            NotifyCompleted(false);
        }
        else
        {
            DeleteOldFiles();
            DoDownload();
        }
    }

    private void DoDownload()
    {
        WebClient client = new WebClient();
        client.DownloadFileCompleted += OnDownloadCompleted;
        // Writing to the ".tmp" name means a partial download is never visible under the final
        // name that File.Exists checks.
        client.DownloadFileAsync(new Uri(url), localFile + TMP);
    }

    public void OnDownloadCompleted(object sender, AsyncCompletedEventArgs e)
    {
        (sender as WebClient)?.Dispose();
        // On error the ".tmp" file is left in place and the callback is not called.
        if (e != null && e.Error != null) return;
        File.Move(localFile + TMP, localFile);
        NotifyCompleted(true);
    }

    public static string GetLocalFile(string url)
    {
        string extension = Path.GetExtension(url);
        // Base64 of the URL makes a unique name per URL, its '/' as '_' so the name stays in the
        // folder; the URL's extension is kept so players can recognise the file type.
        string base64 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(url)).Replace('/', '_');

        return Application.persistentDataPath + "/" + PREFIX + base64 + extension;
    }

    /// <summary>
    /// Checks only the finished file; a pending ".tmp" download does not count.
    /// </summary>
    public static bool IsFileExit(string url)
    {
        return File.Exists(GetLocalFile(url));
    }

    public void NotifyCompleted(bool isDownload)
    {
        if (onCompletedAction != null) onCompletedAction(isDownload);
    }

    public void DeleteOldFiles()
    {
        DirectoryInfo directory = new DirectoryInfo(Application.persistentDataPath);
        FileInfo[] files = directory.GetFiles(PREFIX + "*");
        // Up to MAX_CACHE_NUM prefixed files are kept, and ".tmp" files match the prefix too.
        // Example: with 23 files, the 3 with the oldest write times are deleted. The trim runs
        // before a download, so the count can reach 21 afterwards.
        if (files.Length <= MAX_CACHE_NUM) return;

        var sortedFiles = files.OrderBy(f => f.LastWriteTime);
        var iter = sortedFiles.GetEnumerator();
        for (int i = 0; i < sortedFiles.Count() - MAX_CACHE_NUM; i++)
        {
            if (iter.MoveNext()) iter.Current.Delete();
        }
    }

}
