using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Mp3Like.Model;
using Mp3Like.Service;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;

namespace Mp3Like.ViewModel
{
    /// <summary>
    /// The tool settings dialog: information texts, sample rates and bandwidths, oscillator, speaker
    /// and the project of each chip family. It starts from the tool config and hands the edited
    /// values back through its properties; the config itself is left to the caller.
    /// </summary>
    public class SettingDialogViewModel : ImportProjectViewModel
    {
        private HighClockFrequencyType _highClockFrequencyValue;
        private ObservableCollection<LvrModel> _lvrList;
        private LvrModel _selectLvr;
        private string _selectSpeaker;

        public SettingDialogViewModel(ToolConfigFile toolConfig, NyChipFamily currentOtp) : base(toolConfig)
        {
            CurrentChipFamily = currentOtp;
            ToolName = toolConfig.ToolName;
            Company = toolConfig.Company;
            Mail = toolConfig.Mail;
            Web = toolConfig.Web;
            Title = toolConfig.Title;
            LowSampleRateValue = toolConfig.LowSampleRate;
            MiddleSampleRateValue = toolConfig.MiddleSampleRate;
            HighSampleRateValue = toolConfig.HighSampleRate;
            LowBandwidthValue = toolConfig.LowBandwidth;
            MiddleBandwidthValue = toolConfig.MiddleBandwidth;
            HighBandwidthValue = toolConfig.HighBandwidth;
            IsQBassEnabled = toolConfig.IsQBassEnabled;
            IsTryMeEnable = toolConfig.IsTryMeEnable;
            SpiVoiceSentenceValue = toolConfig.SpiVoiceSentence;

            SpeakerList = SpeakerService.GetSpeakerTypeStrings();
            _selectSpeaker = SpeakerService.SpeakerTypeToString(toolConfig.Speaker);

            HighClockFrequencyValue = toolConfig.HighClockFrequency;
            SelectLvr = LvrList.FirstOrDefault(lvr => lvr.LvrType == toolConfig.Lvr) ?? SelectLvr;
        }

        private SpeakerService SpeakerService { get; } = new SpeakerService();

        /// <summary>
        /// The chip family of the current IC body.
        /// </summary>
        public NyChipFamily CurrentChipFamily { get; }

        public string ToolName { get; set; }
        public string Company { get; set; }
        public string Mail { get; set; }
        public string Web { get; set; }
        public string Title { get; set; }

        public double LowSampleRateValue { get; set; }
        public double MiddleSampleRateValue { get; set; }
        public double HighSampleRateValue { get; set; }
        public double LowBandwidthValue { get; set; }
        public double MiddleBandwidthValue { get; set; }
        public double HighBandwidthValue { get; set; }

        public bool IsQBassEnabled { get; set; }
        public bool IsTryMeEnable { get; set; }

        public SpiVoiceSentenceType SpiVoiceSentenceValue { get; set; }

        public Array SpiVoiceSentenceList { get; } = Enum.GetValues(typeof(SpiVoiceSentenceType));

        public List<string> SpeakerList { get; }

        public string SelectSpeaker
        {
            get { return _selectSpeaker; }
            set
            {
                _selectSpeaker = value;
                RaisePropertyChanged("SelectSpeaker");
            }
        }

        public SpeakerType SpeakerValue => SpeakerService.GetSpeakerType(SelectSpeaker);

        public Array HighClockFrequencyList { get; } = Enum.GetValues(typeof(HighClockFrequencyType));

        /// <summary>
        /// A new clock frequency brings its own LVR levels, with its default level selected.
        /// </summary>
        public HighClockFrequencyType HighClockFrequencyValue
        {
            get { return _highClockFrequencyValue; }
            set
            {
                _highClockFrequencyValue = value;
                LvrList = new OscillatorService().GetLvrModelList(value, out LvrTypes defaultType);
                SelectLvr = LvrList.FirstOrDefault(lvr => lvr.LvrType == defaultType);
                RaisePropertyChanged("HighClockFrequencyValue");
            }
        }

        public ObservableCollection<LvrModel> LvrList
        {
            get { return _lvrList; }
            private set
            {
                _lvrList = value;
                RaisePropertyChanged("LvrList");
            }
        }

        public LvrModel SelectLvr
        {
            get { return _selectLvr; }
            set
            {
                _selectLvr = value;
                RaisePropertyChanged("SelectLvr");
            }
        }

        public LvrTypes LvrValue => SelectLvr?.LvrType ?? LvrTypes.Unknow;

        /// <summary>
        /// A tool name is required, as it titles the window and the dialogs.
        /// </summary>
        protected override bool CanConfirm()
        {
            if (!string.IsNullOrWhiteSpace(ToolName)) return true;

            new DialogService().ShowMessageBox(this, MessageDictionary.GetMessage(40), ToolConfig.ToolName, MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
        }
    }
}
