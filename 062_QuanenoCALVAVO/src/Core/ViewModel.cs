/*
 * Root view model shared by windows and commands. It owns the device project, the menu command
 * set, the recent-file history and a progress value. Setting CultureInfo switches the thread
 * cultures and saves the language name in the registry. It also loads the matching XAML dictionary
 * into the main window and has the commands and project refresh their text.
 */
namespace Quaneno.CALVAVO.Core
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Markup;

    using Quaneno.CALVAVO.Commands;
    using Quaneno.CALVAVO.Device;
    using Quaneno.CALVAVO.Util;
    using Quaneno.Windows;

    internal class ViewModel : NotifyData, IDisposable
    {
        private ResourceDictionary? _resourceDictionary;

        private CultureInfo _cultureInfos = null!;

        public CALVAVODeviceProject Project { get; }

        public ContextMenuItemDictionary Commands { get; }

        public HistoryFile HistoryFile { get; private set; }

        /// <inheritdoc />
        internal ViewModel(Action invalidateRequerySuggestedAction)
        {
            Project = new CALVAVODeviceProject(invalidateRequerySuggestedAction);
            Commands = new ContextMenuItemDictionary(this);
            HistoryFile = new HistoryFile(this);
            Progress = new OptionBase<int>(0, false, false);
            // CultureInfo is set last because its setter calls ChangeLanguage on Commands and
            // Project, which must already exist.
            CultureInfo = Thread.CurrentThread.CurrentCulture;
        }

        public ResourceDictionary ResourceDictionary
        {
            get => _resourceDictionary!;
            private set
            {
                _resourceDictionary = value;
                OnPropertyChanged(nameof(ResourceDictionary));
            }
        }

        public CultureInfo CultureInfo
        {
            get => _cultureInfos!;
            internal set
            {
                // Work happens only when no culture is set yet or the LCID differs;
                // PropertyChanged is raised either way.
                if (_cultureInfos == null || _cultureInfos.LCID != value.LCID)
                {
                    _cultureInfos = value;
                    Thread.CurrentThread.CurrentCulture = value;
                    Thread.CurrentThread.CurrentUICulture = value;
                    Registry.SetValue(RegistryLocation.CurrentUser, $@"Software\Quaneno\CALVAVO", "Language", value.Name);
                    // The dictionary maps culture names to XAML text read from resources under the
                    // Quaneno.CALVAVO.Core.Ui. prefix. A culture with no entry keeps the current
                    // dictionary, but the command and project text is still refreshed.
                    Dictionary<string, string> languages = GuiUtil.GetResourcesString($@"{nameof(Quaneno)}.{nameof(CALVAVO)}.{nameof(Core)}.Ui.");
                    if (languages.ContainsKey(value.Name))
                    {
                        ResourceDictionary = XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(languages[value.Name]))) as ResourceDictionary;
                        // Clearing first drops every earlier merged dictionary, so only the newly
                        // loaded language dictionary remains merged.
                        Application.Current.MainWindow.Resources.MergedDictionaries.Clear();
                        Application.Current.MainWindow.Resources.MergedDictionaries.Add(ResourceDictionary);
                    }

                    Commands.ChangeLanguage();
                    Project.ChangeLanguage();
                }

                OnPropertyChanged(nameof(CultureInfo));
            }
        }

        public OptionBase<int> Progress { get; }

        public void Dispose() => Project?.Dispose();
    }
}
