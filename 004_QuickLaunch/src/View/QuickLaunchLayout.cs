/*
 * Hosts the quick-launch screen, made of a guide message, a row of AI hints and the apps list, and
 * moves key focus between the hint row and the apps row. The appsFocused flag records which row
 * holds focus. The activate and deactivate helpers test this flag, so they must run before it
 * flips when focus moves. The apps list reports focus changes, which update the hint row and speak
 * the item; the hint list reports its index; and the owner hears of list events through
 * OnListEvent. Initialize wires these handlers and sets the default focus, Terminate unwires them,
 * and Destroy releases the children.
 */
using System;
using QuickLaunch.Animation;
using QuickLaunch.Apps.Model;
using QuickLaunch.AIHint.View;
using QuickLaunch.Config;
using QuickLaunch.Common.System;
using QuickLaunch.Source;
using QuickLaunch.System;
using QuickLaunch.View.AIHint.View;
using QuickLaunch.View.Apps.View;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.TTS;

namespace QuickLaunch.View
{
    class QuickLaunchLayout : Layout
    {
        private AppsListLayout appsListLayout;
        private AIHintLayout aiHintLayout;
        private GuideMessageLayout guideMessageLayout;

        private AnimationPlayer aiHintAnimation;

        private AnimationPlayer guideMessageAnimation;

        /// <summary>
        /// True while focus is in the apps row, false while it is in the AI hint row.
        /// </summary>
        private bool appsFocused = true;
        /// <summary>
        /// Index of the apps item that last held focus. The hint row contents and the dimming of
        /// other apps follow it.
        /// </summary>
        private int appsLastIndex = 0;
        private int aiHintLastIndex = 0;

        public delegate void DelegateOnListEvent();

        /// <summary>
        /// Starts with an empty handler so it can be raised with no subscriber.
        /// </summary>
        public event DelegateOnListEvent OnListEvent = () => { };

        public QuickLaunchLayout() : base(LayoutTypes.Normal)
        {
            Log.E("QuickLaunchLayout Create");
            UnitSize = new UnitSize(0, ViewConstants.EntireHeight);
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Match;
            LayoutParam.ItemGap = 0;
            LayoutParam.Align = Aligns.CenterLeft;
            Focusable = true;

            // Children are added in this order: guide message, AI hints, apps list.
            CreateUI();

            CreateAnimationPlayer();

            UpdateLayout();
        }

        /// <summary>
        /// Order matters here. The default apps item is chosen and focused before the handlers are
        /// attached. The hint row is then filled for that item and faded in, and the entrance
        /// speech gives the item count and the focused item's text.
        /// </summary>
        public void Initialize()
        {
            Log.E("");
            guideMessageLayout.Initialize();
            aiHintLayout.Initialize();
            DeactivateAIHint();
            ResetToDefaultFocus();
            KeyEvent += OnKeyEvent;
            appsListLayout.Initialize();
            appsListLayout.OnAppsListFocusChanged += OnAppsListFocusChanged;
            aiHintLayout.OnAIHintListEvent += OnAIHintListFocusChanged;
            UpdateAIHintListView(appsLastIndex);
            ShowAIHintAnimation();
            Singleton<TTSManager>.GetInstance().PlayEntrance(appsListLayout.GetAppsBridge().GetItemCount(), appsListLayout.GetAppsBridge().GetTTSText(appsLastIndex));
        }

        /// <summary>
        /// Re-enables every app if focus was in the hint row, then terminates the children and
        /// detaches the key and focus handlers.
        /// </summary>
        public void Terminate()
        {
            Log.E("");
            ActivateAllApps();
            appsListLayout.Terminate();
            aiHintLayout.Terminate();
            guideMessageLayout.Terminate();
            KeyEvent -= OnKeyEvent;
            aiHintLayout.OnAIHintListEvent -= OnAIHintListFocusChanged;
            appsListLayout.OnAppsListFocusChanged -= OnAppsListFocusChanged;
            appsListLayout.Terminate();
        }

        private void ShowAIHintAnimation()
        {
            Log.E("");
            if (aiHintAnimation != null)
            {
                aiHintAnimation.AnimateOpacityTo(aiHintLayout, 0, 1f);
            }

            if (guideMessageAnimation != null)
            {
                guideMessageAnimation.AnimateOpacityTo(guideMessageLayout, 0, 1f);
            }
        }

        public void UpdateHighContrast(bool isHighContrast)
        {
            Log.E($"{isHighContrast}");
            appsListLayout.UpdateHighContrast(isHighContrast);
            aiHintLayout.UpdateHighContrast(isHighContrast);
        }

