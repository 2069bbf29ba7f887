/*
 * Provides absolute paths to a fixed set of icon images, each built once at type initialization by
 * appending a PNG file name to one shared image directory.
 */
namespace Tizen.TV.Service.CNCapsule
{
    public static class QAIcons
    {   
        /// <summary>
        /// Static initializers run in declaration order, so this must stay above the fields that
        /// use it; moved below them, they would be built while it is still null and hold only the
        /// bare file name. It ends with a slash so the file names can be appended directly.
        /// </summary>
        public static readonly string QA_ICON_PATH = "/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/res/images/qa/";
        public static readonly string QA_ICON_BAIKE_KNOWLEDGE = QA_ICON_PATH + "icon_line_baike_knowledge.png";
        public static readonly string QA_ICON_CALENDAR = QA_ICON_PATH + "icon_line_calendar.png";
        public static readonly string QA_ICON_CLOCK= QA_ICON_PATH + "icon_line_clock.png";
        public static readonly string QA_ICON_LIFESERVICE = QA_ICON_PATH + "icon_line_life_service.png";
        public static readonly string QA_ICON_STOCK = QA_ICON_PATH + "icon_line_stock.png";
        public static readonly string QA_ICON_UTILITY = QA_ICON_PATH + "icon_line_utility.png";
        public static readonly string QA_ICON_UNITCONV = QA_ICON_PATH + "icon_line_conversion.png";
        public static readonly string QA_ICON_TICKET = QA_ICON_PATH + "icon_line_ticket_service.png";
        public static readonly string QA_ICON_TRANSLATE = QA_ICON_PATH + "icon_line_translation.png";
        public static readonly string QA_ICON_CONSTELLATION = QA_ICON_PATH + "icon_line_constellation.png";
        public static readonly string QA_ICON_DIETARY = QA_ICON_PATH + "icon_line_dietary.png";
        public static readonly string QA_ICON_FM = QA_ICON_PATH + "icon_line_fm.png";
        public static readonly string QA_ICON_KEEP = QA_ICON_PATH + "icon_line_keep.png";
    }
}
