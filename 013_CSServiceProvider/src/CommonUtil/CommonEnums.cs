namespace CSServiceProvider.CommonUtil
{
    /// <summary>
    /// The setting flow this app was started for, mapped from WIZARD_TYPE by LaunchManager.
    /// </summary>
    public enum SettingActiveData
    {
        UNKNOW_CASE,
        PNP_SETTING,
        HOT_PLUG_SETTING,
        LIVE_TV_SETTING,
        MBR_SETTING,
        TV_SETUP_SETTING,
        PROVIDER_SETUP_SETTING,
        PROVIDER_RECOMMEND_SETUP,
        ONTV_SETTING
    }

    /// <summary>
    /// The integer the wizard sends in Wizard_Entry_Type.
    /// </summary>
    public enum WIZARD_TYPE
    {
        WIZARD_PNP,
        WIZARD_INIT_SETUP,
        WIZARD_SMARTHUB_SETUP,
        WIZARD_TV_SETUP,
        WIZARD_HOTPLUG_SETUP,
        WIZARD_UNIVERSAL_REMOTE_SETUP,
        WIZARD_PROVIDER_SETUP,
        WIZARD_MOBILE_INITIAL_SETUP,
        WIZARD_PROVIDER_RECOMMEND_SETUP
    }

    public enum NextStepType
    {
        NEXT_STEP_SUCESS,
        NEXT_STEP_SKIP,
        NEXT_STEP_BACK,
        NEXT_STEP_TERMINAL,
        NEXT_STEP_EXIT,
        NEXT_STEP_PROVIDER_NOT_LIST,
        NEXT_STEP_HAVE_NO_PROVIDER
    }
}
