/*
 * Holds the bindable settings of one user-defined file entry used as a section: the path and
 * existence, a free alignment value, padding, a reserve option type, and a memory size supplied
 * from outside. Unlike the other section models, Alignment is the input and IsAlignment follows
 * from it. Alignment is clamped to the range 0 to 65536, and IsAlignment becomes true only above
 * 1; when it is false, Padding is reset to 0.
 */
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.IO;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model
{
    public class UserDefinedModel : ObservableObject, IFileModel, ISectionModel
    {
        private string _filePath;
        private bool _exists;
        private bool _isAlignment;
        private int _padding;
        private int _alignment;
        private ReserveOptionType _reserveOptionType;
        private long? _memorySize;

        public string FilePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                RaisePropertyChanged("FilePath");
                // FileName is raised as well because it is derived from FilePath.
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
            get=> _exists;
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
                // Examples of the clamp: -8 becomes 0, 1024 is kept, and 70000 becomes 65536.
                if(value < 0)
                {
                    _alignment = 0;
                }else if(value >=0 && value <= 65536)
                {
                    _alignment = value;
                }
                else
                {
                    _alignment = 65536;
                }
                // An alignment of 0 or 1 sets IsAlignment to false, which resets Padding to 0.
                // That setter runs before Alignment's own notification is raised.
                IsAlignment = _alignment > 1;
                RaisePropertyChanged("Alignment");
            }
        }
        /// <summary>
        /// Setting IsAlignment directly leaves Alignment unchanged; it only keeps or resets
        /// Padding.
        /// </summary>
        public bool IsAlignment 
        {
            get=> _isAlignment;
            set
            {
                _isAlignment = value;
                Padding = !value ? 0 : Padding;
                RaisePropertyChanged("IsAlignment");
            }
        }
        public int Padding
        {
            get=> _padding;
            set
            {
                _padding = value;
                RaisePropertyChanged("Padding");
            }
        }
        /// <summary>
        /// IsReserveOption is true for any type other than Unknow. The ReserveOptionType setter
        /// raises both names so the two stay in step.
        /// </summary>
        public bool IsReserveOption => ReserveOptionType != ReserveOptionType.Unknow;
        public ReserveOptionType ReserveOptionType 
        {
            get => _reserveOptionType;
            set
            {
                _reserveOptionType = value;
                RaisePropertyChanged("ReserveOptionType");
                RaisePropertyChanged("IsReserveOption");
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
