/*
 * Provides the apps tab's category component, which takes its display data as a JSON string from a
 * PreviewManager keyed by the component's InstanceID. Run builds one CompATCategoryElement and a
 * ComponentControl around a CompATCategoryList, and registers the component as a content status
 * listener. OnExit undoes this. When a change is reported for this InstanceID, OnUpdate posts
 * ReloadChild and then UpdateAll to the main thread, behind a validity flag so that work queued
 * before OnExit is dropped. The element parses the JSON into a small field-only data class, or
 * builds a default whose title is the parent's ID.
 */
using System;
using System.Text.Json;
using System.Text.Encodings.Web;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    /*****************
     * Define component - Category.
     *
     * Must define which property is shown in each state
     **************************************/
    class CompATCategory : Component, IContentStatusListener
    {
        public static readonly String CLASS_ID = "d/apps.tab.content";
        /// <summary>
        /// Set true only at the end of Run and false at the start of OnExit; the main-thread
        /// callback built in OnUpdate reads it to drop updates that arrive after teardown.
        /// </summary>
        private bool isVaild;
        PreviewManager pm = new PreviewManager();

        public CompATCategory(Component parent, String instanceId) : base(parent, CLASS_ID, instanceId)
        {
            AppsCommonLogger.Debug("CompLPCategory : " + InstanceID);
        }

        public static Component Alloc(Component parent, String instanceId)
        {
            return new CompATCategory(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            AppsCommonLogger.Debug("CompATCategory Run : " + InstanceID + " / " + syncCount);
            // Any failure while building the element, control or listener is only logged; base.Run
            // still runs and the flag is still set to true afterward.
            try
            {
                //Register Element
                Elements = new Element[1]
                {
                    new CompATCategoryElement(this, pm.Data(InstanceID))
                };
                CurrentElement = Elements[0];

                // Create worker: support 1 : specify worker class
                m_control = new ComponentControl(this, new CompATCategoryList(this, InstanceID));

                //port listener setting
                pm.RegisterContentStatusListener(this, InstanceID);

                //Update UIJson in Element
                if (CurrentElement != null)
                {
                    // The element was already constructed with this same data above; this assigns
                    // it again after the listener is registered.
                    CurrentElement.UIJson = pm.Data(InstanceID);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }
            //register listener
            base.Run(syncCount);
            isVaild = true;
        }

        public override void OnExit()
        {
            AppsCommonLogger.Debug("OnExit: " + InstanceID);
            // Cleared before base.OnExit and before the references are dropped, so a callback
            // already queued by OnUpdate sees the component as gone and returns.
            isVaild = false;
            base.OnExit();

            //Unregister Element
            Elements = null;
            CurrentElement = null;
            m_control = null;
            pm.UnregisterContentStatusListener(this, InstanceID);
        }

        public void OnUpdate(string id)
        {
            AppsCommonLogger.Debug("OnUpdate " + id + " vs " + InstanceID);
            if (id != InstanceID)
            {
                //Don't belong to current component
                return;
            }
            FSEventManager.FunctionCallback<FSEventManager.Object> foo = (FSEventManager.Object o) =>
            {
                if (!isVaild)
                {
                    AppsCommonLogger.Debug("Ignore event after OnExit");
                    return;
                }
                //Update remote object list status first
                this.ReloadChild();

                //Then, update component framework
                this.UpdateAll();
            };
            // The refresh runs on the main thread, not on the thread that delivered the
            // notification, and keeps the order ReloadChild then UpdateAll.
            ATThreadManager.Instance.SendTaskToMainThread(foo, null);
        }

        public override string VoiceName()
        {
            // Returns null when there is no current element, as after OnExit, or when Update has
            // not yet filled the element data.
            return ((CompATCategoryElement)CurrentElement)?.CategoryTitle();
        }
    }


    /*****************
     * Define element for customized element information
     **************************************/
    class CompATCategoryElement : Element
    {
        ATCategoryElementData elementData;

        public CompATCategoryElement(Entity parent, string json) : base(parent, json)
        {
        }

        public override void Update()
        {
            // Reads through the PreviewManager singleton rather than the pm instance held by the
            // component, keyed by the parent's InstanceID; a null parent passes null as the key.
            UIJson = PreviewManager.GetInstance().Data(Parent?.InstanceID);
            AppsCommonLogger.Debug("UIJson:" + UIJson);

            if (!string.IsNullOrWhiteSpace(UIJson))
            {
                // IncludeFields is needed because ATCategoryElementData exposes public fields,
                // which System.Text.Json ignores by default.
                elementData = JsonSerializer.Deserialize<ATCategoryElementData>(this.UIJson, new JsonSerializerOptions { IncludeFields = true });
            }
            else
            {
                //Initialize ATCategoryElementData
                elementData = new ATCategoryElementData()
                {
                };
                // With no data, the title is the only populated value and is taken from the
                // parent's ID; type, colour and icon fields stay null.
                elementData.title = this.Parent?.ID;

                // The default is written back into UIJson, so the element holds JSON after every
                // Update; relaxed escaping leaves non-ASCII characters in the title unescaped.
                UIJson = JsonSerializer.Serialize(elementData, new JsonSerializerOptions
                {
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                    IncludeFields = true
                });
            }
            AppsCommonLogger.Debug("CompATCategoryElement UIJson: " + UIJson);
        }

        /// <summary>
        /// Field names are used as the JSON keys directly, so renaming a field changes which key is
        /// read or written.
        /// </summary>
        private class ATCategoryElementData
        {
            public string type;
            public string title;
            public string bg_color;
            public string focused_bg_icon;
            public string unfocused_bg_icon;
        }

        public string CategoryTitle()
        {
            return elementData?.title;
        }
    }
}
