/*
 * Holds the bindable settings of one MIDI entry used as a section: its path, raw bytes in Datas,
 * existence, time, alignment with padding, and a memory size supplied from outside. Exists starts
 * true, unlike most entry models here. IsAlignment sets Alignment to 512 or 0 and resets Padding
 * when turned off.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model
{
    public class MidiModel : ObservableObject, IFileModel, ISectionModel
    {
        private string _filePath;
        private bool _exists = true;
        private int _alignment;
        private int _time;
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
            }
        }

        /// <summary>
        /// Datas is a plain auto-property with no notification, and it starts null.
        /// </summary>
        public byte[] Datas { get; set; }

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
            get=> _alignment;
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
                // True gives Alignment 512 and keeps Padding. False gives Alignment 0 and Padding
                // 0, each through its notifying setter.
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

        /// <summary>
        /// StepModel reads Time when this model is chosen as a step's section.
        /// </summary>
        public int Time
        {
            get => _time;
            set
            {
                _time = value;
                RaisePropertyChanged("Time");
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
