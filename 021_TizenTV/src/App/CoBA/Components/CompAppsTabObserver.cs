/*
 * Singleton listener registered with the ComponentObserver for selected, show, hide and focused
 * events, and removed again in its finalizer. Its precondition check looks only at events whose
 * element belongs to the d/apps.tab component, logs the event type and parent IDs, and returns
 * false in every case. The post-condition and notify callbacks have empty bodies.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Mask;
using CompEventType = Tizen.TV.Service.CoBA.Core.CompEventType;
using CompNotifyType = Tizen.TV.Service.CoBA.Core.CompNotifyType;
using Tizen.TV.Service.CoBA.Common;
using System.Text.Json.Nodes;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompAppsTabObserver : Singleton<CompAppsTabObserver>, IComponentListener
    {
        /// <summary>
        /// The same mask is used to subscribe and to unsubscribe, so both calls cover the same set
        /// of events.
        /// </summary>
        private readonly uint mask = EventType.Selected | EventType.Show | EventType.Hide | EventType.Focused;

        private CompAppsTabObserver()
        {
            AppsCommonLogger.Debug("");
            Singleton<ComponentObserver>.GetInstance().SubscribeListener(this, mask);
        }

        ~CompAppsTabObserver()
        {
            AppsCommonLogger.Debug("~");
            Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(this, mask);
        }

        public static Dictionary<string, string> ImpressionLogTable = new Dictionary<string, string>();

        public bool OnCompPreCondition(CompEventType eventType, object obj)
        {
            // Resolves the component through the element's Parent; an obj that is not an Element,
            // or one with no component parent, gives null and returns false at once.
            Component componentData = (obj as Element)?.Parent as Component;
            if (componentData?.ID != "d/apps.tab")
            {
                return false;
            }

            AppsCommonLogger.Debug("eventType = " + eventType);
            AppsCommonLogger.Debug("componentData?.ID = " + componentData?.ID);
            AppsCommonLogger.Debug("componentData?.Parent?.ID = " + componentData?.Parent?.ID);
            switch (eventType)
            {
                case CompEventType.Run:
                    {
                        AppsCommonLogger.Debug("CompEventType.Run");
                    }
                    break;

                case CompEventType.Selected:
                    {
                        AppsCommonLogger.Debug("CompEventType.Selected");
                    }
                    break;

                case CompEventType.Show:
                    {
                        AppsCommonLogger.Debug("CompEventType.Show");
                    }
                    break;

                case CompEventType.Hide:
                    {
                        AppsCommonLogger.Debug("CompEventType.Hide");
                    }
                    break;

                case CompEventType.Focused:
                    {
                        AppsCommonLogger.Debug("CompEventType.Focused");
                    }
                    break;

                default:
                    break;
            }
            // Every event type reaches this same false result after its log line.
            return false;
        }

        private void ProcessLangChange()
        {
        }

        private bool IsOptionRow(Component inputParent)
        {
            return false;
        }

        public void OnCompPostCondition(CompEventType eventType, object obj)
        {
        }

        public void OnCompNotify(CompNotifyType notifyType, object obj)
        {
        }
    }
}
