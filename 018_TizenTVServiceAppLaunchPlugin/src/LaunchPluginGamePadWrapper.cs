/*
 * Answers whether a gamepad is attached, using two sources: the native gamepad library reached
 * through P/Invoke, and the accessory GamePad API. IsGamePadConnected opens the native library in
 * custom mode for the current application. It then walks the library's device slots and reports
 * true at the first slot whose device record carries a non-empty UID. IsUSBGamePadConnected
 * instead polls the managed GamePad state of each player index. GamepadLibApi holds the native
 * entry points and the fixed-size record the library fills in.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Tizen.TV.Accessory;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal class LaunchPluginGamePadWrapper
    {
        public static LaunchPluginGamePadWrapper Instance = new LaunchPluginGamePadWrapper();
        /// <summary>
        /// Set only by GetMaxGamePadNum; while it is still 0, the loop in GetUSBGamePadDevices runs
        /// zero times and returns -1.
        /// </summary>
        private int maxGamePadNum;
        private int usbGamepadDeviceIndex = -1;
        public bool IsGamePadConnected()
        {
            LaunchPluginLogger.Log("");
            try
            {
                // A return of 0 or below means the library could not be opened for this app id, so
                // no slot is read and the answer is false.
                if (GamepadLibApi.gamepad_open_for_custom_mode(1, Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId) <= 0)
                {
                    LaunchPluginLogger.E("gamepad open fail.");
                    return false;
                }

                // The slot count is queried again on each pass. A slot counts only when the call
                // returns 1 or more and the filled UID is non-empty; for example, an empty slot 0
                // and a UID in slot 1 give true at idx 1.
                for (int idx = 0; idx < GamepadLibApi.gamepad_maximum_gampad_count(); idx++)
                {
                    GamepadLibApi.GamePadDeviceInfo deviceInfo = new GamepadLibApi.GamePadDeviceInfo();
                    bool free = false;
                    if (GamepadLibApi.gamepad_get_connected_device_Info(ref deviceInfo, ref free, idx) >= 1)
                    {
                        LaunchPluginLogger.Log("connected device info = " + deviceInfo);
                        if (!string.IsNullOrEmpty(deviceInfo.UID))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a failure to load or call the native library, is logged
                // here and becomes a false result instead of reaching the caller.
                LaunchPluginLogger.Log("GamepadMonitor function exception e = " + ex.Message);
            }
            return false;
        }

        public void Init()
        {
            LaunchPluginLogger.Log("");
        }


        private void GetMaxGamePadNum()
        {
            this.maxGamePadNum = GamePad.MaximumGamePadCount;

        }

        private int GetUSBGamePadDevices()
        {
            for (int playerIndex = 0; playerIndex < this.maxGamePadNum; playerIndex++)
            {
                GamePadCapabilities capabilities = GamePad.GetCapabilities((PlayerIndex)playerIndex);
                string name = "USBGamepad";

                if (!string.IsNullOrEmpty(name) && name.ToLowerInvariant().IndexOf("usb") > -1)
                {
                    return playerIndex;
                }

            }
            return -1;
        }


        public bool IsUSBGamePadConnected()
        {
            LaunchPluginLogger.Log("");
            GamePadState gamePadState;
            // Returns true at the first player index whose state reports connected, whatever kind
            // of pad it is, and false when no index does.
            for (int playerIndex = 0; playerIndex < GamePad.MaximumGamePadCount; playerIndex++)
            {
                gamePadState = GamePad.GetState((PlayerIndex)playerIndex);
                LaunchPluginLogger.Log("gamePadState : " + gamePadState);
                if (gamePadState.IsConnected == true)
                {
                    LaunchPluginLogger.Log(string.Format("index {0}  isConnected {1} ", playerIndex, gamePadState.IsConnected));
                    return true;
                }
            }
            return false;
        }
    }

    internal static class GamepadLibApi
    {
        public const string GamepadApi = "libSefClientGamepad.so";

        /// <summary>
        /// The sequential layout with two fixed 256-element character buffers is the record the
        /// native call writes into; with the Ansi char set, each element is one byte on the native
        /// side.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct GamePadDeviceInfo
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            private char[] Uid;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            private char[] name;

            /// <summary>
            /// Reading stops at the first NUL, so a buffer holding pad1 followed by zeros gives
            /// "pad1".
            /// </summary>
            public string UID
            {
                get => CharArrayToString(Uid, 256);
                set => Uid = value.ToCharArray();
            }

            public string Name
            {
                get => CharArrayToString(name, 256);
                set => name = value.ToCharArray();
            }
        }

        [DllImport(GamepadApi, EntryPoint = "gamepad_open_for_custom_mode")]
        public static extern int gamepad_open_for_custom_mode(int mode, string appid = null);

        [DllImport(GamepadApi, EntryPoint = "gamepad_maximum_gampad_count")]
        public static extern int gamepad_maximum_gampad_count();

        /// <summary>
        /// order picks the device slot, from 0 up to the maximum count; the record and the free
        /// flag are passed by reference and written by the native side.
        /// </summary>
        [DllImport(GamepadApi, EntryPoint = "gamepad_get_connected_device_Info")]
        public static extern int gamepad_get_connected_device_Info(ref GamePadDeviceInfo device_info, ref bool free, int order);

        /// <summary>
        /// Copies at most len characters, never past the array end, and stops at the first '\0'; a
        /// null array gives an empty string. For example, {'a','b','\0','c'} gives "ab".
        /// </summary>
        private static string CharArrayToString(char[] ca, int len)
        {
            var stringBuilder = new StringBuilder();
            for (int i = 0; ca != null && i < len && i < ca.Length; ++i)
            {
                if (ca[i] == '\0')
                {
                    break;
                }
                stringBuilder.Append(ca[i]);
            }
            return stringBuilder.ToString();
        }
    }
}
