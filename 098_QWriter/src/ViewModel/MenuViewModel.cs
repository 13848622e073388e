/*
 * Holds the menu's state for binding: two on/off flags for FDB and OTP support, both starting
 * true, and a list of recent file paths copied from RegistryService when the view model is built.
 * Each setter raises a property-changed notice only when the value actually changes.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Quaneno.QWriter.Core;

namespace Q_Writer.ViewModel
{
    public class MenuViewModel : ViewModelBase
    {
        private ObservableCollection<string> _recentFiles;
        private bool _supportFdb = true;
        private bool _supportOtp = true;

        public MenuViewModel()
        {
            RecentFiles = new ObservableCollection<string>();
            // The collection is filled only here, and nothing in this class refreshes it
            // afterwards.
            foreach (var recentFile in RegistryService.RecentFiles)
            {
                RecentFiles.Add(recentFile);
            }
        }
        
        public bool SupportFdb
        {
            get
            {
                return _supportFdb;
            }
            set
            {
                if (_supportFdb == value)
                {
                    return;
                }

                _supportFdb = value;
                RaisePropertyChanged("SupportFdb");
            }
        }

        public bool SupportOtp
        {
            get
            {
                return _supportOtp;
            }
            set
            {
                if (_supportOtp == value)
                {
                    return;
                }

                _supportOtp = value;
                RaisePropertyChanged("SupportOtp");
            }
        }

        public ObservableCollection<string> RecentFiles
        {
            get
            {
                return _recentFiles;
            }
            set
            {
                // This is a reference comparison. Assigning the same collection instance raises
                // nothing, while a new instance, even with equal contents, notifies bindings.
                if (_recentFiles == value)
                {
                    return;
                }

                _recentFiles = value;
                RaisePropertyChanged("RecentFiles");
            }
        }
    }
}
