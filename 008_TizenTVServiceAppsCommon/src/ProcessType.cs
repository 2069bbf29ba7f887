/*
 * Names the two process kinds as string constants containing spaces.
 */
namespace Tizen.TV.Service.AppsCommon
{
    public class ProcessType
    {
        public const string BusinessProcess = "Business Process";
        public const string PresentationProcess = "Presentation Process";
    }
}
