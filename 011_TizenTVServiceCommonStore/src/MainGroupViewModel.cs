using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public class MainGroupViewModel : ViewModelBase
    {
        public MainGroupViewModel(IBaseView view) : base(view)
        {
        }
    }
}
