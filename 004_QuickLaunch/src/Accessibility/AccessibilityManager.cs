/*
 * Tracks whether the high-contrast accessibility setting is on. Initialize reads the vconf integer
 * once and registers this object as an FSConfigAdapter listener, so OnChange keeps the cached flag
 * current afterwards. OnChange also tells OnHighContrastChanged subscribers each new value.
 * IsHighContrast returns the cached flag and initializes on first use. After Terminate drops the
 * listener, the next IsHighContrast call initializes again.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace QuickLaunch.Accessibility
{
    class AccessibilityManager : Singleton<AccessibilityManager>, IConfigIntListener
    {
        public delegate void onHighContrastChanged(bool isHighContrast);
        /// <summary>
        /// Starts with an empty handler, so the event is never null even with no subscribers.
        /// </summary>
        public event onHighContrastChanged OnHighContrastChanged = delegate { };

        private const string VCONF_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";

        private bool isHighConstrast;

        private bool isInitialized;

        public void Initialize()
        {
            Log.E();
            // Unregistering first lets Initialize run again, as IsHighContrast does, without a
            // Terminate in between.
            UnregisterCallback();
            RegisterCallback();
            // Reads the setting only after the listener is registered, so a change made between
            // these two steps still reaches OnChange.
            GetIsHighContrast();
            isInitialized = true;
        }

        public void Terminate()
        {
            Log.E();
            UnregisterCallback();
            isInitialized = false;
        }

        public bool IsHighContrast()
        {
            if(!isInitialized)
            {
                Log.E("It't not initialized yet. Force to initialize");
                Initialize();
            }
            return isHighConstrast;
        }

        private void GetIsHighContrast()
        {
            try
            {
                int value;
                Vconf.GetInt(VCONF_HIGHCONTRAST, out value);
                Log.E("IsHighContrast : " + value);
                // Only the value 1 counts as high contrast, so 0, 2 or -1 all give false.
                isHighConstrast = value == 1;
            }
            catch(Exception e)
            {
                // On failure the previous flag is kept, which is false if the read has never
                // succeeded.
                Log.E("Fail to get HighContrast Vconf : " + e.Message);
            }
        }

        #region Callback
        private void RegisterCallback()
        {
            Log.E();
            try
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.HighContrast, this);
            }
            catch(Exception e)
            {
                Log.E("Fail to register Vconf Callback. : " + e.Message);
            }
        }

        private void UnregisterCallback()
        {
            Log.E("RegisterCallback");
            try
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.HighContrast, this);
            }
            catch(Exception e)
            {
                Log.E("Fail to unregister Vconf Callback. : " + e.Message);
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            Log.E("OnChange [" + VCONF_HIGHCONTRAST + "] key : " + key + " / changedValue : " + changedValue);
            // The key is not checked, because HighContrast is the only key this object registers
            // for.
            isHighConstrast = changedValue == 1;
            OnHighContrastChanged?.Invoke(isHighConstrast);
        }
        #endregion
    }
}
