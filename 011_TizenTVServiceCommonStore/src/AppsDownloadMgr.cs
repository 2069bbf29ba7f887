/*
 * Keeps a folder of downloaded images for store tiles and hands back their local paths.
 * GetCacheImagePath returns a cached file if one exists. Otherwise it starts one background
 * download per target file and returns "" at once. When the download ends, every subscribed
 * IFSGlobalHandler gets OnDownloadComponet with the URL and the "appId-type" key, posted to the
 * synchronization context captured by Init. A handler can then ask again and get the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's image download cache: a tile asks for the local copy of a server image by app id
    /// and kind ("main", "subIcon"); a missing copy is downloaded in the background and the
    /// subscribed tiles are told, on the UI thread, under the key "appId-kind".
    /// </summary>
    public class AppsDownloadMgr
    {
        /// <summary>
        /// One shared HttpClient with a 10-second timeout serves all downloads. A timeout ends in a
        /// failed result like any other error.
        /// </summary>
        private static readonly AppsDownloadMgr instance = new AppsDownloadMgr();
        private static readonly HttpClient httpClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };
        private readonly List<IFSGlobalHandler> handlers = new List<IFSGlobalHandler>();
        /// <summary>
        /// Holds the target file paths of running downloads, so a repeat request for the same image
        /// does not start a second download.
        /// </summary>
        private readonly HashSet<string> downloading = new HashSet<string>();
        /// <summary>
        /// This stays null until Init, and without it notices run on the downloading thread. Init
        /// captures whatever context the first caller has, including a lazy call from
        /// GetCacheImagePath.
        /// </summary>
        private SynchronizationContext uiContext = null;
        private string cacheFolder = null;

        public static AppsDownloadMgr Instance => instance;

        public void Init()
        {
            uiContext = SynchronizationContext.Current;
            // Falls back to the system temp folder when no application data directory is
            // available.
            string data = Tizen.Applications.Application.Current?.DirectoryInfo?.Data ?? Path.GetTempPath();
            cacheFolder = Path.Combine(data, "fsdm");
            Directory.CreateDirectory(cacheFolder);
        }

        public void Destroy()
        {
            // Only the handlers are dropped. Running downloads still finish and write their files,
            // but no handler is told.
            lock (handlers)
            {
                handlers.Clear();
            }
        }

        public void ClearCache()
        {
            // Only files directly in the folder are deleted. A download running at that moment can
            // write its file again afterwards.
            if (cacheFolder != null && Directory.Exists(cacheFolder))
            {
                foreach (string file in Directory.GetFiles(cacheFolder))
                {
                    File.Delete(file);
                }
            }
        }

        public void SubscribeHandler(IFSGlobalHandler handler)
        {
            lock (handlers)
            {
                if (!handlers.Contains(handler))
                {
                    handlers.Add(handler);
                }
            }
        }

        public void UnSubscribeHandler(IFSGlobalHandler handler)
        {
            lock (handlers)
            {
                handlers.Remove(handler);
            }
        }

        /// <summary>
        /// The key and the URL's hash as eight hex digits name the file, with the extension taken
        /// from the URL's path. Example: key "app1-main" and an absolute URL whose path ends in
        /// img.png give "app1-main-", the hash, then ".png". A changed URL therefore gets a new
        /// file.
        /// </summary>
        private string LocalPath(string key, string url)
        {
            string ext = Path.GetExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).AbsolutePath : url);
            return Path.Combine(cacheFolder, key + "-" + ((uint)url.GetHashCode()).ToString("x8") + ext);
        }

        /// <summary>
        /// The cached file of that image, or "" while it is not here yet (a download is then
        /// started, and the handlers are told when it ends).
        /// </summary>
        public string GetCacheImagePath(string appId, string url, string type)
        {
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(appId))
            {
                return "";
            }
            if (cacheFolder == null)
            {
                Init();
            }
            string key = appId + "-" + type;
            string path = LocalPath(key, url);
            if (File.Exists(path))
            {
                return path;
            }
            // A url that is already a local file is used as it is, without copying.
            if (File.Exists(url))
            {
                return url;
            }
            lock (downloading)
            {
                // A second request while the same file is downloading returns "" and waits on the
                // first download's notice.
                if (!downloading.Add(path))
                {
                    return "";
                }
            }
            Task.Run(async () =>
            {
                FSDLResult result = FSDLResult.Fail;
                try
                {
                    byte[] bytes = await httpClient.GetByteArrayAsync(url).ConfigureAwait(false);
                    // The file is written only once the whole body has arrived. On a failed
                    // request no file is made, and the next GetCacheImagePath tries again.
                    File.WriteAllBytes(path, bytes);
                    result = FSDLResult.Success;
                }
                catch (Exception e)
                {
                    AppsLogger.Log("download failed, url = " + url + ", " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                }
                // The path is removed before the notice, so a handler asking again from its notice
                // finds the file or can start a new download.
                lock (downloading)
                {
                    downloading.Remove(path);
                }
                Notify(new FSDownloadManager.FSUrl(url, key), result);
            });
            return "";
        }

        private void Notify(FSDownloadManager.FSUrl fsUrl, FSDLResult result)
        {
            void Send(object state)
            {
                List<IFSGlobalHandler> copy;
                lock (handlers)
                {
                    // Copying under the lock lets handlers subscribe or unsubscribe from inside
                    // their notice without changing the list being walked.
                    copy = new List<IFSGlobalHandler>(handlers);
                }
                foreach (IFSGlobalHandler handler in copy)
                {
                    handler.OnDownloadComponet(fsUrl, result);
                }
            }
            if (uiContext != null)
            {
                uiContext.Post(Send, null);
            }
            else
            {
                Send(null);
            }
        }
    }
}
