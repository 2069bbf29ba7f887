namespace com.quavilor.tv.NudgeService
{
    /// <summary>
    /// One benefit row of the nudge page: a header and the line under it.
    /// </summary>
    internal class BenefitMsg
    {
        public string header;
        public string description;

        public BenefitMsg(string header, string description)
        {
            this.header = header;
            this.description = description;
        }
    }
}
