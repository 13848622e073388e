/*
 * Holds PWM I/O options as bindable properties, each limited to a fixed set of allowed values. The
 * software frame rate is stored directly and must be one of its list values. The hardware PB and
 * PD frame rates and the refresh rate are stored as indexes into read-only lists, with float
 * properties that translate between value and index. Values outside the lists are ignored
 * silently.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.Collections.Generic;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Option
{
    public class OptionModel : ViewModelBase
    {
        /// <summary>
        /// The allowed values; AsReadOnly keeps them from being changed through these properties.
        /// </summary>
        private IList<int> SW_FrameRateList { get; } = new List<int> { 61, 122, 244 }.AsReadOnly();
        private IList<float> HW_FrameRateList { get; } = new List<float> { 7.8f, 62.5f }.AsReadOnly();
        private IList<float> FreshRateList { get; } = new List<float> { 5.12f, 10.24f, 15.36f, 20.48f }.AsReadOnly();

        private int _SW_PWMIO_Frame_Rate = 122;
        public int SW_PWMIO_Frame_Rate
        {
            get { return _SW_PWMIO_Frame_Rate; }
            set
            {
                // Setting 100, for example, is ignored and the rate stays at 122.
                if ((_SW_PWMIO_Frame_Rate != value) && SW_FrameRateList.Contains(value))
                {
                    _SW_PWMIO_Frame_Rate = value;
                    RaisePropertyChanged(nameof(SW_PWMIO_Frame_Rate));
                }
            }
        }

        private int _PB_Frame_Rate;
        /// <summary>
        /// Change notification is raised for PB_Frame_Rate only, not for this float view of it.
        /// </summary>
        public float HW_PWMIO_PB_Frame_Rate
        {
            get { return HW_FrameRateList[PB_Frame_Rate]; }
            // Maps a value to its index, so 62.5f becomes index 1. Matching uses exact float
            // equality, so the value must equal a list entry exactly.
            set { if (HW_FrameRateList.Contains(value)) PB_Frame_Rate = HW_FrameRateList.IndexOf(value); }
        }
        public int PB_Frame_Rate
        {
            get { return _PB_Frame_Rate; }
            set
            {
                // Indexes at or above the list count (2) are rejected. The default index 0 reads
                // as 7.8.
                if ((_PB_Frame_Rate != value) && value < HW_FrameRateList.Count)
                {
                    _PB_Frame_Rate = value;
                    RaisePropertyChanged(nameof(PB_Frame_Rate));
                }
            }
        }

        private int _PD_Frame_Rate;
        public float HW_PWMIO_PD_Frame_Rate
        {
            get { return HW_FrameRateList[PD_Frame_Rate]; }
            // Same mapping as the PB rate, against the same hardware list.
            set { if (HW_FrameRateList.Contains(value)) PD_Frame_Rate = HW_FrameRateList.IndexOf(value); }
        }
        public int PD_Frame_Rate
        {
            get { return _PD_Frame_Rate; }
            set
            {
                if ((_PD_Frame_Rate != value) && value < HW_FrameRateList.Count)
                {
                    _PD_Frame_Rate = value;
                    RaisePropertyChanged(nameof(PD_Frame_Rate));
                }
            }
        }

        public float FreshRate
        {
            // The default index 1 reads as 10.24.
            get { return FreshRateList[FreshRateIndex]; }
            // A value that isn't in the list leaves the index unchanged.
            set { if (FreshRateList.Contains(value)) FreshRateIndex = FreshRateList.IndexOf(value); }
        }

        private int _FreshRateIndex = 1;
        public int FreshRateIndex
        {
            get { return _FreshRateIndex; }
            set
            {
                if (_FreshRateIndex != value)
                {
                    _FreshRateIndex = value;
                    RaisePropertyChanged(nameof(FreshRateIndex));
                }
            }
        }

        private PWMMode _Mode = PWMMode.Sample;
        public PWMMode Mode
        {
            get { return _Mode; }
            set
            {
                if (_Mode != value)
                {
                    _Mode = value;
                    RaisePropertyChanged(nameof(Mode));
                }
            }
        }

        public bool SW_PWM_Enabled { get; set; } = true;
        public bool HW_PWM_Enabled { get; set; } = true;

        public bool Convert_Option_Enabled { get; set; } = true;
    }
}
