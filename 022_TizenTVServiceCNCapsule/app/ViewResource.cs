/*
 * Holds fixed display texts and icon paths as static readonly strings in two static classes.
 * Strings has a label for each result domain, two content-provider names and eight "no result"
 * wordings, and DomainIcons has a PNG path for each domain. The two classes match only through
 * their field suffixes, e.g. DOMAIN_NAME_WEATHER goes with ICON_DOMAIN_WEATHER, and nothing here
 * maps one to the other. The texts are English literals, not looked up through TextResources, so
 * the menu language does not change them.
 */
namespace ViewResource
{
    /// <summary>
    /// Display text of the voice assistant: content-provider names, domain labels and the "no result" answers.
    /// </summary>
    static class Strings
    {
        /// <summary>
        /// Static readonly rather than const, so other assemblies read these values at run time
        /// instead of copying them in when they are compiled; the provider names are shown exactly
        /// as written.
        /// </summary>
        public static readonly string CP_NAME_TENCENT_DINGDANG = "Tencent Dingdang";
        public static readonly string CP_NAME_TENCENT_AILAB = "Tencent AI Lab";
        public static readonly string DOMAIN_NAME_ACCESSIBILITY = "Accessibility";
        public static readonly string DOMAIN_NAME_AMBIENTMODE = "Ambient Mode";
        public static readonly string DOMAIN_NAME_ARTMODE = "Art Mode";
        /// <summary>
        /// The shown label is the text, not the field name; keep the name as it stands, since code
        /// that refers to the field uses that name.
        /// </summary>
        public static readonly string DOMAIN_NAME_BIXBY = "Voice Assistant";
        public static readonly string DOMAIN_NAME_CALENDAR = "Calendar";
        public static readonly string DOMAIN_NAME_CHAT = "Chat";
        public static readonly string DOMAIN_NAME_CLOCK = "Clock";
        public static readonly string DOMAIN_NAME_CONSTELLATION = "Constellation";
        /// <summary>
        /// This label also reads differently from its field name; only the text reaches the screen.
        /// </summary>
        public static readonly string DOMAIN_NAME_DEEPLINKING = "Open App";
        public static readonly string DOMAIN_NAME_ENCYCLOPEDIA = "Encyclopedia";
        public static readonly string DOMAIN_NAME_FITNESS = "Fitness";
        public static readonly string DOMAIN_NAME_FM = "FM Radio";
        public static readonly string DOMAIN_NAME_FOOD = "Recipes";
        /// <summary>
        /// The GALLARY spelling recurs in the icon field and its file name, so renaming one means
        /// changing the others to match.
        /// </summary>
        public static readonly string DOMAIN_NAME_GALLARY = "Gallery";
        public static readonly string DOMAIN_NAME_IOT = "Smart Home";
        /// <summary>
        /// Has its own label, separate from DOMAIN_NAME_IOT, although both are smart-home domains.
        /// </summary>
        public static readonly string DOMAIN_NAME_JDIOT = "JD Smart Home";
        public static readonly string DOMAIN_NAME_LIFESERVICE = "Life Service";
        public static readonly string DOMAIN_NAME_MEDIACONTROL = "Media Control";
        public static readonly string DOMAIN_NAME_MULTIVIEW = "Multi View";
        public static readonly string DOMAIN_NAME_MUSIC = "Music";
        public static readonly string DOMAIN_NAME_QNA = "Questions and Answers";
        public static readonly string DOMAIN_NAME_QUAVILORACCOUNT = "Quavilor Account";
        public static readonly string DOMAIN_NAME_SEARCH = "Search";
        public static readonly string DOMAIN_NAME_SETTING = "Settings";
        public static readonly string DOMAIN_NAME_TRANSLATE = "Translation";
        public static readonly string DOMAIN_NAME_TVCHANNEL = "TV Channel";
        public static readonly string DOMAIN_NAME_TVCONTROL = "TV Control";
        /// <summary>
        /// The three utility domains have separate labels but share the single ICON_DOMAIN_UTILITY
        /// icon below.
        /// </summary>
        public static readonly string DOMAIN_NAME_UTILITY_CALCULATOR = "Calculator";
        public static readonly string DOMAIN_NAME_UTILITY_EXCHANGE = "Exchange Rate";
        public static readonly string DOMAIN_NAME_UTILITY_UNITCONVERT = "Unit Conversion";
        public static readonly string DOMAIN_NAME_WEATHER = "Weather";
        /// <summary>
        /// Eight alternative wordings for an empty answer, each a separate field with no array or
        /// list here, so anything choosing among them must name each field, and a ninth wording
        /// needs a new field.
        /// </summary>
        public static readonly string NO_RESULT_RESPONSE_1 = "Sorry, I found no result.";
        public static readonly string NO_RESULT_RESPONSE_2 = "Sorry, I don't know that yet.";
        public static readonly string NO_RESULT_RESPONSE_3 = "I couldn't find an answer. Try asking another way.";
        public static readonly string NO_RESULT_RESPONSE_4 = "Sorry, I didn't understand.";
        public static readonly string NO_RESULT_RESPONSE_5 = "No result was found for that.";
        public static readonly string NO_RESULT_RESPONSE_6 = "I can't help with that yet.";
        public static readonly string NO_RESULT_RESPONSE_7 = "Sorry, there is no answer for that.";
        public static readonly string NO_RESULT_RESPONSE_8 = "Please try saying it again.";
    }

