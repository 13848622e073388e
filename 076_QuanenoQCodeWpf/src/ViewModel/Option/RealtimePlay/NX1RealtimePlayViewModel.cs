/*
 * Backs the real-time play options and checks the echo settings against the chosen sampling rate.
 * The echo is held both as a DelayTime and RepeatTimes pair and as an EchoDelay preset index, and
 * each side's setter updates the other. Picking a preset fills the pair; entering a pair that
 * matches a preset selects it, and any other pair gives 10. The settings are valid while DelayTime
 * times RepeatTimes stays within MaxEchoTime, which depends on SamplingRate. When they are not
 * valid, IDataErrorInfo reports a message on both echo fields and OKCommand cannot run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.Option.RealtimePlay
{
    internal class NX1RealtimePlayViewModel : ViewModelBase, IDataErrorInfo
    {
        private int _SamplingRate = 8000;
        public int SamplingRate
        {
            get
            {
                return _SamplingRate;
            }
            set
            {
                // Rates other than 8000, 12000 and 16000 are ignored. A change re-raises DelayTime
                // and RepeatTimes so bindings re-query their validation against the new limit.
                if (_SamplingRate != value && SamplingRateList.Contains(value))
                {
                    _SamplingRate = value;
                    RaisePropertyChanged("SamplingRate");
                    RaisePropertyChanged("DelayTime");
                    RaisePropertyChanged("RepeatTimes");
                    // Preset availability follows the limit. Preset 1 needs 200 x 4 = 800, which
                    // fits the 800 at 12000 and the 1200 at 8000. Preset 2 needs 200 x 6 = 1200,
                    // which only 8000 allows.
                    Enable_EchoDelay_Midium = value == 8000 || value == 12000;
                    Enable_EchoDelay_Long = value == 8000;
                    Max_UD_Delay_Time = MaxEchoTime;
                }
            }
        }
        /// <summary>
        /// Built fresh on every read, and used only for the membership check in SamplingRate.
        /// </summary>
        private IList<int> SamplingRateList
        {
            get
            {
                return new List<int>() { 8000, 12000, 16000 };
            }
        }

        private bool _SuppressHowling;
        public bool SuppressHowling
        {
            get
            {
                return _SuppressHowling;
            }
            set
            {
                if (_SuppressHowling != value)
                {
                    _SuppressHowling = value;
                    RaisePropertyChanged("SuppressHowling");
                }
            }
        }


        /// <summary>
        /// Starts at 1200, the MaxEchoTime for the default 8000 rate, and is refreshed only when
        /// SamplingRate changes.
        /// </summary>
        private int _Max_UD_Delay_Time = 1200;
        public int Max_UD_Delay_Time
        {
            get
            {
                return _Max_UD_Delay_Time;
            }
            set
            {
                if (_Max_UD_Delay_Time != value)
                {
                    _Max_UD_Delay_Time = value;
                    RaisePropertyChanged("Max_UD_Delay_Time");
                }
            }
        }
        private int _DelayTime = 160;
        public int DelayTime
        {
            get
            {
                return _DelayTime;
            }
            set
            {
                if (_DelayTime != value)
                {
                    _DelayTime = value;
                    RaisePropertyChanged("DelayTime");
                    // The error depends on the product of both fields, so raising RepeatTimes too
                    // makes the view re-validate the partner field.
                    RaisePropertyChanged("RepeatTimes");
                    // Re-derives EchoDelay from the new pair, which is how entered values land on
                    // a preset or on 10.
                    InitializeEchoDelay();
                }
            }
        }
        private int _RepeatTimes = 2;
        public int RepeatTimes
        {
            get
            {
                return _RepeatTimes;
            }
            set
            {
                if (_RepeatTimes != value)
                {
                    _RepeatTimes = value;
                    RaisePropertyChanged("RepeatTimes");
                    RaisePropertyChanged("DelayTime");
                    InitializeEchoDelay();
                }
            }
        }

        /// <summary>
        /// Maps the pair to a preset: (200, 6) gives 2, (200, 4) gives 1 and (160, 2) gives 0.
        /// Every other pair gives 10, which the EchoDelay setter stores without touching the pair.
        /// </summary>
        private void InitializeEchoDelay()
        {
            if (DelayTime == 200 && RepeatTimes == 6)
            {
                this.EchoDelay = 2;
            }
            else if (DelayTime == 200 && RepeatTimes == 4)
            {
                this.EchoDelay = 1;
            }
            else if (DelayTime == 160 && RepeatTimes == 2)
            {
                this.EchoDelay = 0;
            } else
            {
                EchoDelay = 10;
            }

        }
        private int _EchoDelay;
        public int EchoDelay
        {
            get
            {
                return _EchoDelay;
            }
            set
            {
                if (_EchoDelay != value)
                {
                    _EchoDelay = value;
                    RaisePropertyChanged("EchoDelay");
                    // A preset sets DelayTime first, which re-runs InitializeEchoDelay with the
                    // old RepeatTimes. Going from 0 to 2, the pair (200, 2) briefly gives 10. Then
                    // RepeatTimes = 6 gives (200, 6), and EchoDelay returns to 2. The equality
                    // checks in each setter end the recursion.
                    if (value == 2)
                    {
                        DelayTime = 200;
                        RepeatTimes = 6;
                    }
                    else if (value == 1)
                    {
                        DelayTime = 200;
                        RepeatTimes = 4;
                    }
                    else if (value == 0)
                    {
                        DelayTime = 160;
                        RepeatTimes = 2;
                    }
                }
            }
        }
        private bool _Enable_EchoDelay_Midium = true;
        public bool Enable_EchoDelay_Midium
        {
            get
            {
                return _Enable_EchoDelay_Midium;
            }
            set
            {
                if (_Enable_EchoDelay_Midium != value)
                {
                    _Enable_EchoDelay_Midium = value;
                    RaisePropertyChanged("Enable_EchoDelay_Midium");
                }
            }
        }
        private bool _Enable_EchoDelay_Long = true;
        public bool Enable_EchoDelay_Long
        {
            get
            {
                return _Enable_EchoDelay_Long;
            }
            set
            {
                if (_Enable_EchoDelay_Long != value)
                {
                    _Enable_EchoDelay_Long = value;
                    RaisePropertyChanged("Enable_EchoDelay_Long");
                }
            }
        }
        private bool _AdvanceQuality;
        public bool AdvanceQuality
        {
            get
            {
                return _AdvanceQuality;
            }
            set
            {
                if (_AdvanceQuality != value)
                {
                    _AdvanceQuality = value;
                    RaisePropertyChanged("AdvanceQuality");
                }
            }
        }
        private int _ChorusDelay1 = 30;
        public int ChorusDelay1
        {
            get
            {
                return _ChorusDelay1;
            }
            set
            {
                if (_ChorusDelay1 != value && ChorusDelayList.Contains(value))
                {
                    _ChorusDelay1 = value;
                    RaisePropertyChanged("ChorusDelay1");
                }
            }
        }
        private int _ChorusDelay2 = 30;
        public int ChorusDelay2
        {
            get
            {
                return _ChorusDelay2;
            }
            set
            {
                if (_ChorusDelay2 != value && ChorusDelayList.Contains(value))
                {
                    _ChorusDelay2 = value;
                    RaisePropertyChanged("ChorusDelay2");
                }
            }
        }

        /// <summary>
        /// Allowed values for both chorus delays. Either setter ignores anything else.
        /// </summary>
        private IList<int> ChorusDelayList
        {
            get
            {
                return new List<int>() { 10, 20, 30 };
            }
        }

        public Boolean Valid {
            get
            {
                // For example, the defaults 160 x 2 = 320 pass at every rate and exactly reach the
                // 320 limit at 16000.
                return DelayTime * RepeatTimes <= MaxEchoTime;
            }
        }

        /// <summary>
        /// Limit on DelayTime times RepeatTimes: 800 at 12000, 320 at 16000, and 1200 at 8000
        /// through the default branch.
        /// </summary>
        private int MaxEchoTime
        {
            get
            {
                switch (SamplingRate)
                {
                    case 12000:
                        return 400 * 2;
                    case 16000:
                        return 160 * 2;
                    default:
                        return 600 * 2;
                }
            }
        }
        public string Error
        {
            // Always empty, because errors are reported per property through the indexer.
            get { return String.Empty; }
        }

        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "DelayTime":
                    case "RepeatTimes":
                        // Neither value alone is wrong, so both echo fields show the same message,
                        // formatted with the current limit.
                        return Valid ? String.Empty : MessageService.GetMessage(112, MaxEchoTime);
                }

                return String.Empty;
            }
        }
        private ICommand _OKCommand;
        public ICommand OKCommand
        {
            get
            {
                return _OKCommand
                    ?? (_OKCommand = new RelayCommand<Window>(w =>
                        {
                            w.DialogResult = true;
                        }
                        , w => Valid));
            }
        }
    }
}
