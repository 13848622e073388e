/*
 * Holds the bindable settings of one LED strip file entry used as a section: the path and
 * existence, color order, encoding format, alignment with padding, and a memory size supplied from
 * outside. ColorOrder and EncodeFormat skip the notification when the value is unchanged, while
 * the other setters always notify. IsAlignment writes Alignment as 512 or 0 and resets Padding
 * when turned off.
 */
using Quaneno.Core;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.IO;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model
{
    public class LedStripModel : ObservableObject, IFileModel, ISectionModel
    {
        private string _filePath;
        private bool _exists;
        private int _alignment;
        private bool _isAlignment;
        private int _padding;
        /// <summary>
        /// Color order and encoding format start at their enums' zero values until they are set.
        /// </summary>
        private ActionEncodingColorOrder _colorOrder;
        private ActionEncodingLEDStripFormat _encodeFormat;
        private long? _memorySize;

        public string FilePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                RaisePropertyChanged("FilePath");
                // FileName is raised as well because it is computed from FilePath.
                RaisePropertyChanged("FileName");
            }
        }

        public string FileName
        {
            get
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    return Path.GetFileName(FilePath);
                }
                return string.Empty;
            }
        }

        public bool Exists
        {
            get => _exists;
            set
            {
                _exists = value;
                RaisePropertyChanged("Exists");
            }
        }

        public int Alignment
        {
            get => _alignment;
            set
            {
                _alignment = value;
                RaisePropertyChanged("Alignment");
            }
        }

        public bool IsAlignment
        {
            get => _isAlignment;
            set
            {
                _isAlignment = value;
                // True gives Alignment 512 and keeps the current Padding. False gives Alignment 0
                // and Padding 0, and each setter raises its own notification.
                Alignment = value ? 512 : 0;
                Padding = !value ? 0 : Padding;
                RaisePropertyChanged("IsAlignment");
            }
        }

        public int Padding
        {
            get => _padding;
            set
            {
                _padding = value;
                RaisePropertyChanged("Padding");
            }
        }

        public ActionEncodingColorOrder ColorOrder
        {
            get=> _colorOrder;
            set
            {
                // Assigning the same color order returns before notifying, so a rebinding with no
                // change raises nothing.
                if (_colorOrder == value)
                {
                    return;
                }
                _colorOrder = value;
                RaisePropertyChanged("ColorOrder");
            }
        }

        public ActionEncodingLEDStripFormat EncodeFormat
        {
            get => _encodeFormat;
            set
            {
                // The same early return applies to the format, so PropertyChanged fires only on a
                // real change.
                if (_encodeFormat == value)
                {
                    return;
                }
                _encodeFormat = value;
                RaisePropertyChanged("EncodeFormat");
            }
        }

        public long? MemorySize
        {
            get => _memorySize;
            set
            {
                _memorySize = value;
                RaisePropertyChanged("MemorySize");
            }
        }

        /// <summary>
        /// Forwards to the MemorySize setter so callers through ISectionModel still notify.
        /// </summary>
        public void SetMemorySize(long? value)
        {
            MemorySize = value;
        }
    }
}
