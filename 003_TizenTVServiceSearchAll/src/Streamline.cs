/*
 * Wraps the Streamline annotation library so that profiling marks never break the app. Each method
 * calls into native code only when IS_SUPPORT_DS5 is true, and it logs and absorbs any exception,
 * for example a failure to load the library. Instance is the one object used in the shown code,
 * first by AnnotateSetup in Main and then by FunctionProvider for each channel mark.
 */
using System;

namespace Tizen.TV.Service.SearchAll
{
    public class Streamline
    {
        public enum AnnotateColor : uint
        {
            /// <summary>
            /// The packed ARGB value is alpha 255, red 181, green 0, blue 27, which is 0xFFB5001B.
            /// </summary>
            Blue = 255u << 24 | 181u << 16 | 0u << 8 | 27u << 0, // ARGB
        }

        public static readonly Streamline Instance = new Streamline();

        /// <summary>
        /// Has no initializer, so it starts as false. Every method checks it before calling native
        /// code.
        /// </summary>
        bool IS_SUPPORT_DS5;

        /// <summary>
        /// Marks the channel with the color and text, and AnnotateChannelEnd closes it.
        /// FunctionProvider calls the two as a pair on the same channel.
        /// </summary>
        public void AnnotateChannelColor(uint channel, AnnotateColor annotateColor, string tag)
        {
            try
            {
                if (IS_SUPPORT_DS5)
                    Interop.SearchStreamline.AnnotateChannelColor(channel, annotateColor, tag);
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : "+e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/Streamline.cs","AnnotateChannelColor",32);
            }
        }

        public void AnnotateChannelEnd(uint channel)
        {
            try
            {
                if (IS_SUPPORT_DS5)
                    Interop.SearchStreamline.AnnotateChannelEnd(channel);
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : "+e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/Streamline.cs","AnnotateChannelEnd",51);
            }
        }

        /// <summary>
        /// When enabled, logs an empty message first and then initializes the library.
        /// </summary>
        public void AnnotateSetup()
        {
            try
            {
                if (IS_SUPPORT_DS5)
                {
                    SearchLogger.Log("","/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/Streamline.cs","AnnotateSetup",65);
                    Interop.SearchStreamline.AnnotateSetup();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : "+e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/Streamline.cs","AnnotateSetup",71);
            }
        }

        public void AnnotateEnd()
        {
            try
            {
                if (IS_SUPPORT_DS5)
                    Interop.SearchStreamline.AnnotateEnd();
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : "+e,"/home/abuild/rpmbuild/BUILD/com.quavilor.tv.searchall-0.0.1/SearchAll/Streamline.cs","AnnotateEnd",90);
            }
        }
    }
}
