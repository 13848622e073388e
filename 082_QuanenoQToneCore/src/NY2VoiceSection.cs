/*
 * Represents a voice section loaded from an audio file. It carries rule-checked options for
 * encoding factor, play speed and trailing mute, plus the sample rate, file type, decoded samples
 * and encoded buffers. That data is filled either from an NY3 encoding result or directly through
 * ModifySectionData. VoiceTime and MuteTime convert sample counts to milliseconds using the play
 * speed's numeric value. Speed changes, mute changes, reloads and new data all re-announce them so
 * bindings stay current.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using System.Collections.ObjectModel;
using System.IO;
using System.Speech.AudioFormat;

namespace Quaneno.QTone.Core
{
    public class NY2VoiceSection : AbstractFileSection, IMuteSection
    {
        private int _sampleRate;

        protected override ItemType SectionPathType => ItemType.VoiceSectionPath;

        public NY2VoiceSection(ChipSeries series, ObservableCollection<NY2Section> owner, RulesTable ruleTable, bool ruleEnable = true) : base(series, owner, ruleTable, ruleEnable)
        {
            MaxMuteLength = ruleTable.MaxMuteLength;
            Factor = new ListRuleOption_Section<VoiceEncodingFactor>(VoiceEncodingFactor.High, true, series, ItemType.Factor, this, ruleTable, ruleEnable);
            PlaySpeed = new ListRuleOption_Section<PlaySpeed>(Core.PlaySpeed.F8030, true, series, ItemType.SectionPlaySpeed, this, ruleTable, ruleEnable);
            PlaySpeed.ValueChanged += PlaySpeed_ValueChanged;
            Mute = new RuleOption_Section<int>(0, true, Series, ItemType.SectionMute, this, ruleTable, ruleEnable);
            Mute.ValueChanged += Mute_ValueChanged;
        }
        public RuleOption_Section<int> Mute { get; set; }
        public int MaxMuteLength { get; }
        /// <summary>
        /// Both alignments come straight from the rule table passed in at construction.
        /// </summary>
        public int VoiceLengthAligment => RuleTable.VoiceLengthAligment;
        public int MuteLengthAligment => RuleTable.MuteLengthAligment;
        public override string Label => string.Format("V{0:D3}", Index);
        public override SectionType SectionType => SectionType.Voice;
        public ListRuleOption_Section<VoiceEncodingFactor> Factor { get; set; }
        public ListRuleOption_Section<Core.PlaySpeed> PlaySpeed { get; set; }
        /// <summary>
        /// Milliseconds of audio: with 16000 samples at a speed value of 8000, the result is 16000
        /// * 1000 / 8000 = 2000.
        /// </summary>
        public double VoiceTime => (FileLength * 1000.0) / (int)PlaySpeed.Value;
        /// <summary>
        /// The mute count is treated as samples at the play speed, so 4000 at a speed value of 8000
        /// gives 500 ms.
        /// </summary>
        public double MuteTime => (Mute.Value * 1000f) / (int)PlaySpeed.Value;

        private void PlaySpeed_ValueChanged(Core.PlaySpeed oldValue, Core.PlaySpeed newValue)
        {
            OnPropertyChanged(nameof(VoiceTime));
            OnPropertyChanged(nameof(MuteTime));
        }

        public override string ToString()
        {
            return $"Path={FileName}, Mute={Mute.Value}";
        }

        public int SampleRate
        {
            get { return _sampleRate; }
            internal set
            {
                if (_sampleRate != value)
                {
                    _sampleRate = value;
                    OnPropertyChanged(nameof(SampleRate));
                }
            }
        }

        internal override void Reload(System.DateTime lastWriterTime)
        {
            LastWriteTime = lastWriterTime;
            OnPropertyChanged(nameof(SampleRate));
            OnPropertyChanged(nameof(VoiceTime));
            OnPropertyChanged(nameof(MuteTime));
        }

        /// <summary>
        /// A null result is ignored and the previous data is kept. Otherwise every field is
        /// replaced, and SampleRate is announced again because its setter skips unchanged values.
        /// </summary>
        internal void ModifyEncodeData(NY3EncodingResult result)
        {
            if (result != null)
            {
                EncodeData_EV = result.EvData.ToArray();
                EncodeData_OTP = result.OtpData.ToArray();
                SampleRate = result.Info.Format.SamplesPerSecond;
                AudioType = result.Info.FileType;
                SourceData = result.Info.SampleDatas;
                BaseMute = result.AlignmentAddressCount;
                OnPropertyChanged(nameof(SampleRate));
                OnPropertyChanged(nameof(FileName));
                OnPropertyChanged(nameof(VoiceTime));
                OnPropertyChanged(nameof(MuteTime));
            }
        }

        /// <summary>
        /// Sets the section data without an encoding result. Omitted arguments reset the file type
        /// to UnKnown and the sample rate and base mute to 0.
        /// </summary>
        internal void ModifySectionData(short[] sourceData, byte[] ev ,byte[] otp, FileType type = FileType.UnKnown, int sampleRate = 0, int baseMute = 0)
        {
            EncodeData_EV = ev;
            EncodeData_OTP = otp;
            SourceData = sourceData;
            AudioType = type;
            SampleRate = sampleRate;
            BaseMute = baseMute;
            OnPropertyChanged(nameof(SampleRate));
            OnPropertyChanged(nameof(FileName));
            OnPropertyChanged(nameof(VoiceTime));
            OnPropertyChanged(nameof(MuteTime));
        }

        private void Mute_ValueChanged(int oldValue, int newValue)
        {
            // SectionType returns Voice for this class, so a mute change sets SampleRate to the
            // play speed's numeric value.
            if(SectionType == SectionType.Voice)
            {
                SampleRate = (int)PlaySpeed.Value;
                OnPropertyChanged(nameof(SampleRate));
            }

            // MaxMuteLength is fixed at construction; raising it only prompts bound views to read
            // it again.
            OnPropertyChanged(nameof(MaxMuteLength));
            OnPropertyChanged(nameof(MuteTime));
        }

        internal IEncodingConfigure Configure { get; set; }
    }
}
