using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    public class GridViewEx : ListBase
    {
    }
}
