/*
 * Holds one voice or mute section of a sound project. It keeps the section's source path, encoding
 * factor, play speed and extra mute, and the encoded EV and OTP bytes and source samples that an
 * encoder hands back through ModifyEncodeData or ModifySectionData. The constructor builds three
 * rule options whose ValueChanged handlers re-raise the derived properties (FileName, VoiceTime,
 * MuteTime, SampleRate). Index and both labels are computed from the section's position in the
 * owning collection, so ModifyLabel has to be called after that collection is reordered. Encoder
 * progress reaches listeners through Configure, and IsEncodeing and Wait read the task stored in
 * EncodeTask.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Bin.Core.Options;
using System.Speech.AudioFormat;
using Quaneno.Audio.Encode;

namespace Quaneno.QSpeech.Core
{
    public class NY3Section : NotifyData
    {
        private ChipSeries series;
        private int _ROMSize;
        private int _EVROMSize;
        private int _OTPROMSize;
        /// <summary>
        /// Shared list of sections. Index is this section's position in it, and becomes -1 once the
        /// section has been removed from it.
        /// </summary>
        private readonly ObservableCollection<NY3Section> owner;

        /// <summary>
        /// Alignment padding set from the encoder result; MuteTime adds it to the user's Mute
        /// value.
        /// </summary>
        private int _BaseMute;
        private int _sampleRate;
        private readonly RulesTable ruleTable;
        private bool _isVirtualPath;
        private IEncodingConfigure _configure;

        /// <summary>
        /// ruleTable must not be null, because MaxMuteLength is read from it straight away. Each
        /// handler is attached only after its option is built, so the option's initial value cannot
        /// reach these handlers.
        /// </summary>
        public NY3Section(ChipSeries series, ObservableCollection<NY3Section> owner, bool isVoiceSection, RulesTable ruleTable,bool ruleEnable=true)
        {
            this.owner = owner;
            // Starting with empty arrays means VoiceLength is 0 and the encoded data is never null
            // before the first encode.
            SourceData = new short[0];
            EncodeData_EV = new byte[] { };
            EncodeData_OTP = new byte[] { };
            AudionType = Quaneno.Core.FileType.None;
            this.series = series;
            this.ruleTable = ruleTable;
            IsVoiceSection = isVoiceSection;
            MaxMuteLength = ruleTable.MaxMuteLength;
            Factor = new ListRuleOption_Section<Quaneno.Core.VoiceEncodingFactor>(Quaneno.Core.VoiceEncodingFactor.F6th, true, series, ItemType.Factor, this, ruleTable, ruleEnable);
            PlaySpeed = new ListRuleOption_Section<PlaySpeed>(Quaneno.QSpeech.Core.PlaySpeed.F9200, true, series, ItemType.SectionPlaySpeed, this, ruleTable, ruleEnable);
            PlaySpeed.ValueChanged += PlaySpeed_ValueChanged;
            Mute = new RuleOption_Section<int>(0, true, series, ItemType.SectionMute, this, ruleTable, ruleEnable);
            Mute.ValueChanged += Mute_ValueChanged;
            Path = new RuleOption_Section<string>(string.Empty, true, series, ItemType.VoiceSectionPath, this, ruleTable, ruleEnable);
            Path.ValueChanged += Path_ValueChanged;
        }

        /// <summary>
        /// Prefix is V for a voice section and M for a mute section, followed by the index padded
        /// to three digits: voice index 7 gives V007, while Label2 pads to two digits and gives
        /// V07.
        /// </summary>
        public string Label
        {
            get
            {
                var lSType = "V";
                if (!IsVoiceSection)
                {
                    lSType = "M";
                }
                return string.Format("{0}{1:D3}", lSType, Index);
            }
        }
        public string Label2
        {
            get
            {
                var lSType = "V";
                if (!IsVoiceSection)
                {
                    lSType = "M";
                }
                return string.Format("{0}{1:D2}", lSType, Index);
            }
        }


        public int Index { get { return owner.IndexOf(this); } }
        public bool IsVoiceSection { get; }
        public RuleOption_Section<string> Path { get; set; }
        public string FileName { get { return System.IO.Path.GetFileName(Path.Value); } }

        public ListRuleOption_Section<Quaneno.Core.VoiceEncodingFactor> Factor { get; set; }
        public ListRuleOption_Section<PlaySpeed> PlaySpeed { get; set; }
        /// <summary>
        /// Decided by the path alone, not by IsVoiceSection: an empty path makes the section a mute
        /// section.
        /// </summary>
        public SectionType SectionType { get { return Path.Value == string.Empty ? SectionType.Mute : SectionType.Voice; } }

        public int VoiceLength { get { return SourceData.Length; } }


        public RuleOption_Section<int> Mute { get; set; }



        /// <summary>
        /// Duration in milliseconds, with the numeric PlaySpeed value used as samples per second.
        /// At a rate of 8000, 4000 samples give 500 ms.
        /// </summary>
        public float VoiceTime { get { return VoiceLength * 1000f / (int)PlaySpeed.Value; } }
        /// <summary>
        /// Counts the user mute plus the BaseMute padding. For example, Mute 100 and BaseMute 60 at
        /// a rate of 8000 give 20 ms.
        /// </summary>
        public float MuteTime { get { return (Mute.Value+BaseMute) * 1000f / (int)PlaySpeed.Value; } }
        public Quaneno.Core.FileType AudionType { get; private set; }

        /// <summary>
        /// The size setters are internal and raise a change only when the value really differs.
        /// </summary>
        public int RomSize
        {
            get { return _ROMSize; }
            internal set
            {
                if (_ROMSize != value)
                {
                    _ROMSize = value;
                    OnPropertyChanged("RomSize");
                }
            }
        }

        public int RomSize_EV
        {
            get { return _EVROMSize; }
            internal set
            {
                if (_EVROMSize != value)
                {
                    _EVROMSize = value;
                    OnPropertyChanged("RomSize_EV");
                }
            }
        }

        public int RomSize_OTP
        {
            get { return _OTPROMSize; }
            internal set
            {
                if (_OTPROMSize != value)
                {
                    _OTPROMSize = value;
                    OnPropertyChanged("RomSize_OTP");
                }
            }
        }

        public int RomSize_OTP_Byte { get;internal set; }

        public int SampleRate
        {
            get { return _sampleRate; }
            internal set
            {
                if (_sampleRate != value)
                {
                    _sampleRate = value;
                    OnPropertyChanged("SampleRate");
                }
            }
        }


        public int BaseMute
        {
            get { return _BaseMute; }
            set
            {
                if (_BaseMute != value)
                {
                    _BaseMute = value;
                    OnPropertyChanged("BaseMute");
                }
            }
        }

        public QIoType QIO { get; set; }
        public AudioEncodeType EncdoeType
        {
            get; set;
        }
        /// <summary>
        /// The alignment values are read live from the rule table, so a changed rule takes effect
        /// without touching the section.
        /// </summary>
        public int VoiceLengthAligment { get { return ruleTable.VoiceLengthAligment; } }
        public int MuteLengthAligment { get { return ruleTable.MuteLengthAligment; } }
        public int MaxMuteLength { get;internal set; }
        public DateTime LastWriteTime { get;internal set; }

        /// <summary>
        /// Records the new file time and re-raises the derived values, but leaves the encoded data
        /// and samples untouched.
        /// </summary>
        internal void Reload(DateTime lastWriterTime)
        {
            LastWriteTime = lastWriterTime;
            OnPropertyChanged("SampleRate");
            OnPropertyChanged("VoiceTime");
            OnPropertyChanged("MuteTime");
        }

        internal byte[] EncodeData_EV { get; private set; }
        internal byte[] EncodeData_OTP { get; private set; }

        internal short[] SourceData { get; private set; }

        public int Address { get; set; }

        /// <summary>
        /// A null result is ignored and the previous data is kept. The EV and OTP sequences are
        /// copied into new arrays. SampleRate's setter only notifies on a change, so the explicit
        /// notifications also cover an unchanged rate.
        /// </summary>
        internal void ModifyEncodeData(NY3EncodingResult result)
        {
            if (result!=null)
            {
                EncodeData_EV = result.EvData.ToArray();
                EncodeData_OTP = result.OtpData.ToArray();
                SampleRate = result.Info.Format.SamplesPerSecond;
                AudionType = result.Info.FileType;
                SourceData = result.Info.SampleDatas;
                BaseMute = result.AlignmentAddressCount;
                OnPropertyChanged("SampleRate");
                OnPropertyChanged("FileName");
                OnPropertyChanged("VoiceTime");
                OnPropertyChanged("MuteTime");
            }
        }

        /// <summary>
        /// Stores the given arrays as they are, without copying. If sampleRate and baseMute are
        /// omitted, both fall back to 0.
        /// </summary>
        internal void ModifySectionData(short[] sourceData,byte[] ev,byte[] otp, Quaneno.Core.FileType type, int sampleRate = 0, int baseMute = 0)
        {
            EncodeData_EV = ev;
            EncodeData_OTP = otp;
            SourceData = sourceData;
            AudionType = type;
            SampleRate = sampleRate;
            BaseMute = baseMute;
            OnPropertyChanged("SampleRate");
            OnPropertyChanged("FileName");
            OnPropertyChanged("VoiceTime");
            OnPropertyChanged("MuteTime");
        }

        /// <summary>
        /// Call this after the owner collection changes order, because Index and the labels are
        /// computed from it rather than stored.
        /// </summary>
        internal void ModifyLabel()
        {
            OnPropertyChanged("Label");
            OnPropertyChanged("Label2");
            OnPropertyChanged("Index");
        }
        /// <summary>
        /// Virtual paths and files that don't exist keep the previous LastWriteTime; only FileName
        /// is refreshed.
        /// </summary>
        private void Path_ValueChanged(string oldValue, string newValue)
        {
            if (!IsVirtualPath&&File.Exists(newValue))
            {
                LastWriteTime = File.GetLastWriteTime(newValue);
            }
            OnPropertyChanged("FileName");
        }

        private void PlaySpeed_ValueChanged(PlaySpeed oldValue, PlaySpeed newValue)
        {
            OnPropertyChanged("VoiceTime");
            OnPropertyChanged("MuteTime");
        }

        /// <summary>
        /// A mute section has no source file, so its sample rate simply follows the play speed
        /// value.
        /// </summary>
        private void Mute_ValueChanged(int oldValue, int newValue)
        {
            if (SectionType == SectionType.Mute)
            {
                SampleRate = (int)PlaySpeed.Value;
                OnPropertyChanged("SampleRate");
            }

            OnPropertyChanged("MaxMuteLength");
            OnPropertyChanged("MuteTime");
        }

        public override string ToString()
        {
            return $"Path={FileName}, Mute={Mute.Value}";
        }
        /// <summary>
        /// Any caller can set this flag, but it can only be read inside the assembly.
        /// </summary>
        public bool Ignore { internal get; set; }

        public virtual bool IsVirtualPath
        {
            get { return _isVirtualPath; }
            set
            {
                if (_isVirtualPath != value)
                {
                    _isVirtualPath = value;
                    OnPropertyChanged("IsVirtualPath");
                }
            }
        }

        /// <summary>
        /// Can only be read inside this class; IsEncodeing and Wait are the ways to observe it.
        /// </summary>
        internal Task EncodeTask { private get; set; }

        internal event EventHandler<ProgressChangedEventArgs> ProgressChange;

        /// <summary>
        /// The old configure is detached before the new one is attached, so progress is never
        /// forwarded twice or from a replaced configure.
        /// </summary>
        internal IEncodingConfigure Configure
        {
            get { return _configure; }
            set
            {
                if (_configure != null)
                {
                    _configure.ProgressChange -= ConfigureOnProgressChange;
                }
                _configure = value;
                if (_configure != null)
                {
                    _configure.ProgressChange += ConfigureOnProgressChange;
                }
            }
        }

        /// <summary>
        /// Passes on the original sender unchanged.
        /// </summary>
        private void ConfigureOnProgressChange(object sender, ProgressChangedEventArgs e)
        {
            ProgressChange?.Invoke(sender, e);
        }

        /// <summary>
        /// Returns false when no task has been set, and true only while the task is still running
        /// (not completed, cancelled or faulted). The task object itself is used as the lock.
        /// </summary>
        public bool IsEncodeing
        {
            get
            {
                if (EncodeTask == null)
                {
                    return false;
                }
                lock (EncodeTask)
                {
                    return !EncodeTask.IsCompleted && !EncodeTask.IsCanceled && !EncodeTask.IsFaulted;
                }
            }
        }

        /// <summary>
        /// Blocks until the encode task ends and does nothing if there is none. Task.Wait rethrows
        /// a fault as an AggregateException.
        /// </summary>
        public void Wait()
        {
            EncodeTask?.Wait();
        }
    }
}
