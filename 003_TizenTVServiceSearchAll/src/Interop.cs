/*
 * Native entry points the app calls directly: libc setenv, a prctl binding used for performance
 * marks, and the four annotation functions of the Streamline library. The Streamline wrappers in
 * this namespace are their only callers here.
 */
using System.Runtime.InteropServices;

using static Tizen.TV.Service.SearchAll.Streamline;

namespace Tizen.TV.Service.SearchAll
{
    internal static class Interop
    {
        internal static class CAPI
        {
            [DllImport("libc", EntryPoint = "setenv")]
            public static extern int setenv(string name, string value, bool overwrite);
        }
        internal static class HWClockLog
        {
            [DllImport("libglib-2.0.so.0", EntryPoint = "prctl")]
            public static extern int prctl(int opt, [MarshalAs(UnmanagedType.LPStr)] string input, int size);
        }
        internal static class SearchStreamline
        {
            public const string libstreamline_annotate = "/usr/lib/libstreamline_annotate.so";

            /// <summary>
            /// The AnnotateColor enum is based on uint, so a color crosses into native code as its
            /// packed 32-bit ARGB value.
            /// </summary>
            [DllImport(libstreamline_annotate, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateChannelColor(uint channel, AnnotateColor annotateColor, string str);

            [DllImport(libstreamline_annotate, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateChannelEnd(uint channel);

            [DllImport(libstreamline_annotate, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateSetup();

            [DllImport(libstreamline_annotate, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateEnd();
        }
    }
}
