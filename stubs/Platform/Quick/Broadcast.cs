// Stand-in for the TV's broadcast tuner service (Tizen.TV.Broadcast.TVService): a tuner is not here. The source of
// each TV viewer comes from the device file's "source" section ("viewers": {"0": "Atv", ...}).
using System;
using Newtonsoft.Json.Linq;
using Platform;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService
{
    public enum Profile
    {
        Main,
        DVB,
    }

    public static partial class Types
    {
        public enum Source
        {
            Atv,
            Dtv,
            Catv,
            Range,
            Stb,
            Hdmi1,
        }
    }

    public partial class TVServiceAPI
    {
        private static readonly TVServiceAPI instance = new TVServiceAPI();

        public static TVServiceAPI Instance() => instance;

        /// <summary>
        /// The profile is ignored in this stub.
        /// </summary>
        public ISourceControl CreateSourceControl(Profile profile, ushort viewerId) => new SourceControl(viewerId);

        private class SourceControl : ISourceControl
        {
            private readonly ushort viewerId;

            public SourceControl(ushort viewerId)
            {
                this.viewerId = viewerId;
            }

            public int GetCurrentSourceInfo(ref Types.Source source)
            {
                string name = (string)Host.Section("source")["viewers"]?[viewerId.ToString()];
                // A viewer missing from the section, or a name that is not a Types.Source value,
                // gives -1 and leaves source as it was.
                if (name == null || !Enum.TryParse(name, out Types.Source value)) return -1;
                source = value;
                return 0;
            }

            public void Dispose() { }
        }
    }
}

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    public partial interface ISourceControl : IDisposable
    {
        int GetCurrentSourceInfo(ref Tizen.TV.Broadcast.TVService.Types.Source source);
    }
}
