// Stand-in for the SAF app framework (Tizen.TV.Service.Flux.SAF) as the search plug-in uses it: the event bus,
// collections and view models, the base of a loaded detail view, the UI task scheduler and the focus manager.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Flux.SAF
{
    public partial class BaseCollection
    {
    }

    public partial class DataCollectionBase : BaseCollection
    {
    }

    public partial class ViewModelBase
    {
    }

    public partial class SAFBaseView : Tizen.NUI.BaseComponents.View
    {
    }

    public static partial class EventMediator
    {
    }

    public partial class UITaskSchedulerService
    {
    }

    public partial class SAFFocusMgr
    {
    }

}
