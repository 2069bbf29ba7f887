/*
 * Adds text boxes and a button to a caller's Layout, and changes one field of a JSON setting.
 * SetMenuItemStatus reads the JSON string stored under a vconf key, replaces only int_item_enable,
 * and writes the whole object back, so the object's other fields are kept. Each Create method
 * builds one FLUX control with fixed unit sizes, adds it to the given Layout and runs a layout
 * pass at once. The methods share no state, but the order of Create calls sets the order in which
 * children are added to the parent.
 */
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Tizen.TV.FLUX;
using Tizen.Applications;

namespace CSServiceProvider
{
    internal static class CompletePageUtil
    {
        public static void SetMenuItemStatus(int value)
        {
            // Any failure in the read, edit or write, such as a missing key or bad JSON, is only
            // logged. The caller gets no error and the stored value stays as it was.
            try
            {
                Log.Err($"value = {value}");
                JObject jObj = VconfUtil.GetJObject("db/ontv/menu_entry_support");
                jObj["int_item_enable"] = value;
                // This serialize-and-reparse round trip only produces the log text. The stored
                // string comes from jObj.ToString() on the next line.
                Log.All(JObject.Parse(JsonConvert.SerializeObject(jObj))?.ToString());
                VconfUtil.SetString("db/ontv/menu_entry_support", jObj.ToString());
            }
            catch (Exception e)
            {
                Log.All(e.ToString());
            }
        }

        /// <summary>
        /// The title is the only box here with markup enabled, and it uses the largest, boldest
        /// text. Its height is fixed at 18 units, and its width can range from 119 to 208 units.
        /// </summary>
        public static TextBox CreateTitle(ref Layout parent)
        {
            TextBox _nTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "title",
                UnitSize = new UnitSize(208, 18),
                MaximumUnitSize = new UnitSize(208, 18),
                MinimumUnitSize = new UnitSize(119, 18),
                EnableMarkup = true,
                PointSize = Constant.T60,
                TextWeight = "QuavilorOneUI_700",
                ThemeTextColorChip = "CC_Basic1100",
                OverflowOption = 2, //text-overflow
                MultiLine = true,
                Focusable = false,
                Opacity = 100.0f,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.SiblingPortion,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                }
            };
            parent.Add(_nTextBox);
            // Updating the layout right after adding means the returned box is already sized and
            // placed when the caller gets it. The parent is passed by ref but is never reassigned.
            parent.UpdateLayout();
            return _nTextBox;
        }
        /// <summary>
        /// This box starts at 119x7 units and can grow to 208x14. Its text is centred vertically
        /// and shown without markup.
        /// </summary>
        public static TextBox CreateBodyTextBox_1_3_1(ref Layout parent)
        {
            TextBox _nTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "BodyTextBox_1_3_1",
                UnitSize = new UnitSize(119, 7),
                MaximumUnitSize = new UnitSize(208, 14),
                MinimumUnitSize = new UnitSize(119, 7),
                EnableMarkup = false,
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                OverflowOption = 2, //text-overflow
                MultiLine = true,
                Focusable = false,
                Opacity = 100.0f,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.SiblingPortion,
                    HeightResizePolicy = ResizePolicyTypes.SiblingPortion,
                }
            };
            parent.Add(_nTextBox);
            parent.UpdateLayout();
            return _nTextBox;
        }
        /// <summary>
        /// This is the tallest body box, at 20 to 30 units high. It uses smaller T24 text with the
        /// CC_Basic170 colour chip and aligns the text to the top.
        /// </summary>
        public static TextBox CreateBodyTextBox_1_3_2(ref Layout parent)
        {
            TextBox _nTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "BodyTextBox_1_3_2",
                UnitSize = new UnitSize(119, 20),
                MaximumUnitSize = new UnitSize(208, 30),
                MinimumUnitSize = new UnitSize(119, 20),
                EnableMarkup = false,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic170",
                OverflowOption = 2, //text-overflow
                MultiLine = true,
                Focusable = false,
                Opacity = 100.0f,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.SiblingPortion,
                    HeightResizePolicy = ResizePolicyTypes.SiblingPortion,
                },                
            };
            parent.Add(_nTextBox);
            parent.UpdateLayout();
            return _nTextBox;
        }
        /// <summary>
        /// The settings match CreateBodyTextBox_1_3_1, including the Name, except that the text is
        /// aligned to the top instead of the centre.
        /// </summary>
        public static TextBox CreateBodyTextBox_1_3_3(ref Layout parent)
        {
            TextBox _nTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "BodyTextBox_1_3_1",
                UnitSize = new UnitSize(119, 7),
                MaximumUnitSize = new UnitSize(208, 14),
                MinimumUnitSize = new UnitSize(119, 7),
                EnableMarkup = false,
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                OverflowOption = 2, //text-overflow
                MultiLine = true,
                Focusable = false,
                Opacity = 100.0f,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.SiblingPortion,
                    HeightResizePolicy = ResizePolicyTypes.SiblingPortion,
                },
            };
            parent.Add(_nTextBox);
            parent.UpdateLayout();
            return _nTextBox;
        }
        /// <summary>
        /// The button has a fixed 49x9 unit size and is the only focusable control built here.
        /// </summary>
        public static ButtonBasicText CreateButton(ref Layout parent)
        {
            Log.Start("");
            ButtonBasicText _nFluxViewBasicText = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                UnitSize = new UnitSize(49, 9),
                Focusable = true,
            };                    
            parent.Add(_nFluxViewBasicText);
            parent.UpdateLayout();
            return _nFluxViewBasicText;
        }

    }
}
