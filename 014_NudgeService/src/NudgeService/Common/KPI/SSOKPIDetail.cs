using Tizen.TV.FLUX;

namespace NudgeService.Common.KPI
{
    /// <summary>
    /// Each value needs a matching KpiItems entry to log a name and description.
    /// </summary>
    public enum KPICategory
    {
        PG061 = 0,
    }

    /// <summary>
    /// The values follow declaration order from 0 to 7, so inserting a member shifts every later
    /// value.
    /// </summary>
    public enum WizardTypeEnum //define should same as it in SSO app
    {
        WIZARD_PNP = 0,
        WIZARD_INIT_SETUP,
        WIZARD_TERMS_SETUP,
        WIZARD_SMARTHUB_SETUP,
        WIZARD_HOTPLUG_SETUP,
        WIZARD_SSO_SETUP,
        WIZARD_SSO_ALONE_SETUP,
        WIZARD_FULL_SSO_SETUP,
    }
}
