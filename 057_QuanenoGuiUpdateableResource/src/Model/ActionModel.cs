/*
 * Holds the bindable settings of one action file entry used as a section: its path and existence,
 * a label and a name, a time value, alignment with padding, and a memory size supplied from
 * outside. Each setter stores the field and then raises PropertyChanged under the property's own
 * name, so bound views refresh. IsAlignment drives Alignment and Padding: turning it on sets an
 * alignment of 512, and turning it off sets both to 0.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.IO;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model
{
    public class ActionModel : ObservableObject, IFileModel, ISectionModel
    {
        private bool _exists;
        private string _label;
        private string _name;
        private int _alignment;
        private int _time;
        private string _filePath;
        private bool _isAlignment;
        private int _padding;
        private long? _memorySize;

        public string FilePath 
        {
            get=> _filePath;
            set
            {
                _filePath = value;
                RaisePropertyChanged("FilePath");
            }
        }

        /// <summary>
        /// FileName is worked out from FilePath on every read. A null or empty path gives an empty
        /// string and never reaches Path.GetFileName. A path ending in \sub\run.bin gives run.bin.
        /// </summary>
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

        public string Label
        {
            get => _label;
            set
            {
                _label = value;
                RaisePropertyChanged("Label");
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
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

        public int Time
        {
            get => _time;
            set
            {
                _time = value;
                RaisePropertyChanged("Time");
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

        /// <summary>
        /// Alignment and Padding are written through their own setters, so each raises its own
        /// notification. True gives Alignment 512 and keeps the current Padding. False gives
        /// Alignment 0 and Padding 0.
        /// </summary>
        public bool IsAlignment
        {
            get => _isAlignment;
            set
            {
                _isAlignment = value;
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
        /// SetMemorySize forwards to the MemorySize setter, so callers that go through
        /// ISectionModel still raise the MemorySize notification. A null value is stored as null.
        /// </summary>
        public void SetMemorySize(long? value)
        {
            MemorySize = value;
        }
    }
}
