/*
 * Empty base class for plain data models, adding no state.
 */
namespace Tizen.TV.Service.CommonStore
{
    public class BaseModel
    {   
        public BaseModel()
        {           
        }        
    }
}
