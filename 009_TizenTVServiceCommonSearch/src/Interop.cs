/*
 * Declares the native entry points the search plug-in uses for tracing: prctl, for the
 * hardware-clock marker, and the Streamline annotate library, for timeline annotations.
 */
using System.Runtime.InteropServices;

using static Tizen.TV.Service.CommonSearch.Streamline;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The native calls of the plug-in, as the search app's Interop: the hardware-clock trace marker and the
    /// Streamline timeline annotations.
    /// </summary>
    internal static class Interop
    {
        internal static class HWClockLog
        {
            /// <summary>
            /// Bound by entry-point name through libglib-2.0.so.0; the string is marshalled as a
            /// null-terminated ANSI string, with its size passed separately.
            /// </summary>
            [DllImport("libglib-2.0.so.0", EntryPoint = "prctl")]
            public static extern int prctl(int opt, [MarshalAs(UnmanagedType.LPStr)] string input, int size);
        }

        internal static class SearchStreamline
        {
            /// <summary>
            /// An absolute path, so the library is loaded only from there; if it is absent, the
            /// first call throws DllNotFoundException.
            /// </summary>
            public const string libstreamline_annotate = "/usr/lib/libstreamline_annotate.so";

            /// <summary>
            /// The colour type comes from Streamline through the using static; the string uses the
            /// default ANSI marshalling.
            /// </summary>
            [DllImport(libstreamline_annotate, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateChannelColor(uint channel, AnnotateColor annotateColor, string str);

            /// <summary>
            /// Closes the annotation open on the given channel.
            /// </summary>
            [DllImport(libstreamline_annotate, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateChannelEnd(uint channel);

            [DllImport(libstreamline_annotate, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateSetup();

            [DllImport(libstreamline_annotate, CallingConvention = CallingConvention.Cdecl)]
            internal static extern void AnnotateEnd();
        }
    }
}
