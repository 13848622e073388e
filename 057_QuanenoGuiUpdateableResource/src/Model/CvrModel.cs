/*
 * Holds the bindable settings of one CVR file entry used as a section: the path and existence, a
 * VR-adapt flag with its support flag, alignment with padding, and a memory size supplied from
 * outside. Unlike the other section models here, alignment falls back to 4 rather than 0. The
 * field starts at 4, and setting IsAlignment to false writes 4 back.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.IO;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model
{
    public class CvrModel : ObservableObject, IFileModel, ISectionModel
    {
        /// <summary>
        /// Alignment starts at 4 while IsAlignment is false, which matches what turning IsAlignment
        /// off sets.
        /// </summary>
        private int _alignment = 4;

        private string _filePath;
        private bool _exists;
        private bool _isSupportVrAdapt;
        private bool _isVrAdapt;
        private bool _isAlignment;
        private int _padding;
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
            get => _exists;
            set
            {
                _exists = value;
                RaisePropertyChanged("Exists");
            }
        }

        /// <summary>
        /// IsSupportVrAdapt and IsVrAdapt are independent stored flags; setting one does not change
        /// the other.
        /// </summary>
        public bool IsSupportVrAdapt
        {
            get=> _isSupportVrAdapt;
            set
            {
                _isSupportVrAdapt = value;
                RaisePropertyChanged("IsSupportVrAdapt");
            }
        }

        public bool IsVrAdapt 
        {
            get => _isVrAdapt;
            set
            {
                _isVrAdapt = value;
                RaisePropertyChanged("IsVrAdapt");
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
                // True gives Alignment 512 and keeps Padding. False gives Alignment 4 and sets
                // Padding to 0, each through its own notifying setter.
                Alignment = value ? 512 : 4;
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
        /// Forwards to the MemorySize setter so the ISectionModel path raises the notification.
        /// </summary>
        public void SetMemorySize(long? value)
        {
            MemorySize = value;
        }
    }
}
