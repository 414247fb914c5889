/*
 * Downloads a URL into a cache folder under persistentDataPath, naming the file from the URL's
 * hash code and extension so a repeat request finds it and completes at once. A new download first
 * trims the cache to MAX_CACHE_NUM files, writes to a .tmp name through WebClient and renames the
 * file on success before calling the completion callback. One instance holds one URL and callback
 * pair at a time.
 */
using System.Collections;
using System.Net;
using System.ComponentModel;
using System.Linq;
using System.IO;
using UnityEngine;

public class ResDownloadManager {
	public static string DOWNLOAD_DIR="Download";
    public static string PREFIX = "lvr_";
    public static string TMP = ".tmp";
	public static int MAX_CACHE_NUM = 500; 
	public static string persistentDataPath=Application.persistentDataPath;
	static public IEnumerator LoadLocalImage(string path,System.Action<Texture2D> onCompletedAction){
		WWW www = new WWW("file://"+path);
		yield return www;
		if (onCompletedAction != null) {
			onCompletedAction (www.texture);
		}
	}

    private string localFile;
    private System.Action<float> onProgressAction;
    private System.Action<string> onCompletedAction;
	private System.Action<Texture2D> onImageCompletedAction;
    private string url;


    public void DownloadFile(string url, System.Action<float> onProgressAction, System.Action<string> onCompletedAction)
    {
        if (string.IsNullOrEmpty(url))
            return;
        this.url = url;
        localFile = GetLocalFile(url.GetHashCode().ToString(), url);
        this.onProgressAction = onProgressAction;
        this.onCompletedAction = onCompletedAction;
        if (File.Exists(localFile))
        {
            NotifyCompleted(localFile);
            return;
        }
        // GetLocalFile above creates the download folder, so DeleteOldFiles can list it.
        DeleteOldFiles();
        DoDownload();
    }

    private void DoDownload()
    {
        WebClient client = new WebClient();
        client.DownloadFileCompleted += new AsyncCompletedEventHandler(OnDownloadCompleted);
        client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(OnDownloadProgressChanged);
        // The .tmp suffix keeps a partial file from matching the final name that File.Exists
        // checks.
        client.DownloadFileAsync(new System.Uri(url), localFile + TMP);
    }

    public void OnDownloadCompleted(object sender, AsyncCompletedEventArgs e)
    {
        (sender as WebClient)?.Dispose();
        // Null event args count as success; on an error only the message is logged and the
        // completion callback never runs.
        if (e == null || e.Error == null)
        {
            File.Move(localFile + TMP, localFile);
            NotifyCompleted(localFile);
            return;
        }
        Debug.Log(e.Error.Message);
    }

    public void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        if (e != null)
        {
            Debug.Log("Download progress:" + e.ProgressPercentage);
            NotifyProgress(e.ProgressPercentage);
        }
    }


    public static string GetLocalFile(string url) {
        return GetLocalFile(url.GetHashCode().ToString(), url);
    }

    public static string GetLocalFile(string resourceId, string url) {
		var extension=Path.GetExtension(url);
		string localDir=persistentDataPath+"/"+DOWNLOAD_DIR;
		if(!Directory.Exists(localDir))
			Directory.CreateDirectory(localDir);
        // For example, resource id 123 and a .png URL give Download/lvr_123.png under
        // persistentDataPath.
        return localDir + "/" + PREFIX + resourceId+extension;
    }

    public static string GetLocalFileUrl(string resourceId, string url) {
        return string.Format("file://{0}", GetLocalFile(resourceId, url));
    }

    public static bool IsFileExit(string resourceId, string url)
    {
        return File.Exists(GetLocalFile(resourceId,url));
    }

   
   

    
    public void NotifyCompleted(string path)
    {
        if (onCompletedAction != null)
        {
            onCompletedAction(path);
        }
    }
   

    public void NotifyProgress(float percentage)
    {
        if (onProgressAction != null)
        {
            onProgressAction(percentage);
        }
    }

    public void DeleteOldFiles()
    {
        var directory =new DirectoryInfo( persistentDataPath + "/" + DOWNLOAD_DIR);
        FileInfo[] fileInfos = directory.GetFiles(PREFIX + "*");
        if (fileInfos.Length > MAX_CACHE_NUM)
        {
            // Oldest write times come first, so the surplus oldest files go: 503 files with a
            // limit of 500 delete the 3 oldest.
            var fileSortList = fileInfos.OrderBy(f=>f.LastWriteTime);
            var it = fileSortList.GetEnumerator();
            for (int i = 0; i < fileSortList.Count() - MAX_CACHE_NUM;++i)
            {
                if (it.MoveNext())
                    it.Current.Delete();
            }
        }
    }
}
