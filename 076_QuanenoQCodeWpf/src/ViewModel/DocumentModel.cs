/*
 * Tracks one document's path and unsaved state for binding, and derives a display name from both.
 * Each setter raises FileName along with its own property, so a bound title refreshes when either
 * the path or the dirty flag changes.
 */
using GalaSoft.MvvmLight;
using System.IO;

namespace Quaneno.QCode.Wpf.ViewModel
{
    public class DocumentModel : ViewModelBase
    {
        private string _FilePath = string.Empty;

        public string FilePath
        {
            get => _FilePath;
            set
            {
                if(_FilePath != value)
                {
                    _FilePath = value;
                    RaisePropertyChanged(nameof(FilePath));
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }

        public string FileName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(FilePath))
                {
                    // For a path such as src\main.qc with IsDirty true this yields main.qc*; a
                    // null, empty or whitespace-only path gives an empty name whatever the dirty
                    // state.
                    return Path.GetFileName(FilePath) + (IsDirty ? "*" : string.Empty);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        private bool _IsDirty = false;

        public bool IsDirty
        {
            get => _IsDirty;
            set
            {
                if(_IsDirty != value)
                {
                    _IsDirty = value;
                    RaisePropertyChanged(nameof(IsDirty));
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }
    }
}
