/*
 * Holds the settings dialog state for action mode, play-speed sync and radix, each loaded from the
 * registry. Action mode and play-speed sync each have a committed value and a Temp copy that the
 * dialog edits. Verify saves the Temp values under the User location and commits them, while
 * Cancel reloads from the registry and resets the Temp copies. Radix has no Temp copy and is
 * written to the Local location on each change. Each read of a command property builds a new
 * command, which runs Cancel or Verify and then closes the Window passed to it.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Command;
using Quaneno.QTone.Core;
using Quaneno.Util;
using Quaneno.Windows;
using System;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// SettingのVIEW MODEL
    /// </summary>
    public class SettingViewModel
    {
        /// <summary>
        /// レジストリ ROOT
        /// </summary>
        private const string WINDOWS_REGISTRY_ROOT = "Software\\Quaneno\\Q-Tone";
        /// <summary>
        /// ACTION MODE KEY
        /// </summary>
        private const string ACTION_MODE_KEY = "ActionMode";
        /// <summary>
        /// PLAY SPEED SYNC KEY
        /// </summary>
        private const string PALY_SPEED_SYNC_MODE_KEY = "PlaySpeedSync";
        /// <summary>
        /// RADIX KEY
        /// </summary>
        private const string RADIX_KEY = "Radix";

        /// <summary>
        /// THE ACTIOM MODE 
        /// </summary>
        public ModeDictionary<ActionModeType> ActionMode { get; }
        /// <summary>
        /// ACTION MODE 一時保管
        /// </summary>
        public ModeDictionary<ActionModeType> TempActionMode { get; }

        /// <summary>
        /// 自動音速認識 SWITCH
        /// </summary>
        public ModeDictionary<SwitchType> PlaySpeedSyncMode { get; }

        /// <summary>
        /// 自動音速認識 SWITCH
        /// </summary>
        public ModeDictionary<SwitchType> TempPlaySpeedSyncMode { get; }

        /// <summary>
        /// 親ビューの参照を保持する
        /// </summary>
        protected ViewModel ViewModel { get; }
        /// <summary>
        /// RADIX MODE
        /// </summary>
        public RadixModeDictionary RadixMode { get; }

        /// <summary>
        ///  CONSTRUCTOR
        /// </summary>
        /// <param name="viewModel"></param>
        public SettingViewModel(ViewModel viewModel)
        {
            // Assigned first so the PropertyChanged handler below can reach the project once
            // values start loading.
            ViewModel = viewModel;
            ActionMode = new ModeDictionary<ActionModeType>(ActionModeType.Keyboard);
            TempActionMode = new ModeDictionary<ActionModeType>(ActionModeType.Keyboard);
            PlaySpeedSyncMode = new ModeDictionary<SwitchType>(SwitchType.On);
            // Forwards each play-speed sync change to the open project, if any; a change made
            // while no project is loaded is not pushed later by this handler.
            PlaySpeedSyncMode.PropertyChanged += (sender, args) =>
            {
                if (ViewModel?.QToneProject != null)
                {
                    ViewModel.QToneProject.PlaySpeedSync.Value = PlaySpeedSyncMode.Value;
                }
            };
            TempPlaySpeedSyncMode = new ModeDictionary<SwitchType>(SwitchType.On);
            RadixMode = new RadixModeDictionary(RadixType.Hex);
            // Saves the text from EnumEx.GetDescription, which SetRegistryValue later passes to
            // Enum.Parse; text that is not an enum name fails to parse and the default is used.
            RadixMode.PropertyChanged += (sender, args) =>
            {
                Registry.SetValue(RegistryLocation.Local, WINDOWS_REGISTRY_ROOT, RADIX_KEY,
                    EnumEx.GetDescription(RadixMode.Value));
            };
            // Loads stored values after both handlers are attached, so values set here take the
            // same PropertyChanged path as later edits.
            Cancel();
        }
        /// <summary>
        /// キャンセル
        /// </summary>
        internal void Cancel()
        {
            SetRegistryValue(ActionMode, ActionModeType.Keyboard, ACTION_MODE_KEY);
            SetRegistryValue(RadixMode, RadixType.Hex, RADIX_KEY);
            SetRegistryValue(PlaySpeedSyncMode, SwitchType.On, PALY_SPEED_SYNC_MODE_KEY);
            // Temp copies are reset after loading, so unsaved dialog edits are discarded and the
            // committed values show again.
            TempActionMode.Value = ActionMode.Value;
            TempPlaySpeedSyncMode.Value = PlaySpeedSyncMode.Value;
        }

        /// <summary>
        /// Registryから取得する
        /// 取得できない場合にはデフォルト値をRegistryに保存する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="option"></param>
        /// <param name="defaultValue"></param>
        /// <param name="key"></param>
        private static void SetRegistryValue<T>(BaseOption<T> option, T defaultValue, string key)
        {
            // Reads Local first; a non-empty Local value is deleted and then used, otherwise User
            // is read. Example: both empty leaves value null and the option untouched, and finally
            // writes the default to Local, which the next call reads and deletes.
            string value = null;
            try
            {
                // The string cast throws if the stored value is not text, such as a DWORD, which
                // lands in the catch block.
                value = (string)Registry.GetValue(RegistryLocation.Local, WINDOWS_REGISTRY_ROOT, key);
                if (!string.IsNullOrEmpty(value))
                {
                    Registry.DeleteValue(RegistryLocation.Local, WINDOWS_REGISTRY_ROOT, key);
                }
                else
                {
                    value = (string)Registry.GetValue(RegistryLocation.User, WINDOWS_REGISTRY_ROOT, key);
                }
                if (!string.IsNullOrEmpty(value))
                {
                    // Parsing uses the default's runtime enum type and is case-sensitive; an
                    // unknown name throws and falls to the catch.
                    option.Value = (T)Enum.Parse(defaultValue.GetType(), value);
                }
            }
            catch
            {
                // Giving value the default's text keeps the finally block from writing to the
                // registry after a failed read.
                value = Convert.ToString(defaultValue);
                option.Value = defaultValue;
            }
            finally
            {
                // Empty only when neither location held a value; the option then keeps whatever
                // value it already had.
                if (string.IsNullOrEmpty(value))
                {
                    Registry.SetValue(RegistryLocation.Local, WINDOWS_REGISTRY_ROOT, key, Convert.ToString(defaultValue));
                }
            }
        }

        /// <summary>
        /// OK
        /// </summary>
        internal void Verify()
        {
            //  ユーザーローカルに保存
            Registry.SetValue(RegistryLocation.User, WINDOWS_REGISTRY_ROOT, ACTION_MODE_KEY,
                TempActionMode.Value.ToString());
            // Each Temp value is saved under User before being committed; radix is not handled
            // here because it is saved on every change.
            ActionMode.Value = TempActionMode.Value;
            Registry.SetValue(RegistryLocation.User, WINDOWS_REGISTRY_ROOT, PALY_SPEED_SYNC_MODE_KEY,
                TempPlaySpeedSyncMode.Value.ToString());
            // This assignment goes through PlaySpeedSyncMode, whose PropertyChanged handler pushes
            // the value to the open project.
            PlaySpeedSyncMode.Value = TempPlaySpeedSyncMode.Value;
        }

        #region COMMAND
        /// <summary>
        /// CANCEL COMMAND
        /// </summary>
        public ICommand CancelCommand { get { return new CancelCommand(this); } }
        /// <summary>
        /// VERIFY COMMAND
        /// </summary>
        public ICommand VerifyCommand { get { return new VerifyCommand(this); } }
        #endregion

        /// <summary>
        /// 言語 CHANGE EVENT
        /// </summary>
        internal void LanguageChange()
        {
            // Forwards the language change to every dictionary, including the Temp copies.
            ActionMode?.LanguageChange();
            TempActionMode?.LanguageChange();
            PlaySpeedSyncMode?.LanguageChange();
            TempPlaySpeedSyncMode?.LanguageChange();
            RadixMode ?.LanguageChange();
        }
    }
    /// <summary>
    /// CANCEL COMMAND
    /// </summary>
    public class CancelCommand : ICommands
    {
        /// <summary>
        /// SETTING VIEW MODEL
        /// </summary>
        protected SettingViewModel SettingViewModel { get; }

        /// <summary>
        ///  CONSTRUCTOR
        /// </summary>
        /// <param name="settingViewModel"></param>
        public CancelCommand(SettingViewModel settingViewModel)
        {
            SettingViewModel = settingViewModel;
        }

        /// <summary>
        /// COMMAND EXCUTE
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // A direct cast: a non-Window parameter throws, while null passes the cast and the
            // guard returns without cancelling.
            var window = (Window)parameter;
            if (SettingViewModel == null || window == null)
            {
                return;
            }
            // Reloads before closing so the committed values and Temp copies match the registry
            // again.
            SettingViewModel.Cancel();
            window.Close();
        }
    }
    /// <summary>
    /// VERIFY COMMAND
    /// </summary>
    public class VerifyCommand : ICommands
    {
        /// <summary>
        /// SETTING VIEW MODEL
        /// </summary>
        protected SettingViewModel SettingViewModel { get; }

        /// <summary>
        ///  CONSTRUCTOR
        /// </summary>
        /// <param name="settingViewModel"></param>
        public VerifyCommand(SettingViewModel settingViewModel)
        {
            SettingViewModel = settingViewModel;
        }

        /// <summary>
        /// COMMAND EXCUTE
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // Same cast and guard as the cancel command; a null parameter neither saves nor
            // closes.
            var window = (Window)parameter;
            if (SettingViewModel == null || window == null)
            {
                return;
            }
            // Commits and saves first, then closes the window.
            SettingViewModel.Verify();
            window.Close();
        }
    }
}