        /// <summary>
        /// Focus first goes back to the previous index, then moves to the default item, and the
        /// apps row is marked focused.
        /// </summary>
        private void ResetToDefaultFocus()
        {
            Log.E($"last index : {appsLastIndex}");
            appsListLayout.SetFocus(appsLastIndex);
            appsLastIndex = GetDefaultFocusIndex();
            appsListLayout.SetFocus(appsLastIndex);
            appsFocused = true;
        }

        /// <summary>
        /// Finds the position of the default item in the apps list. If the item is absent, the
        /// first item (index 0) is used.
        /// </summary>
        private int GetDefaultFocusIndex()
        {
            AppsItemName itemName = GetDefaultFocus();
            int index = appsListLayout.GetAppsItemList().FindIndex(item => item.ItemName == itemName);
            if (index != -1)
            {
                Log.E($"There is {itemName}. Index : {index}");
                return index;
            }
            else
            {
                // this should never happen
                Log.E($"There is no {itemName}. Fail to find index");
                return 0;
            }
        }

        /// <summary>
        /// On live TV the default is ControlUI, or Color when the color keys are separate and the
        /// device is not a DTV type. Otherwise a smart monitor gives ConnectedDevice and anything
        /// else gives QuickSettings. For example, live TV with separate color keys and no DTV type
        /// gives Color.
        /// </summary>
        private AppsItemName GetDefaultFocus()
        {
            if (Singleton<SourceCheckManager>.GetInstance().IsLiveTV() == true)
            {
                if (SupportConfig.IsSeperatedColorKeyCase() == true)
                {
                    if (EnvironmentConfig.IsDtvType() == true)
                    {
                        return AppsItemName.ControlUI;
                    }
                    else
                    {
                        return AppsItemName.Color;
                    }
                }
                else
                {
                    return AppsItemName.ControlUI;
                }
            }
            else if (SupportConfig.IsSmartMonitorSupport == true)
            {
                return AppsItemName.ConnectedDevice;
            }
            else
            {
                return AppsItemName.QuickSettings;
            }
        }

        /// <summary>
        /// Children and animation players are destroyed before the child layouts are disposed and
        /// their fields erased.
        /// </summary>
        public void Destroy()
        {
            Log.E("");
            guideMessageLayout.Destroy();
            appsListLayout.Destroy();
            aiHintLayout.Destroy();
            aiHintAnimation.DestroyAnimation();
            guideMessageAnimation.DestroyAnimation();
            EraseUtil.DisposeAndErase(ref appsListLayout);
            EraseUtil.DisposeAndErase(ref aiHintLayout);
            EraseUtil.DisposeAndErase(ref guideMessageLayout);
        }

        /// <summary>
        /// Moves apps focus one step forward and makes the apps row the focused one. GetNextIndex
        /// reads appsFocused before it is set here, so coming from the hint row restarts at 0.
        /// </summary>
        public void UpdateIndex()
        {
            ActivateAllApps();
            DeactivateAIHint();
            int index = GetNextIndex();
            Log.E($"{index}");
            appsListLayout.SetFocus(index);
            appsLastIndex = index;

            appsFocused = true;
        }
        
        /// <summary>
        /// Puts focus back on whichever row last held it: either the last apps item, or the last
        /// hint index with only the current app left enabled.
        /// </summary>
        public void FocusToLastIndex()
        {
            Log.E($"{appsFocused}");
            if (appsFocused == true)
            {
                ActivateAllApps();
                DeactivateAIHint();
                appsListLayout.SetFocus(appsLastIndex);
            }
            else
            {
                ActivateAIHint();
                aiHintLayout.SetFocus(aiHintLastIndex);
                ActivateOnlyCurrentApp();
            }
        }

        private void CreateUI()
        {
            Log.E("CreateUI");
            CreateGuideMessage();
            CreateAIHint();
            CreateApps();
        }

        private void CreateAnimationPlayer()
        {
            Log.E("CreateAnimationPlayer");
            aiHintAnimation = new AnimationPlayer(200, "aiHint");
            guideMessageAnimation = new AnimationPlayer(200, "guideMessage");
        }

        private void CreateApps()
        {
            Log.E("CreateApps");
            appsListLayout = new AppsListLayout();
            this.Add(appsListLayout);
        }

        private void CreateAIHint()
        {
            Log.E("CreateAIHint");
            aiHintLayout = new AIHintLayout();
            this.Add(aiHintLayout);
        }

        private void CreateGuideMessage()
        {
            Log.E("CreateGuideMessage");
            guideMessageLayout = new GuideMessageLayout();
            this.Add(guideMessageLayout);
        }

