using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Number, size, date and text conversions for the store's labels and voice guide. Sizes are in
    /// bytes and shown with a base of 1000, as the install service reports them.
    /// </summary>
    public static class ConvertFunction
    {
        private static readonly string[] sizeUnits = { "B", "KB", "MB", "GB", "TB" };
        private static readonly string[] sizeUnitsTTS = { "bytes", "kilobytes", "megabytes", "gigabytes", "terabytes" };

        private static long ParseSize(string size)
        {
            if (string.IsNullOrEmpty(size))
            {
                return 0;
            }
            if (long.TryParse(size.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value))
            {
                return value;
            }
            if (double.TryParse(size.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
            {
                return (long)d;
            }
            return 0;
        }

        private static string Format(long bytes, string[] units, string separator)
        {
            double value = bytes;
            int unit = 0;
            while (value >= 1000 && unit < units.Length - 1)
            {
                value /= 1000;
                unit++;
            }
            string number = unit == 0 ? value.ToString("0", CultureInfo.InvariantCulture) : value.ToString("0.##", CultureInfo.InvariantCulture);
            return number + separator + units[unit];
        }

        /// <summary>"1500000" gives "1.5MB".</summary>
        public static string FormatSize(string size)
        {
            return Format(ParseSize(size), sizeUnits, "");
        }

        /// <summary>"1500000" gives "1.5 megabytes", for the voice guide.</summary>
        public static string FormatSizeForTTS(string size)
        {
            return Format(ParseSize(size), sizeUnitsTTS, " ");
        }

        /// <summary>
        /// A size with an optional prefix and suffix; withSpace puts a space before the unit, and
        /// roundUp rounds the number up instead of to the nearest.
        /// </summary>
        public static string ConvertSize(string size, string prefix = "", string suffix = "", bool withSpace = false, bool roundUp = false)
        {
            long bytes = ParseSize(size);
            double value = bytes;
            int unit = 0;
            while (value >= 1000 && unit < sizeUnits.Length - 1)
            {
                value /= 1000;
                unit++;
            }
            if (roundUp)
            {
                value = Math.Ceiling(value * 100) / 100;
            }
            string number = unit == 0 ? value.ToString("0", CultureInfo.InvariantCulture) : value.ToString("0.##", CultureInfo.InvariantCulture);
            return prefix + number + (withSpace ? " " : "") + sizeUnits[unit] + suffix;
        }

        /// <summary>True when the available size is at least the needed size.</summary>
        public static bool CompareSize(string availableSize, string needSize)
        {
            return ParseSize(availableSize) >= ParseSize(needSize);
        }

        /// <summary>
        /// The space an app takes: installed, the unpacked size where the server gives one (else the
        /// file size); to install, the file and the unpacked size together, since both are on disk
        /// while installing.
        /// </summary>
        public static string CalcAppSize(string fileSize, string fileDecompSize, string fileExtension, bool installed)
        {
            long file = ParseSize(fileSize);
            long decomp = ParseSize(fileDecompSize);
            if (installed)
            {
                return (decomp > 0 ? decomp : file).ToString(CultureInfo.InvariantCulture);
            }
            return (file + decomp).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The server's date ("yyyyMMdd..." or any parsable date) as a short local date.</summary>
        public static string CovertFormatDate(string date)
        {
            if (string.IsNullOrEmpty(date))
            {
                return "";
            }
            string[] formats = { "yyyyMMddHHmmss", "yyyyMMdd", "yyyy-MM-dd", "yyyy.MM.dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss" };
            if (DateTime.TryParseExact(date.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)
                || DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
            {
                return d.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
            }
            return date;
        }

        /// <summary>HTML description text as plain text: line breaks kept, tags dropped, entities decoded.</summary>
        public static string ConvertHtmlText(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return "";
            }
            string text = Regex.Replace(html, @"<\s*br\s*/?\s*>|</\s*p\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", "");
            return global::System.Net.WebUtility.HtmlDecode(text);
        }

        /// <summary>
        /// The voice guide reads at most TTS_MAX_BYTE bytes: the message is cut, at a character
        /// boundary, so that it and the offset bytes already spoken fit.
        /// </summary>
        public static string CheckWholeMsgByte(StringBuilder wholeMsg, int offsetByte)
        {
            string msg = wholeMsg?.ToString() ?? "";
            int limit = TTS_MAX_BYTE - offsetByte;
            if (limit <= 0)
            {
                return "";
            }
            if (Encoding.UTF8.GetByteCount(msg) <= limit)
            {
                return msg;
            }
            int length = msg.Length;
            while (length > 0 && Encoding.UTF8.GetByteCount(msg.Substring(0, length)) > limit)
            {
                length--;
            }
            return msg.Substring(0, length);
        }

        private const int TTS_MAX_BYTE = 2000;

        /// <summary>The average grade of the detail data (0 to 5), rounded.</summary>
        public static int GetGradeAvg(DetailModel model)
        {
            if (model == null || string.IsNullOrEmpty(model.gradeAvg))
            {
                return 0;
            }
            if (double.TryParse(model.gradeAvg, NumberStyles.Float, CultureInfo.InvariantCulture, out double grade))
            {
                return Math.Max(0, Math.Min(5, (int)Math.Round(grade, MidpointRounding.AwayFromZero)));
            }
            return 0;
        }

        /// <summary>Five stars, the first num of them full.</summary>
        public static string UpdateStarText(int num)
        {
            num = Math.Max(0, Math.Min(5, num));
            return new string('\u2605', num) + new string('\u2606', 5 - num);
        }
    }
}
