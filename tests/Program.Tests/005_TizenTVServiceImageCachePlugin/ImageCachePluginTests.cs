/*
 * Tests the image-cache plug-in through its string-keyed CallAPI against a stub HTTP server that
 * serves the files the constructor writes. Each test creates the plug-in by name, initialises it
 * on the cache folder, queues downloads, then polls with Until because the plug-in downloads and
 * saves in the background. GetCachedImagePath returns the stored file's path once an address is
 * cached and the address itself otherwise, and every poll compares against that. A save is taken
 * as finished when CacheInfo.data ends with SAFEEND.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Stub;
using Tizen.TV.Service.SAFSdk;
using Xunit;

namespace Program.Tests.ImageCache
{
    [Collection("Host")]
    public class ImageCachePluginTests : IDisposable
    {
        private readonly string data = TestHost.Folder("images");
        private readonly string cache = TestHost.Folder("cache");
        private readonly StubServer server;

        public ImageCachePluginTests()
        {
            TestHost.Start("{}");
            for (int i = 0; i < 6; i++)
            {
                // Each image is 900 bytes of its own index value, so byte comparisons can tell
                // them apart. Two fit under 2 KB (1800 bytes) but three do not (2700).
                File.WriteAllBytes(Path.Combine(data, "img" + i + ".png"), Enumerable.Repeat((byte)i, 900).ToArray());
            }
            // 4000 bytes is over the 2 KB limits passed in the eviction tests.
            File.WriteAllBytes(Path.Combine(data, "big.png"), new byte[4000]);
            server = new StubServer(data).Start();
        }

        public void Dispose() => server.Dispose();

        private string Url(string name) => server.Address + "/" + name;

        private static IUtilityPlugInBase Plugin() => UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFImageCachePlugin");

        /// <summary>Waits for the plug-in's background work: until the condition holds, or 10 s.</summary>
        private static void Until(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 20 ms. The final assert makes a timeout fail the test rather than return
            // quietly.
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        [Fact]
        public void AddedImagesAreServedFromTheCacheAndTheIndexOutlivesThePlugIn()
        {
            IUtilityPlugInBase plugin = Plugin();
            // The postfix sets the slot files' extension, so the first slot is 0.png here and
            // 0.jpg with plain InitEnv.
            Assert.Equal(true, plugin.CallAPI("InitEnvWithFilePostfix", cache, 1024, 1024, 50, ".png"));
            plugin.CallAPI("AddImage", Url("img1.png"), true);
            Until(() => (string)plugin.CallAPI("GetCachedImagePath", Url("img1.png")) != Url("img1.png"));
            string path = (string)plugin.CallAPI("GetCachedImagePath", Url("img1.png"));
            Assert.Equal(cache + "/0.png", path);
            Assert.Equal(File.ReadAllBytes(Path.Combine(data, "img1.png")), File.ReadAllBytes(path));
            Assert.Equal(Url("other.png"), plugin.CallAPI("GetCachedImagePath", Url("other.png")));
            // The index must be fully written before a second instance reads it.
            Until(() => File.ReadAllText(Path.Combine(cache, "CacheInfo.data")).EndsWith("SAFEEND"));

            // A new instance on the same folder resolves the address from the saved index alone.
            IUtilityPlugInBase again = Plugin();
            again.CallAPI("InitEnvWithFilePostfix", cache, 1024, 1024, 50, ".png");
            Assert.Equal(path, again.CallAPI("GetCachedImagePath", Url("img1.png")));
        }

        [Fact]
        public void AListSkipsCachedAddressesAndClearAllDeletesTheIndexedFiles()
        {
            IUtilityPlugInBase plugin = Plugin();
            plugin.CallAPI("InitEnv", cache);
            plugin.CallAPI("AddImageList", new List<string> { Url("img0.png"), Url("img1.png"), Url("missing.png") }, false);
            Until(() => (string)plugin.CallAPI("GetCachedImagePath", Url("img1.png")) == cache + "/1.jpg");
            // img1 is already cached and is skipped. img2 gets slot 2, which also shows the failed
            // missing.png took no slot.
            plugin.CallAPI("AddImageList", new List<string> { Url("img1.png"), Url("img2.png") }, false);
            Until(() => (string)plugin.CallAPI("GetCachedImagePath", Url("img2.png")) == cache + "/2.jpg");
            // An address that fails (the server has no such file) does not hold up the save.
            plugin.CallAPI("AddImage", Url("missing.png"), false);
            plugin.CallAPI("SaveCacheInfo");
            Until(() => File.ReadAllText(Path.Combine(cache, "CacheInfo.data")).Contains("img2"));

            plugin.CallAPI("ClearAll");
            // ClearAll removes the indexed slot files, and lookups fall back to the address.
            Until(() => !File.Exists(cache + "/0.jpg") && !File.Exists(cache + "/2.jpg"));
            Assert.Equal(Url("img0.png"), plugin.CallAPI("GetCachedImagePath", Url("img0.png")));
        }

        [Fact]
        public void OversizedImagesAreDroppedAndOldOnesEvictedPastTheTotalLimit()
        {
            IUtilityPlugInBase plugin = Plugin();
            plugin.CallAPI("InitEnv", cache, 2, 2, 10);
            plugin.CallAPI("AddImage", Url("big.png"), false);
            plugin.CallAPI("AddImage", Url("img0.png"), false);
            // big.png was dropped, so img0 still gets slot 0.
            Until(() => (string)plugin.CallAPI("GetCachedImagePath", Url("img0.png")) == cache + "/0.jpg");
            Assert.Equal(Url("big.png"), plugin.CallAPI("GetCachedImagePath", Url("big.png")));
            for (int i = 1; i < 5; i++)
            {
                string url = Url("img" + i + ".png");
                plugin.CallAPI("AddImage", url, false);
                // Each add is waited for, so img1..img4 take slots 1..4 in order.
                Until(() => (string)plugin.CallAPI("GetCachedImagePath", url) != url);
            }
            long total = new DirectoryInfo(cache).GetFiles().Sum(f => f.Length);
            // Integer division: three cached images (2700 bytes) give 2 and pass, four (3600)
            // would give 3.
            Assert.True(total / 1024 <= 2, "the cache stays within its total limit");
            // Eviction removed the oldest slots first, while the newest, img4, stays.
            Assert.Equal(Url("img0.png"), plugin.CallAPI("GetCachedImagePath", Url("img0.png")));
            Assert.Equal(Url("img1.png"), plugin.CallAPI("GetCachedImagePath", Url("img1.png")));
            Assert.Equal(cache + "/4.jpg", plugin.CallAPI("GetCachedImagePath", Url("img4.png")));
        }

        [Fact]
        public void EvictionEndsWhenTheFolderIsOverTheLimitWithoutSlotFiles()
        {
            // A 4096-byte file that is not a slot puts the folder over 2 KB on its own, so
            // evicting slot files can never bring it under.
            File.WriteAllBytes(Path.Combine(cache, "other.bin"), new byte[4096]);
            IUtilityPlugInBase plugin = Plugin();
            plugin.CallAPI("InitEnv", cache, 2, 2, 10);
            plugin.CallAPI("AddImageList", new List<string> { Url("missing.png") }, false);
            plugin.CallAPI("AddImage", Url("img3.png"), false);
            // Either outcome is accepted. The point is that eviction stops instead of looping.
            Until(() => (string)plugin.CallAPI("GetCachedImagePath", Url("img3.png")) != Url("img3.png") || !File.Exists(cache + "/0.jpg"));
            plugin.CallAPI("ClearAll");
            // A later ClearAll still completes its save, so the plug-in is not stuck.
            Until(() => File.ReadAllText(Path.Combine(cache, "CacheInfo.data")).EndsWith("SAFEEND"));
        }
    }
}