        private void OnAppsListFocusChanged(ListBase.ListEventArgs e)
        {
            Log.E($"{e.param[0]}, {e.param[1]}, {e.param[2]}, {e.param[3]}");
            // Only a Focus state with a non-negative index in param[3] updates the stored index,
            // the hint row and the spoken text. Every event is still forwarded through
            // OnListEvent.
            if (e.param[3] >= 0 && e.param[2] == (int)ListBase.SelectiveStateType.Focus)
            {
                appsLastIndex = e.param[3];
                // The index is also kept in the shared context, where GetNextIndex reads it.
                Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex = appsLastIndex;
                UpdateAIHintListView(appsLastIndex);

                Singleton<TTSManager>.GetInstance().PlayButtonFocused(appsListLayout.GetAppsBridge().GetTTSText(appsLastIndex));
            }
            
            OnListEvent();
        }

        private void UpdateAIHintListView(int index)
        {
            aiHintLayout.UpdateAIHintListView(index);
        }

        /// <summary>
        /// Handles key-down only. Returning true consumes the key; false lets it pass on.
        /// </summary>
        private bool OnKeyEvent(object source, KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            
            Log.E("OnRootKeyEvent " + e.Key.KeyPressedName);
            // With both rows shown, Up moves from apps to the first hint and Down moves back to
            // the last apps item. Left in the hint row is handed to OnListEvent.
            if (Singleton<QuickLaunchContext>.GetInstance().ShowingMode == ShowMode.Both)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Left":
                        if (appsFocused == false)
                        {
                            OnListEvent();
                            return true;
                        }
                        else
                        {
                            break;
                        }
                    case "Up":
                        if (appsFocused == true)
                        {
                            // ActivateAIHint runs while appsFocused is still true, because it
                            // returns early otherwise. ActivateOnlyCurrentApp runs after the flag
                            // is cleared for the same reason.
                            ActivateAIHint();
                            aiHintLayout.SetFocus(0);
                            appsFocused = false;
                            ActivateOnlyCurrentApp();
                        }
                        break;
                    case "Down":
                        if (appsFocused == false)
                        {
                            // These run while appsFocused is still false; once the flag is set
                            // they would return without acting.
                            ActivateAllApps();
                            DeactivateAIHint();
                            appsListLayout.SetFocus(appsLastIndex);
                            appsFocused = true;
                        }
                        break;
                    default: break;
                }
            }
            else
            {
                // With only one row shown, Up and Down are both forwarded to OnListEvent and
                // consumed.
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                    case "Down":
                        OnListEvent();
                        return true;
                    default: break;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing while the apps row is focused; otherwise re-enables every item.
        /// </summary>
        private void ActivateAllApps()
        {
            Log.E($"{appsFocused}");
            if (appsFocused == true)
            {
                return;
            }
            
            for (int i = 0; i < appsListLayout.GetAppsBridge().GetItemCount(); i++)
            {
                appsListLayout.GetAppsBridge().SetDisable(i, false);
            }
        }

        /// <summary>
        /// Leaves only appsLastIndex enabled. For example, with 4 items and index 1, items 0, 2 and
        /// 3 are disabled. Does nothing while the apps row is focused.
        /// </summary>
        private void ActivateOnlyCurrentApp()
        {
            Log.E($"{appsFocused}");
            if (appsFocused == true)
            {
                return;
            }
            for (int i = 0; i < appsListLayout.GetAppsBridge().GetItemCount(); i++)
            {
                appsListLayout.GetAppsBridge().SetDisable(i, i != appsLastIndex);
            }
        }

        /// <summary>
        /// Advances the shared AppsLastIndex by one and wraps: with 5 items, 2 gives 3 and 4 gives
        /// 0. A value out of range, or focus in the hint row, also gives 0. The result is stored
        /// back in the context.
        /// </summary>
        private int GetNextIndex()
        {
            int index = -1;
            if (appsFocused == true && Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex >= 0 && Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex < appsListLayout.GetAppsBridge().GetItemCount() - 1)
            {
                index = Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex + 1;
            }
            else
            {
                index = 0;
            }

            Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex = index;
            return index;
        }
        
        /// <summary>
        /// Stores the hint index so FocusToLastIndex can restore it, then forwards the event.
        /// </summary>
        private void OnAIHintListFocusChanged(int index)
        {
            Log.E($"{index}");
            aiHintLastIndex = index;
            OnListEvent();
        }

        /// <summary>
        /// Enables the hint row only while apps still hold focus, so callers use it before clearing
        /// appsFocused.
        /// </summary>
        private void ActivateAIHint()
        {
            Log.E($"{appsFocused}");
            if (appsFocused == false)
            {
                return;
            }
            aiHintLayout.SetDisable(false);
        }

        /// <summary>
        /// Disables the hint row only while it holds focus, so callers use it before setting
        /// appsFocused.
        /// </summary>
        private void DeactivateAIHint()
        {
            Log.E($"{appsFocused}");
            if (appsFocused == true)
            {
                return;
            }
            aiHintLayout.SetDisable(true);
        }
    }
}
