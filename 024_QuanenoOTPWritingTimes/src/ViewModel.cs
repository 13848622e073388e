using System;
using System.Globalization;
using System.Threading;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Service;
using Quaneno.Windows;

namespace Quaneno.OTP_Writing_Times
{
    /// <summary>
    /// View model of the windows: the project, the menu commands and the column titles in the
    /// chosen language.
    /// </summary>
    public class ViewModel : NotifyData, IDisposable
    {
        private CultureInfo _cultureInfos;

        private bool _quanenoUnlock;

        public OTPWritingTimesProject Project { get; private set; }

        public ContextMenuItemDictionary Commands { get; private set; }

        public SectionColumnDictionary Columns { get; private set; }

        /// <summary>
        /// Raised after the culture changed, for windows on other threads to follow.
        /// </summary>
        public event CultureInfoEventHandler CultureInfoChange;

        /// <summary>
        /// Set when the unlock check of the login window passes.
        /// </summary>
        public bool QuanenoUnlock
        {
            get => _quanenoUnlock;
            set
            {
                if (_quanenoUnlock != value)
                {
                    _quanenoUnlock = value;
                    OnPropertyChanged(nameof(QuanenoUnlock));
                }
            }
        }

        public CultureInfo CultureInfo
        {
            get => _cultureInfos;
            set
            {
                if (_cultureInfos == null || _cultureInfos.LCID != value.LCID)
                {
                    _cultureInfos = value;
                    Thread.CurrentThread.CurrentCulture = value;
                    Thread.CurrentThread.CurrentUICulture = value;
                    // The start reads this value as the language of the next run.
                    Registry.SetValue(RegistryLocation.LocalMachine, ProtectService.KEYNAME_OTP_WRITING_TIMES, "language", value.Name);
                    Commands.LanguageChange();
                    Columns.ChangeSectionColumn();
                    Project.LanguageChange();
                    CultureInfoChange?.Invoke(this, new CultureInfoEventArgs(value));
                }
                OnPropertyChanged(nameof(CultureInfo));
            }
        }

        public ViewModel()
        {
            Project = new OTPWritingTimesProject();
            Commands = new ContextMenuItemDictionary(this);
            Columns = new SectionColumnDictionary();
            // Set last, because the setter reaches the commands, the columns and the project.
            CultureInfo = Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// A view model for another window, signed in as the given one.
        /// </summary>
        public ViewModel(ViewModel viewModel) : this()
        {
            Project.Info.Copy(viewModel.Project.Info);
            QuanenoUnlock = viewModel.QuanenoUnlock;
            CultureInfo = viewModel.CultureInfo;
        }

        /// <summary>
        /// Lets go of the windows that follow the culture of this view model.
        /// </summary>
        public void Dispose()
        {
            CultureInfoChange = null;
        }
    }
}
