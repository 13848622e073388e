using System;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;
using Quaneno.Windows;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// SettingのVIEW MODEL: the editing mode of the grids, the play speed sync of the project and
    /// the kernel output of the build, stored under the Q-Speech registry key.
    /// </summary>
    public class SettingViewModel
    {
        private const string WINDOWS_REGISTRY_ROOT = "Software\\Quaneno\\Q-Speech";
        private const string ACTION_MODE_KEY = "ActionMode";
        private const string PALY_SPEED_SYNC_MODE_KEY = "PlaySpeedSync";
        private const string KERNEL_KEY = "Kernel";

        /// <summary>
        /// THE ACTIOM MODE
        /// </summary>
        public ModeDictionary<ActionModeType> ActionMode { get; }

        /// <summary>
        /// 自動音速認識 SWITCH
        /// </summary>
        public ModeDictionary<SwitchType> PlaySpeedSyncMode { get; }

        /// <summary>
        /// Whether a build writes the kernel (QSpeechProjectBuildConfig.GenerateKernel).
        /// </summary>
        public ModeDictionary<SwitchType> Kernel { get; }

        protected ViewModel ViewModel { get; }

        public SettingViewModel(ViewModel viewModel)
        {
            // The parent view model may not hold its project yet; the sync handler checks.
            ViewModel = viewModel;
            ActionMode = new ModeDictionary<ActionModeType>(ActionModeType.Keyboard);
            // The defaults are the core's: no play speed sync, a kernel in every build.
            PlaySpeedSyncMode = new ModeDictionary<SwitchType>(SwitchType.Disable);
            PlaySpeedSyncMode.PropertyChanged += (sender, args) =>
            {
                if (ViewModel?.QSpeechProject != null)
                {
                    ViewModel.QSpeechProject.PlaySpeedSync.Value = PlaySpeedSyncMode.Value;
                }
            };
            Kernel = new ModeDictionary<SwitchType>(SwitchType.Enable);
            Cancel();
        }

        /// <summary>
        /// キャンセル: reloads the stored values.
        /// </summary>
        internal void Cancel()
        {
            SetRegistryValue(ActionMode, ActionModeType.Keyboard, ACTION_MODE_KEY);
            SetRegistryValue(PlaySpeedSyncMode, SwitchType.Disable, PALY_SPEED_SYNC_MODE_KEY);
            SetRegistryValue(Kernel, SwitchType.Enable, KERNEL_KEY);
        }

        /// <summary>
        /// Registryから取得する。取得できない場合にはデフォルト値をRegistryに保存する。
        /// A non-empty Local value wins and is deleted once read; otherwise the User value is
        /// used. A value that does not parse gives the default.
        /// </summary>
        private static void SetRegistryValue<T>(BaseOption<T> option, T defaultValue, string key)
        {
            string value = null;
            try
            {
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
                    option.Value = (T)Enum.Parse(defaultValue.GetType(), value);
                }
            }
            catch
            {
                value = Convert.ToString(defaultValue);
                option.Value = defaultValue;
            }
            finally
            {
                if (string.IsNullOrEmpty(value))
                {
                    Registry.SetValue(RegistryLocation.Local, WINDOWS_REGISTRY_ROOT, key, Convert.ToString(defaultValue));
                }
            }
        }

        /// <summary>
        /// 言語 CHANGE EVENT
        /// </summary>
        internal void LanguageChange()
        {
            ActionMode?.LanguageChange();
            PlaySpeedSyncMode?.LanguageChange();
            Kernel?.LanguageChange();
        }
    }
}
