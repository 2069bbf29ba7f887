// Stand-in for the CoBA image download service (FSDownloadManager): downloads an image over HTTP to the
// file named, then tells the listener on the loop's thread; GetPath gives the file of a finished download.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace Tizen.TV.Service.CoBA.Common
{
    public interface IFSDownloadManagerListener
    {
        void OnDownloadComplete(bool isFSDMSuccess, FSDownloadManager.FSUrl url);
    }

    public partial class FSDownloadManager
    {
        static readonly HttpClient client = new HttpClient();
        static readonly Dictionary<string, string> done = new Dictionary<string, string>();

        public partial class FSUrl
        {
            public FSUrl(string packageName, string subPath, string url) : this(url, subPath)
            {
            }

            public string url;
            public string fullfilename;
        }

        public string GetPath(string url, bool check)
        {
            return url != null && done.TryGetValue(url, out string path) && File.Exists(path) ? path : null;
        }

        public async void RequestDownloadImage(FSUrl url, IFSDownloadManagerListener listener, string filePath)
        {
            url.fullfilename = filePath;
            bool ok = false;
            try
            {
                byte[] bytes = await client.GetByteArrayAsync(url.url);
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                File.WriteAllBytes(filePath, bytes);
                done[url.url] = filePath;
                ok = true;
            }
            catch (Exception e)
            {
                Platform.Host.Log("E", "FSDownloadManager", url.url + ": " + e.Message);
            }
            Platform.Host.Post(() => listener?.OnDownloadComplete(ok, url));
        }
    }
}
