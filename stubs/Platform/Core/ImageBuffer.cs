// Stand-in for FLUX's ImageBuffer: the image at an address (http on this machine's stubs/Server, or a local file),
// fetched and written to a file as it is; nothing is decoded.
using System;
using System.IO;
using System.Net.Http;

namespace Tizen.TV.FLUX
{
    public partial class ImageBuffer : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly byte[] data;

        public ImageBuffer(string url)
        {
            Url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                data = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            else
            {
                data = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
            }
        }

        public string Url { get; }

        public bool SaveToFile(string path)
        {
            File.WriteAllBytes(path, data);
            return true;
        }

        public void Dispose() { }
    }
}
