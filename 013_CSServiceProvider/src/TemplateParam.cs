/*
 * Carries a template type name and four integer weights named top, neck, body and buttons. One
 * constructor sets each value and the other copies an existing instance.
 */
namespace CSServiceProvider
{
    public class TemplateParam
    {
        public string templateType;
        public int topWeight;
        public int neckWeight;
        public int bodyWeight;
        public int buttonsWeight;

        public TemplateParam(string templateType, int topWeight, int neckWeight, int bodyWeight, int buttonsWeight)
        {
            this.templateType = templateType;
            this.topWeight = topWeight;
            this.neckWeight = neckWeight;
            this.bodyWeight = bodyWeight;
            this.buttonsWeight = buttonsWeight;
        }

        /// <summary>
        /// Copies every field from the given instance, so later assignments to either object's
        /// fields leave the other unchanged. A null argument throws NullReferenceException on the
        /// first field read.
        /// </summary>
        public TemplateParam(TemplateParam templateParam)
        {
            this.templateType = templateParam.templateType;
            this.topWeight = templateParam.topWeight;
            this.neckWeight = templateParam.neckWeight;
            this.bodyWeight = templateParam.bodyWeight;
            this.buttonsWeight = templateParam.buttonsWeight;
        }
    }
}
