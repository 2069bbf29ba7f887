/*
 * Plain data holders for a view's focus state: AppsViewInfo records app, title, focused widget and
 * its group and item position, and FluxViewEx adds the same focus fields to a FluxView.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonStore
{
	public class AppsViewInfo
	{
		public AppsViewInfo()
		{
			AppID = null;
			Title = null;
			FocusWidget = null;
			FocusWidgetID = null;
			// -1 means no group or item position is set.
			FocusWidgetGroupIndex = -1;
			FocusWidgetItemIndex = -1;
		}
		public string AppID { get; set; }
		public string Title { get; set; }
		public FluxView FocusWidget { get; set; }
		public string FocusWidgetID { get; set; }
		public int FocusWidgetGroupIndex { get; set; }
		public int FocusWidgetItemIndex { get; set; }
		public string CategoryType { get; set; }
	}

	public class FluxViewEx : FluxView
	{
		public FluxViewEx()
		{
			FocusWidget = null;
			FocusWidgetGroupIndex = -1;
			FocusWidgetItemIndex = -1;
		}
		public FluxView FocusWidget { get; set; }
		public int FocusWidgetGroupIndex { get; set; }
		public int FocusWidgetItemIndex { get; set; }
	}
}
