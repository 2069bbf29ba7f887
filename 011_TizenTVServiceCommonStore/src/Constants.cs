/*
 * Shared enums of the store: the options an installed app can offer, and message box types mapped
 * onto CommonDefines' numbers.
 */
namespace Tizen.TV.Service.CommonStore
{
    public static class Constants
    {
        /// <summary>The options of an installed app, as CommonOperation.CheckOptionAvailable numbers them (OptionListItems' order).</summary>
        public enum AVIALABLE_OPTION_TYPE
        {
            /// <summary>
            /// Values are positions from 0 in this order, so inserting a member shifts every later
            /// number.
            /// </summary>
            ADD_TO_HOME = 0,
            DELETE,
            LOCK,
            MOVE,
            REINSTALL,
            VIEW_DETAILS,
            SMART_TAG,
            LEAVE_EB_TEST,
        }
    }

    public static class PopupDefines
    {
        public enum MessageBoxType
        {
            /// <summary>
            /// Takes its number from CommonDefines, so the two enums can be cast to each other.
            /// </summary>
            MESSAGE_BOX_TYPE_PRESS_RETURN = (int)CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton,
        }
    }
}
