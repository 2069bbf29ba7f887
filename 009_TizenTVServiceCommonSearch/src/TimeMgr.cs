/*
 * Supplies time values for the search service. These are millisecond counts since 1970-01-01, a
 * sign-plus-HHMM offset string, and text built by replacing %-tokens in a format string. A launch
 * timestamp is kept in shared static state: it is taken when the type initializes and can be
 * refreshed with UpdateLaunchTime. The format and parse methods share the same 1970-01-01 base,
 * and formatting goes through the private GetTimeStr.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;

namespace Tizen.TV.Service.CommonSearch
{
    internal static class TimeMgr
    {
        /// <summary>
        /// Set by the static field initializer and replaced only by UpdateLaunchTime.
        /// </summary>
        private static long launchedTime = GetCurUtcTimestamp();

        public static void UpdateLaunchTime()
        {
            SearchLogger.Log("Updated Launch Time!");
            launchedTime = GetCurUtcTimestamp();
            SearchLogger.Log("Time: " + launchedTime);
        }

        public static long GetLaunchedTime()
        {
            return launchedTime;
        }
        
        public static long GetCurUtcTimestamp()
        {
            var dt = new DateTime(1970, 1, 1);
            // Measures from the 1970-01-01 base to the local clock reading DateTime.Now, and the
            // long cast drops fractional milliseconds.
            return (long)(DateTime.Now - dt).TotalMilliseconds;  // 1ms단위
        }
        public static string GetTimeOffset()
        {
            string strOffset = "";

            DateTimeOffset dateTimeOffset = DateTimeOffset.Now;
            TimeSpan offset = dateTimeOffset.Offset;
            // Hours and Minutes carry the offset's sign, which is why both are made absolute
            // below. For example, -03:30 gives -3 and -30 and ends as "-0330", while +05:45 gives
            // "+0545".
            int i32Hour = offset.Hours;
            int i32Minute = offset.Minutes;
            SearchLogger.Log("localOffset: " + dateTimeOffset);
            SearchLogger.Log("offset: " + offset);

            if (offset < TimeSpan.Zero)
            {
                strOffset += "-";
            }
            else
            {
                strOffset += "+";
            }

            i32Hour = Math.Abs(i32Hour);
            if (i32Hour < 10)
            {
                strOffset += "0";
            }

            strOffset += i32Hour.ToString();

            i32Minute = Math.Abs(i32Minute);
            if (i32Minute < 10)
            {
                strOffset += "0";
            }

            strOffset += i32Minute.ToString();
            SearchLogger.Log("timeOffset: " + strOffset);

            return strOffset;
        }

        public static string GetCurUtcTimeStr(string format)
        {
            return GetTimeStr(DateTime.UtcNow, format);
        }

        public static string GetCurLocalTimeStr(string format)
        {
            return GetTimeStr(DateTime.Now, format);
        }
        
        public static string ConvertUTCTimeToLocalStr(long timestamp, string format)
        {
            var dt = new DateTime(1970, 1, 1);
            // The milliseconds are added to the 1970-01-01 base and that DateTime is formatted
            // directly, so a GetCurUtcTimestamp value comes back as the same wall-clock reading.
            return GetTimeStr(dt.AddMilliseconds(timestamp), format); // 1ms단위
        }

        public static long ConvertStringToUTCTime(string strTime)
        {
            long tsTime = 0;
            // Null, empty or non-20-character input returns 0 instead of throwing.
            if(string.IsNullOrEmpty(strTime) || strTime.Length != 20)
            {
                SearchLogger.Log("strTime error");
                return tsTime;
            }

            // Fields are read by fixed position: year 0-3, month 5-6, day 8-9, hour 11-12, minute
            // 14-15 and second 17-18. The characters between them are not checked, and non-digit
            // field text makes Int32.Parse throw.
            Int32 i32year = Int32.Parse(strTime.Substring(0, 4), CultureInfo.InvariantCulture);
            Int32 i32mon = Int32.Parse(strTime.Substring(5, 2), CultureInfo.InvariantCulture);
            Int32 i32day = Int32.Parse(strTime.Substring(8, 2), CultureInfo.InvariantCulture);
            Int32 i32hour = Int32.Parse(strTime.Substring(11, 2), CultureInfo.InvariantCulture);
            Int32 i32min = Int32.Parse(strTime.Substring(14, 2), CultureInfo.InvariantCulture);
            Int32 i32sec = Int32.Parse(strTime.Substring(17, 2), CultureInfo.InvariantCulture);

            DateTime dt = new DateTime(i32year, i32mon, i32day, i32hour, i32min, i32sec, 0);
            DateTimeOffset offset = DateTimeOffset.Now;
            TimeSpan ts1 = offset.Offset;
            // Holds the current local offset in milliseconds: +09:00 gives (9*60+0)*60*1000 =
            // 32,400,000, and a negative offset gives a negative shift.
            int i32Minute = (ts1.Hours * 60 + ts1.Minutes) * 60 * 1000;

			dt = dt.AddMilliseconds(i32Minute);
            var dt1 = new DateTime(1970, 1, 1);
            tsTime =  (long)(dt - dt1).TotalMilliseconds;
            

            return tsTime;
        }
        
        private static string GetTimeStr(DateTime date, string format)
        {
            string[] weekName = new string[] { "sun", "mon", "tue", "wed", "thu", "fri", "sat" };
            string[] lowAMPM = new string[] { "am", "pm" };

            int year = date.Year;
            int mon = date.Month;
            int day = date.Day;
            DayOfWeek wday = date.DayOfWeek;
            int hour = date.Hour;
            int min = date.Minute;
            int sec = date.Second;

            string timeStr = format.Replace("%Y", year.ToString()).Replace("%m", (mon < 10) ? "0" + mon.ToString() : mon.ToString()).Replace("%d", (day < 10) ? "0" + day.ToString() : day.ToString());
            // Converts to a 12-hour clock: hour 0 becomes 12, 12 stays 12, and 15 becomes 3,
            // padded to "03". %p gives "am" for 0-11 and "pm" for 12-23.
            int _i32Hour = (hour > 12) ? hour - 12 : (hour == 0) ? 12 : hour;
            // %a uses the fixed lowercase names indexed by DayOfWeek, with Sunday at 0. %F uses
            // the current culture's first full date/time pattern. Unknown tokens stay in the text.
            timeStr = timeStr.Replace("%I", (_i32Hour < 10) ? "0" + _i32Hour.ToString() : _i32Hour.ToString()).Replace("%p", (hour >= 12 && hour < 24) ? lowAMPM[1] : lowAMPM[0]).Replace("%H", (hour < 10) ? "0" + hour.ToString() : hour.ToString()).Replace("%M", (min < 10) ? "0" + min.ToString() : min.ToString()).Replace("%S", (sec < 10) ? "0" + sec.ToString() : sec.ToString()).Replace("%a", weekName[(int)wday]).Replace("%F", date.GetDateTimeFormats('f')[0].ToString());

            return timeStr;
        }

        public static string GetCurUtcTimeMillisecond()
        {
            return DateTime.Now.ToString("HH:mm:ss.fff");
        }
    }
}
