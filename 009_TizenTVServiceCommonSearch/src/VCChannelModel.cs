/*
 * Builds a channel search item from vc_channel and the optional vc_program: channel logo with a
 * default fallback, program banner URL, title, a certification-based rating, channel number text,
 * channel name and schedule times. GetTtsText speaks the title, channel number, name and a locked
 * notice.
 */
using System;

namespace Tizen.TV.Service.CommonSearch
{
	public class VCChannelModel : BaseModel
	{
		public VCChannelModel(SafeJsonElement model) : base(model)
		{
			if (model["vc_channel"]["poster"] != null)
			{
                logoIcon[0] = Parse1to1RatioPoster(model["vc_channel"]["poster"]);
			}

            // Falls back to the default logo both when no poster exists and when
            // Parse1to1RatioPoster yields an empty value.
            if (String.IsNullOrEmpty(logoIcon[0]))
            {
                logoIcon[0] = ResourceManager.ICON_SEARCH_TVPLUS_DEFAULT_LOGO;
            }

            SafeJsonElement program_banner = null;

            SafeJsonElement vc_program = model["vc_program"];
			if(vc_program != null)
			{
				if(vc_program["poster"] != null)
				{
					program_banner = vc_program["poster"];
				}
			}

			if (program_banner != null)
			{
				if (program_banner["images"]["url"] != null && program_banner["images"]["index"].Count > 0)
				{
					// Plain text replacement, not formatting: ".../img_%02d.jpg" with index[0] 3
					// becomes ".../img_3.jpg", without zero padding.
					this.imagePath = program_banner["images"]["url"].ToString().Replace("%02d", program_banner["images"]["index"][0].ToString());
				}
			}

			this.itemViewType = 5;

			if (vc_program != null)
			{
				title = vc_program["title"]?.ToString();
                this.voiceTouchText = title;

                if (vc_program["cert_flag"] != null)
                {
                    // Any cert_flag without "Y" maps to "18", e.g. "N"; one containing "Y" maps to
                    // "0". Without cert_flag the value from BaseModel is kept.
                    if (!vc_program["cert_flag"].ToString().Contains("Y"))
                        originalRatingValue = "18";
                    else
                        originalRatingValue = "0";
                }
            }

			if(model["vc_channel"]["number"] != null)
            {
                channeNo = CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.COM_SID_MIX_CHANNEL, (string)(model["vc_channel"]["number"]));
            }

			if(model["vc_channel"] != null)
			{
				if (model["vc_channel"]["name"] != null)
				{
					addtext[0] = (string)model["vc_channel"]["name"];
				}

				if (model["vc_channel"]["schedule"] != null)
				{
					SafeJsonElement tempSchedule = model["vc_channel"]["schedule"];

					this.startTime = (string)(tempSchedule["start_time"]);
					this.endTime = (string)(tempSchedule["end_time"]);
				}
			}
		}

		public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
			this.ttsText.Clear();
            ttsText.Append(this.title);
			ttsText.Append(", ");

            if (channeNo.Length > 0)
            {
                this.ttsText.Append(channeNo);
                ttsText.Append(", ");
            }

            if (!String.IsNullOrEmpty(addtext[0]))
            {
                ttsText.Append(addtext[0]);
                ttsText.Append(", ");
            }
            
            if (ParentLockPluginWrapper.Instance.CheckAdultLock(originalRatingValue) || 
                ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(originalMultiRatingJsonString))
            {
                ttsText.Append(SearchTextResources.TextResources.Resources.COM_SID_LOCKED);
                // Unlike the other parts, the locked notice ends with a period.
                ttsText.Append(". ");
            }
            
            return ttsText.ToString();
        }
	}
}
