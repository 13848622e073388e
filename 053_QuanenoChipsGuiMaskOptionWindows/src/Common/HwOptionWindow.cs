/*
 * Base window for the option editors, which derived windows set up by calling Initialize with
 * their view model. Initialize makes the view model the DataContext, gives it this window as its
 * parent and routes its OkAction and CancelAction to close the window. It then swaps in the
 * language resources and builds the title. Language and title failures are swallowed, leaving the
 * window usable with whatever resources and title it already had.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using Quaneno.Globalization;
using System.Windows.Input;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common
{
    /// <summary>
    /// Xaml界面
    /// </summary>
    public class HwOptionWindow : Window
    {
        /// <summary>
        /// 语言包
        /// </summary>
        private Dictionary<string, string> UiLanguageDictionary => new Dictionary<string, string>
        {
            {"en-US", "/Quaneno;component/053_quanenochipsguimaskoptionwindows/src/languages/hwoptionui.en-us.xaml"},
            {"zh-CN", "/Quaneno;component/053_quanenochipsguimaskoptionwindows/src/languages/hwoptionui.zh-cn.xaml"},
            {"zh-TW", "/Quaneno;component/053_quanenochipsguimaskoptionwindows/src/languages/hwoptionui.zh-tw.xaml"}
        };

        /// <summary>
        /// The view model's Ok and Cancel invoke these actions directly, so they must be set before
        /// the user can press either button.
        /// </summary>
        protected void Initialize(AbstractHwOptionViewModel vm, MaskOptionWindowConfig config, string projectName, string bodyRename = "")
        {
            this.ShowInTaskbar = false;
            this.DataContext = vm;
            vm.ParentWindow = this;
            vm.OkAction = this.Ok;
            vm.CancelAction = this.Cancel;
            this.InitializeLanguage(config);
            this.InitializeTitle(vm, projectName, bodyRename);
        }

        /// <summary>
        /// Mirrors the view model's own mouse-down handling for event wiring in code-behind; a null
        /// DataContext casts to null and is skipped, while a DataContext of another type throws
        /// InvalidCastException.
        /// </summary>
        protected void DataGridMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(e.OriginalSource is Border))
            {
                return;
            }

            var vm = (AbstractHwOptionViewModel)this.DataContext;
            vm?.OnCellChanged(vm.CurrentCell);
        }

        private void Ok()
        {
            // Setting DialogResult to true is what lets the caller of ShowDialog see a confirmed
            // result.
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel()
        {
            // No DialogResult is set, so ShowDialog returns false here, just as when the window is
            // closed from its title bar.
            this.Close();
        }

        /// <summary>
        /// 初始化标题
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="projectName"></param>
        /// <param name="bodyRename"></param>
        private void InitializeTitle(AbstractHwOptionViewModel vm, string projectName, string bodyRename)
        {
            try
            {
                // Example: projectName Demo and no rename give the description of the ROM id after
                // ResourceModeHelper.Replace, followed by " Config Block Setting - Demo"; an empty
                // projectName leaves a trailing space.
                var correctProjectName = string.IsNullOrEmpty(projectName) ? string.Empty : "- " + projectName;
                var projectBody = Quaneno.Util.EnumEx.GetDescription(vm.MaskRom.Id);
                var resourceMode = new ResourceModeHelper();
                if (string.IsNullOrEmpty(bodyRename))
                {
                    projectBody = resourceMode.Replace(projectBody);
                }
                else
                {
                    projectBody = bodyRename;
                }

                this.Title = projectBody + " Config Block Setting " + correctProjectName;
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }

        private void InitializeLanguage(MaskOptionWindowConfig config)
        {
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(config.CultureString);
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
                var culture = Thread.CurrentThread.CurrentCulture;
                var resourcePath = culture.Name;
                if (!this.UiLanguageDictionary.ContainsKey(culture.Name))
                {
                    resourcePath = "en-US";
                }

                // Earlier language dictionaries are removed first, so switching culture does not
                // stack several language files, where the last merged one would win.
                this.RemoveLanguageResource();
                this.Resources.MergedDictionaries.Add(this.GetResourceDictionary(this.UiLanguageDictionary[resourcePath]));
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }
        }

        /// <summary>
        /// 移除资源
        /// </summary>
        private void RemoveLanguageResource()
        {
            // Iterates over a copy because the loop removes items from the live collection; a
            // dictionary whose Source is null throws inside the per-item try and is kept.
            var dic = this.Resources.MergedDictionaries.ToList();
            var recordDictionary = this.UiLanguageDictionary;
            dic.ForEach(i =>
            {
                try
                {
                    if (recordDictionary.ContainsValue(i.Source.OriginalString))
                    {
                        this.Resources.MergedDictionaries.Remove(i);
                    }
                }
                catch (Exception ex)
                {
                    _ = ex.Message;
                }
            });
        }

        /// <summary>
        /// 获取资源
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <returns></returns>
        private ResourceDictionary GetResourceDictionary(string resourcePath)
        {
            // Setting Source loads the file immediately, so a bad path fails here and yields null.
            try
            {
                var uri = new Uri(resourcePath, UriKind.RelativeOrAbsolute);
                return new ResourceDictionary { Source = uri };
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
