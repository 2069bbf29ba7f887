/*
 * Forwards channel annotation calls to the native SearchStreamline interop layer, but only when
 * CommonDefine.SUPPORT_DS5 is set; otherwise each method does nothing. Every method catches any
 * exception, logs it through SearchLogger and swallows it, so callers never see a failure from the
 * native side.
 */
using System;

using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    public class Streamline
    {
        /// <summary>
        /// The uint values are handed unchanged to the native AnnotateChannelColor call, so editing
        /// one changes what the native layer receives.
        /// </summary>
        public enum AnnotateColor : uint
        {
            Red        = 0x0000FF1B,
            Blue       = 0xFFB5001B,
            Green      = 0x00FF001B,
            Purple     = 0xFF00FF1B,
            Yellow     = 0x00FFFF1B,
            Cyan       = 0xFFFF001B,
            White      = 0xFFFFFF1B,
            LightGrey  = 0xBBBBBB1B,
            DarkGrey   = 0x5555551B,
            Black      = 0x0000001B,
        }

        /// <summary>
        /// The class has no fields, so this shared instance behaves the same as any other instance
        /// would.
        /// </summary>
        public static readonly Streamline Instance = new Streamline();

        /// <summary>
        /// The channel, colour and tag are passed through as given; nothing here checks the tag for
        /// null or empty.
        /// </summary>
        public void AnnotateChannelColor(uint channel, AnnotateColor annotateColor, string tag)
        {
            try
            {
                if(CommonDefine.SUPPORT_DS5)
                {
                  Interop.SearchStreamline.AnnotateChannelColor(channel, annotateColor, tag);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        public void AnnotateChannelEnd(uint channel)
        {
            try
            {
                if(CommonDefine.SUPPORT_DS5)
                {
                  Interop.SearchStreamline.AnnotateChannelEnd(channel);
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        public void AnnotateSetup()
        {
            try
            {
                if(CommonDefine.SUPPORT_DS5)
                {
                  SearchLogger.Log("");
                  Interop.SearchStreamline.AnnotateSetup();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }

        public void AnnotateEnd()
        {
            try
            {
                if(CommonDefine.SUPPORT_DS5)
                {
                  Interop.SearchStreamline.AnnotateEnd();
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("error : " + e);
            }
        }
    }
}
