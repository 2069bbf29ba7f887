/*
 * Downloads poster images over HTTP into a temporary directory and points thumbnail views and
 * image boxes at the saved files. ImageChecker judges a saved file by its content, accepting a
 * PNG, a JPEG with a frame marker, or an SVG with a viewBox. ImageDownloadManager is one shared
 * instance. Each public loader checks urlDict first; on a miss it allocates a file id, awaits
 * DownloadAsync, records the URL on success and posts the view update through the UI task
 * scheduler.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.IO;
using System.IO.Compression;
using global::System.Threading;
using global::System.Threading.Tasks;
using System.Net.NetworkInformation;

using Tizen.TV.Service.Flux.SAF;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Network.Connection;


namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The outcome of one poster download.
    /// </summary>
    public enum DLResult
    {
        Success,
        Fail,
    }

    public class ImageChecker
    {
        /// <summary>
        /// Returns true for a file of at least 24 bytes whose header passes the PNG or JPEG checks;
        /// otherwise it falls back to parsing the file as SVG. A missing file, a short file or any
        /// exception while reading or parsing is logged and gives false.
        /// </summary>
        public static bool CheckImageValidation(string path)
        {
            if (File.Exists(path))
            {
                byte[] buf = new byte[24];
                try
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        Int64 fileSize = stream.Length;

                        if (fileSize < 24)
                        {
                            SearchLogger.Log("GetImageSize strange file size, len = " + path + ", " + fileSize);
                            return false;
                        }

                        stream.Read(buf, 0, 24);

                        if (IsPngHeader(buf) && CheckPngSize(stream))
                        {
                            return true;
                        }

                        if (IsJpegHeader(buf) && CheckJpegSize(stream))
                        {
                            return true;
                        }

                        // Anything that is neither a PNG nor a JPEG with a frame marker is parsed
                        // as XML; non-XML content throws and ends in the catch below.
                        return IsSvgHeader(path);
                    }
                }
                catch (Exception exception)
                {
                    SearchLogger.Log(exception.Message);
                }
            }

            SearchLogger.Log(path + " is invalid");
            return false;
        }

        /// <summary>
        /// Matches the standard PNG signature in bytes 0 to 7 and the IHDR chunk type in bytes 12
        /// to 15.
        /// </summary>
        private static bool IsPngHeader(byte[] buf)
        {
            return buf[0] == 0x89 && buf[1] == 0x50 && buf[2] == 0x4E && buf[3] == 0x47 &&
                   buf[4] == 0x0D && buf[5] == 0x0A && buf[6] == 0x1A && buf[7] == 0x0A &&
                   buf[12] == 0x49 && buf[13] == 0x48 && buf[14] == 0x44 && buf[15] == 0x52;
        }

        /// <summary>
        /// Rewinds and rereads the first 24 bytes, and fails only if fewer than 24 come back.
        /// </summary>
        private static bool CheckPngSize(FileStream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            byte[] buf = new byte[24];
            int len = stream.Read(buf, 0, buf.Length);

            if (len < 24)
            {
                SearchLogger.Log("GetImageSize, len = " + len);
                return false;
            }

            return true;
        }

        private static bool IsJpegHeader(byte[] buf)
        {
            return buf[0] == 0xFF && buf[1] == 0xD8 && buf[2] == 0xFF;
        }

        /// <summary>
        /// Walks the JPEG marker segments that follow the start-of-image marker. It returns true
        /// once a start-of-frame marker (the C0 to CF codes other than C4, C8 and CC) has been
        /// seen, and it stops at end of file or when the expected marker byte is not 0xFF.
        /// </summary>
        private static bool CheckJpegSize(FileStream stream)
        {
            stream.Seek(2, SeekOrigin.Begin);
            bool valid = false;
            int len = 0;
            byte[] buf = new byte[10];

            len = stream.Read(buf, 0, buf.Length);
            while (len > 0 && buf[0] == 0xFF)
            {
                // Bytes 2 and 3 after the marker hold the big-endian segment length, which counts
                // those two bytes; e.g. 0x00 0x11 gives 17.
                int height = (buf[2] << 8) | buf[3];

                switch (buf[1])
                {
                    case 0xC0:
                    case 0xC1:
                    case 0xC2:
                    case 0xC3:
                    case 0xC5:
                    case 0xC6:
                    case 0xC7:
                    case 0xC9:
                    case 0xCA:
                    case 0xCB:
                    case 0xCD:
                    case 0xCE:
                    case 0xCF:
                        valid = true;
                        break;
                    case 0xC4:
                    case 0xC8:
                    case 0xCC:
                    case 0xE1:
                        break;
                }

                // The read advanced len bytes from the marker start, and the next marker lies
                // length + 2 bytes past that start, so the seek moves length - len + 2. Example: a
                // marker at offset 2 with length 17 reads 10 bytes to offset 12, and seeking 9
                // lands on offset 21.
                stream.Seek(height - len + 2, SeekOrigin.Current);
                len = stream.Read(buf, 0, buf.Length);
            }
            
            return valid;
        }

        /// <summary>
        /// Loads the file as XML and takes viewBox from the root element. A root without viewBox
        /// makes Attribute return null, so .Value throws and the caller's catch returns false; an
        /// empty viewBox gives false here.
        /// </summary>
        private static bool IsSvgHeader(string path)
        {
            global::System.Xml.Linq.XDocument xml = global::System.Xml.Linq.XDocument.Load(path);
            var rootElement = xml.Elements();
            string value = null;

            foreach(var e in rootElement)
            {
                value = e.Attribute("viewBox").Value;
            }
            if (string.IsNullOrEmpty(value))
                return false;
            else
                return true;
        }
    }

    class ImageDownloadManager
    {
        private HttpClient httpClient;
        /// <summary>
        /// Maps a source URL to the file id of its saved copy. Entries are added only after a
        /// successful download, so a URL that failed is tried again on the next request.
        /// </summary>
        private Dictionary<string, string> urlDict;
        private Dictionary<string, string> fileDict;
        public static readonly ImageDownloadManager Instance = new ImageDownloadManager();
        private const string BASE_PATH = "/run/user/5001/com.quavilor.tv.searchall/data/image/tmp/";
        private int normalIndex = 0;
        /// <summary>
        /// Thumbnail downloads take ids counting down from 0 and image-box downloads take ids from
        /// 1000, so each kind names its files from its own counter.
        /// </summary>
        private int priorityIndex = 1000;
        
        /// <summary>
        /// Directory creation is started on a background task and is not awaited, so the
        /// constructor returns at once and any failure there is only logged.
        /// </summary>
        private ImageDownloadManager()
        {
            SearchLogger.Log();
            Task.Factory.StartNew(() =>
            {
                try
                {
                    SearchLogger.Log("[IDM] Create New Path...");
                    DirectoryInfo dir = new DirectoryInfo(BASE_PATH);
                    if (!dir.Exists)
                    {
                        dir.Create();
                    }
                }
                catch (Exception e)
                {
                    SearchLogger.Log(e.ToString());
                }
            });

            httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromMilliseconds(10000);
            urlDict = new Dictionary<string, string>();
            SearchLogger.Log("[IDM] Http Client for Image Download is created.");
        }
        /// <summary>
        /// Deletes the image directory recursively with every downloaded file; urlDict is not
        /// cleared here.
        /// </summary>
        public void Dispose()
        {
            try
            {
                SearchLogger.Log("[IDM] Delete Old Path...");
                Directory.Delete(BASE_PATH, true);
            }
            catch (Exception e)
            {
                SearchLogger.Log(e.ToString());
            }
        }

        private int GetNextNormalIndex()
        {
            return -normalIndex++;
        }

        private int GetNextPriorityIndex()
        {
            return priorityIndex++;
        }

        private string GetTmpImageFilePath(string fileID)
        {
            return BASE_PATH + fileID + ".jpg";
        }

        /// <summary>
        /// Fire-and-forget loader for a thumbnail view. A cached URL is applied directly; otherwise
        /// the image is downloaded under a new id, and the view gets either the file path or
        /// MarkAsFailed, both posted through the UI task scheduler.
        /// </summary>
        public async void DownloadOnceOnThumbnailBaseView(ThumbBaseView ti, string url)
        {
            TaskFactory taskMainFactory = new TaskFactory(UITaskSchedulerService.Instance.GetUITaskScheduler());

            // Two calls for the same URL made before either download finishes both miss here and
            // download to separate files; urlDict keeps whichever id is stored last.
            if (urlDict.ContainsKey(url))
            {
                await taskMainFactory.StartNew(() =>
                {
                    if (ti == null)
                        return;
                    
                    ti.MainImageResourceURL = GetTmpImageFilePath(urlDict[url]);
                    SearchLogger.Log("[IDM] used cache!!");
                });
            }
            else
            {

                string fileID = GetNextNormalIndex().ToString();
                SearchLogger.Log("[IDM] Download Once Called for " + fileID);

                if (await DownloadAsync(url, fileID) == DLResult.Success)
                {
                    urlDict[url] = fileID;

                    if (ti == null)
                        return;

                    await taskMainFactory.StartNew(() =>
                    {
                        SearchLogger.Log("[IDM] trying to update...");
                        SearchLogger.Log("[IDM] " + fileID);
                        if (ti != null)
                            ti.MainImageResourceURL = GetTmpImageFilePath(fileID);
                        else
                            SearchLogger.Log("[IDM] object null! ignored!\n");
                        SearchLogger.Log("[IDM] done!");
                    });
                }
                else
                {
                    await taskMainFactory.StartNew(() =>
                    {
                        SearchLogger.Log("[IDM] Mark as Fail...");
                        if (ti != null)
                            ti.MarkAsFailed();
                        else
                            SearchLogger.Log("[IDM] object null! ignored!\n");
                        SearchLogger.Log("[IDM] done!");
                    });
                }
            }
        }
        /// <summary>
        /// Same flow as the thumbnail loader, but for ImageBox with ids from the priority counter.
        /// On a failed download no update is posted, and the box keeps its current resource.
        /// </summary>
        public async void DownloadOnceOnImageBox(ImageBox ti, string url)
        {
            TaskFactory taskMainFactory = new TaskFactory(UITaskSchedulerService.Instance.GetUITaskScheduler());

            if (urlDict.ContainsKey(url))
            {
                await taskMainFactory.StartNew(() =>
                {
                    if (ti == null)
                        return;

                    ti.ResourceUrl = GetTmpImageFilePath(urlDict[url]);
                    SearchLogger.Log("[IDM] used cache!!");
                });
            }
            else
            {
                string fileID = GetNextPriorityIndex().ToString();
                SearchLogger.Log("[IDM] Download Once Called for " + fileID);

                if (await DownloadAsync(url, fileID) == DLResult.Success)
                {
                    urlDict[url] = fileID;

                    if (ti == null)
                        return;

                    await taskMainFactory.StartNew(() =>
                    {
                        SearchLogger.Log("[IDM] trying to update...");
                        SearchLogger.Log("[IDM] " + fileID);
                        if (ti != null)
                            ti.ResourceUrl = GetTmpImageFilePath(fileID);
                        else
                            SearchLogger.Log("[IDM] object null! ignored!\n");
                        SearchLogger.Log("[IDM] done!");
                    });
                }
            }
        }

        /// <summary>
        /// Downloads url into the file for fileID and returns Success or Fail. Every exception is
        /// caught and logged, the target file is deleted, and the result is Fail.
        /// </summary>
        private async Task<DLResult> DownloadAsync(string url, string fileID)
        {
            SearchLogger.Log("[IDM] target: " + fileID);
            SearchLogger.Log("[IDM] url: " + url);

            // This 1 MiB cap rejects larger declared sizes and is also the buffer size when the
            // size is unknown.
            int maxFileSize = 1024 * 1024;
            string filepath = GetTmpImageFilePath(fileID);
            FileInfo oldFile = new FileInfo(filepath);
            string finalFilePath = filepath;
            try
            {
                using (HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    using (HttpResponseMessage res = await httpClient.SendAsync(req, HttpCompletionOption.ResponseHeadersRead))
                    {
                        //check filesize
                        Int64 filesize = 0;
                        if (res.Content.Headers.ContentLength.HasValue)
                        {
                            filesize = res.Content.Headers.ContentLength.Value;
                        }

                        // Ids restart with each new instance and the directory is not cleared at
                        // construction, so a file from an earlier run can sit at this path. If its
                        // length equals Content-Length (e.g. both 52,000), it is reused without
                        // reading the body. With no Content-Length, filesize is 0, so only an
                        // empty old file matches.
                        if (oldFile.Exists)
                        {
                            if (oldFile.Length == filesize)
                            {
                                SearchLogger.Log("[IDM] Already Downloaded!! Same Size!!");
                                return DLResult.Success;
                            }
                        }

                        bool shouldCancel = false;

                        if (400 <= (int)res.StatusCode && (int)res.StatusCode < 600)
                            shouldCancel = true;

                        if(filesize > maxFileSize)
                        {
                            SearchLogger.Log("[IDM] File size too big.");
                            shouldCancel = true;
                        }

                        if (shouldCancel)
                        {
                            SearchLogger.Log("[IDM] File Downlaod Fail!");
                            return DLResult.Fail;
                        }

                        // A declared size sets the buffer size exactly; a missing or zero
                        // Content-Length falls back to the 1 MiB cap.
                        int downloadBufferSize = filesize > 0 ? (int)filesize : maxFileSize;

                        try
                        {
                            res.EnsureSuccessStatusCode();
                        }
                        catch (Exception ex)
                        {
                            SearchLogger.Log("[IDM] File Downlaod Fail!");
                            return DLResult.Fail;
                        }

                        int offset = 0;
                        int totalcount = 0;

                        // The extra 64 KiB lets a body slightly larger than declared still fit:
                        // for Content-Length 200,000 the buffer holds 265,536 bytes. The body is
                        // collected in memory and written in one call after the stream ends.
                        byte[] buffer = new byte[downloadBufferSize + 64 * 1024];

                        using (Stream inputStream = await res.Content.ReadAsStreamAsync())
                        {
                            using (FileStream fs = new FileStream(finalFilePath, FileMode.Create))
                            {
                                int count = 0;
                                do
                                {
                                    // Reaching the buffer end before the stream returns 0 throws
                                    // InvalidDataException, which the general catch turns into
                                    // Fail and a deleted file.
                                    if (offset >= buffer.Length)
                                    {
                                        throw new InvalidDataException("[IDM] File size too big.");
                                    }

                                    count = inputStream.Read(buffer, offset, Math.Min(64 * 1024, buffer.Length - offset));

                                    totalcount += count;
                                    offset = offset + count;
                                }
                                while (count > 0);
                                fs.Write(buffer, 0, totalcount);
                                fs.Flush(true);
                            }
                        }
                    }
                }
            }
            catch (TaskCanceledException tce)
            {
                // Timeouts land here. The target file, which FileMode.Create may already have
                // created empty, is removed so a later same-size check cannot match it.
                SearchLogger.Log(tce.ToString());
                try
                {
                    File.Delete(finalFilePath.ToString());
                }
                catch (Exception e) { SearchLogger.Log(e.ToString()); }

                return DLResult.Fail;
            }
            catch (Exception e)
            {
                SearchLogger.Log(e.ToString());

                try
                {
                    File.Delete(finalFilePath);
                }
                catch (Exception ee) { SearchLogger.Log(ee.ToString()); }

                return DLResult.Fail;
            }

            SearchLogger.Log("[IDM] DL Success!");
            return DLResult.Success;
        }
    }
}
