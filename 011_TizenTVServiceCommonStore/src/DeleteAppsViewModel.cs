using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public class DeleteAppsViewModel : ViewModelBase
    {
        public DeleteAppsViewModel(IBaseView view) : base(view)
        {
        }
    }
}
