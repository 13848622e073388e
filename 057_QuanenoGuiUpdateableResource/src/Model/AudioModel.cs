/*
 * Holds the bindable encode settings of one audio entry used as a section: the source path, the
 * sample rate, the algorithm and its tuning options, loop, mark, time, alignment with padding, and
 * a memory size supplied from outside. Setters store the value and raise PropertyChanged. Factor,
 * BitRate and Bandwidth return early on an unchanged value, so they notify only on a real change.
 * Setting Algorithm recomputes IsSupportQioNumber from the new algorithm and the current
 * AudioType, so AudioType must already hold its value when Algorithm is assigned for the flag to
 * be right. IsAlignment in turn writes Alignment and Padding.
 */
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Enum;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.Collections.Generic;
using System.IO;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.UpdateableResource.Model
{
    public class AudioModel : ObservableObject, IFileModel, ISectionModel
    {
        /// <summary>
        /// The algorithm starts at AlgorithmType.UNKNOWN, so a new model reports that value until
        /// Algorithm is assigned.
        /// </summary>
        private AlgorithmType _algorithm = AlgorithmType.UNKNOWN;
        private string _filePath;
        private int _sampleRate;
        private bool _exists;
        private FactorType _factor;
        private long _bitRate;
        private bool _isNoiseFilter;
        private OptimizerType _optimizer;
        private BandwidthType _bandwidth;
        private bool _isSupportQioNumber;
        private QioNumberType _qioNumber;
        private bool _loop;
        private int _time;
        private int _alignment = default;
        private bool _isSupportMark;
        private bool _mark;
        private bool _isAlignment;
        private int _padding;
        private long? _memorySize;

        /// <summary>
        /// AudioType is a plain auto-property with no notification. Changing it does not recompute
        /// IsSupportQioNumber; the flag is refreshed only the next time Algorithm is assigned.
        /// </summary>
        public AudioType AudioType { get; set; }

        public string FilePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                RaisePropertyChanged("FilePath");
                // FileName is also raised because it is computed from FilePath and has no setter
                // of its own.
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

        public int SampleRate
        {
            get => _sampleRate;
            set
            {
                _sampleRate = value;
                RaisePropertyChanged("SampleRate");
            }
        }

        public AlgorithmType Algorithm
        {
            get => _algorithm;
            set
            {
                _algorithm = value;
                // This line derives the QIO flag. For example, AudioType Telrevan with ADPCM4
                // gives true, while ADPCM4 with any other AudioType gives false. The setter runs
                // even when the algorithm is unchanged, so assigning the same algorithm again
                // after changing AudioType refreshes the flag.
                IsSupportQioNumber = IsSupportQio(value, AudioType);
                RaisePropertyChanged("Algorithm");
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

        public FactorType Factor
        {
            get => _factor;
            set
            {
                // An equal value returns before any notification, so rebinding the same factor
                // raises nothing.
                if (_factor == value)
                {
                    return;
                }
                _factor = value;
                RaisePropertyChanged("Factor");
            }
        }

        public long BitRate
        {
            get => _bitRate;
            set
            {
                if (_bitRate == value)
                {
                    return;
                }
                _bitRate = value;
                RaisePropertyChanged("BitRate");
            }
        }

        public bool IsNoiseFilter
        {
            get => _isNoiseFilter;
            set
            {
                _isNoiseFilter = value;
                RaisePropertyChanged("IsNoiseFilter");
            }
        }

        /// <summary>
        /// A new model starts with an empty list rather than null.
        /// </summary>
        public List<short> SampleData { get; set; } = new List<short>();

        public OptimizerType Optimizer
        {
            get => _optimizer;
            set
            {
                _optimizer = value;
                RaisePropertyChanged("Optimizer");
            }
        }

        public BandwidthType Bandwidth
        {
            get => _bandwidth;
            set
            {
                if (_bandwidth == value)
                {
                    return;
                }
                _bandwidth = value;
                RaisePropertyChanged("Bandwidth");
            }
        }

        public bool IsSupportQioNumber
        {
            get => _isSupportQioNumber;
            set
            {
                _isSupportQioNumber = value;
                RaisePropertyChanged("IsSupportQioNumber");
            }
        }

        public QioNumberType QioNumber
        {
            get => _qioNumber;
            set
            {
                _qioNumber = value;
                RaisePropertyChanged("QioNumber");
            }
        }

        public bool Loop
        {
            get => _loop;
            set
            {
                _loop = value;
                RaisePropertyChanged("Loop");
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

        public bool IsAlignment
        {
            get => _isAlignment;
            set
            {
                _isAlignment = value;
                // True gives Alignment 512 and keeps Padding. False gives Alignment 0 and resets
                // Padding to 0. Both are written through their setters, so both notify.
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
        
        public bool Mark
        {
            get => _mark;
            set
            {
                _mark = value;
                RaisePropertyChanged("Mark");
            }
        }
        
        /// <summary>
        /// Nothing in this class sets IsSupportMark; it is a stored flag written from outside. Mark
        /// is kept separately from it.
        /// </summary>
        public bool IsSupportMark
        {
            get => _isSupportMark;
            set
            {
                _isSupportMark = value;
                RaisePropertyChanged("IsSupportMark");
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
        /// Forwards to the MemorySize setter so the ISectionModel path still notifies.
        /// </summary>
        public void SetMemorySize(long? value)
        {
            MemorySize = value;
        }

        /// <summary>
        /// QIO is offered only for Telrevan audio, and then only for the ADPCM, ADM and subband algorithms listed;
        /// every other pair gives false.
        /// </summary>
        private bool IsSupportQio(AlgorithmType type, AudioType audioType)
        {
            // The AudioType check runs first, so the algorithm is only examined for Telrevan
            // audio.
            if(audioType != AudioType.Telrevan)
            {
                return false;
            }
            switch (type)
            {
                case AlgorithmType.ADPCM4:
                case AlgorithmType.ADPCM5:
                case AlgorithmType.ADM4:
                case AlgorithmType.ADM5:
                case AlgorithmType.Subband1:
                case AlgorithmType.Subband2:
                    return true;
                default:
                    return false;
            }
        }
    }
}