    /// <summary>
    /// The domain icons shown beside a result's domain label.
    /// </summary>
    static class DomainIcons
    {
        /// <summary>
        /// Fixed at compile time, not read from the app's resource folder at run time; every icon
        /// below appends its file name directly, so the trailing slash must stay, e.g.
        /// ICON_DOMAIN_CLOCK becomes this folder plus "icon_domain_clock.png".
        /// </summary>
        public static readonly string ICON_DOMAIN_PATH = "/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/res/images/domain/";
        /// <summary>
        /// Static fields are initialised in textual order, so ICON_DOMAIN_PATH must stay above
        /// these; placed below them, each path would be built from null and hold only the bare file
        /// name.
        /// </summary>
        public static readonly string ICON_DOMAIN_ACCESSIBILITY = ICON_DOMAIN_PATH + "icon_domain_accessibility.png";
        public static readonly string ICON_DOMAIN_AMBIENTMODE = ICON_DOMAIN_PATH + "icon_domain_ambientmode.png";
        public static readonly string ICON_DOMAIN_ARTMODE = ICON_DOMAIN_PATH + "icon_domain_artmode.png";
        public static readonly string ICON_DOMAIN_BIXBY = ICON_DOMAIN_PATH + "icon_domain_bixby.png";
        public static readonly string ICON_DOMAIN_CALENDAR = ICON_DOMAIN_PATH + "icon_domain_calendar.png";
        public static readonly string ICON_DOMAIN_CHAT = ICON_DOMAIN_PATH + "icon_domain_chat.png";
        public static readonly string ICON_DOMAIN_CLOCK = ICON_DOMAIN_PATH + "icon_domain_clock.png";
        public static readonly string ICON_DOMAIN_CONSTELLATION = ICON_DOMAIN_PATH + "icon_domain_constellation.png";
        public static readonly string ICON_DOMAIN_DEEPLINKING = ICON_DOMAIN_PATH + "icon_domain_deeplinking.png";
        public static readonly string ICON_DOMAIN_ENCYCLOPEDIA = ICON_DOMAIN_PATH + "icon_domain_encyclopedia.png";
        public static readonly string ICON_DOMAIN_FITNESS = ICON_DOMAIN_PATH + "icon_domain_fitness.png";
        public static readonly string ICON_DOMAIN_FM = ICON_DOMAIN_PATH + "icon_domain_fm.png";
        public static readonly string ICON_DOMAIN_FOOD = ICON_DOMAIN_PATH + "icon_domain_food.png";
        public static readonly string ICON_DOMAIN_GALLARY = ICON_DOMAIN_PATH + "icon_domain_gallary.png";
        public static readonly string ICON_DOMAIN_IOT = ICON_DOMAIN_PATH + "icon_domain_iot.png";
        public static readonly string ICON_DOMAIN_JDIOT = ICON_DOMAIN_PATH + "icon_domain_jdiot.png";
        public static readonly string ICON_DOMAIN_LIFESERVICE = ICON_DOMAIN_PATH + "icon_domain_lifeservice.png";
        public static readonly string ICON_DOMAIN_MEDIACONTROL = ICON_DOMAIN_PATH + "icon_domain_mediacontrol.png";
        public static readonly string ICON_DOMAIN_MULTIVIEW = ICON_DOMAIN_PATH + "icon_domain_multiview.png";
        public static readonly string ICON_DOMAIN_MUSIC = ICON_DOMAIN_PATH + "icon_domain_music.png";
        public static readonly string ICON_DOMAIN_QNA = ICON_DOMAIN_PATH + "icon_domain_qna.png";
        public static readonly string ICON_DOMAIN_QUAVILORACCOUNT = ICON_DOMAIN_PATH + "icon_domain_quaviloraccount.png";
        public static readonly string ICON_DOMAIN_SEARCH = ICON_DOMAIN_PATH + "icon_domain_search.png";
        public static readonly string ICON_DOMAIN_SETTING = ICON_DOMAIN_PATH + "icon_domain_setting.png";
        public static readonly string ICON_DOMAIN_TRANSLATE = ICON_DOMAIN_PATH + "icon_domain_translate.png";
        public static readonly string ICON_DOMAIN_TVCHANNEL = ICON_DOMAIN_PATH + "icon_domain_tvchannel.png";
        public static readonly string ICON_DOMAIN_TVCONTROL = ICON_DOMAIN_PATH + "icon_domain_tvcontrol.png";
        /// <summary>
        /// One icon stands for all three utility labels in Strings.
        /// </summary>
        public static readonly string ICON_DOMAIN_UTILITY = ICON_DOMAIN_PATH + "icon_domain_utility.png";
        public static readonly string ICON_DOMAIN_WEATHER = ICON_DOMAIN_PATH + "icon_domain_weather.png";
    }
}
