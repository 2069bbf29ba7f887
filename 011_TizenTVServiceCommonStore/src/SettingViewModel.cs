using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public class SettingViewModel : ViewModelBase
    {
        public SettingViewModel(IBaseView view) : base(view)
        {
        }
    }
}
