/*
 * Plain data for one quick-launch button: which item it is, its spoken text, unfocused and focused
 * icon paths, deeplinks, and the disabled and high-contrast flags that the button view reads.
 */
using System;
using System.Collections.Generic;

namespace QuickLaunch.Apps.Model
{
    class AppsItem
    {
        public AppsItemName ItemName { get; set; }
        public String TTSText { get; set; } = string.Empty;
        public string UnFocusedIcon { get; set; } = string.Empty;
        public string FocusedIcon { get; set; } = string.Empty;
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public Dictionary<string, string> Deeplinks { get; set; }
        public bool Disable { get; set; }
        public bool IsHighContrast { get; set; }

        public AppsItem(AppsItemName itemName, string unFocusedIcon, string focusedIcon, string ttsText)
        {
            ItemName = itemName;
            UnFocusedIcon = unFocusedIcon;
            FocusedIcon = focusedIcon;
            TTSText = ttsText;
        }

    }
}
