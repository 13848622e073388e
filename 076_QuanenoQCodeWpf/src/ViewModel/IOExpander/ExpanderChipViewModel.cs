/*
 * Per-chip expander settings: an enabled flag, a power-on trigger flag and a frame rate. The frame
 * rate is stored only as an index into a fixed three-entry list, and FrameRate reads and writes
 * through that index.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.IOExpander
{
    class ExpanderChipViewModel : ViewModelBase
    {
        bool _Enabled = false;
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if(_Enabled!=value)
                {
                    _Enabled = value;
                    RaisePropertyChanged(nameof(Enabled));
                }               
            }
        }

        /// <summary>
        /// Defaults to 1, the second entry of FrameRateList.
        /// </summary>
        int _FrameRate_Index = 1;
        public int FrameRate_Index
        {
            get { return _FrameRate_Index; }
            set
            {
                // Out-of-range indexes are ignored, which keeps FrameRate's list lookup in bounds.
                if(_FrameRate_Index!=value &&  value>=0 && value<FrameRateList.Count)
                {
                    _FrameRate_Index = value;
                    RaisePropertyChanged(nameof(FrameRate_Index));
                }
            }
        }

        public int FrameRate
        {
            get => FrameRateList[FrameRate_Index];
            set
            {
                // Values not in FrameRateList are dropped; a listed value becomes its position,
                // e.g. the third entry becomes index 2.
                if(FrameRateList.Contains(value))
                {
                    FrameRate_Index = FrameRateList.IndexOf(value);
                }
            }
        }   

        bool _PowerOnTrigger = true;
        public bool PowerOnTrigger
        {
            get { return _PowerOnTrigger; }
            set
            {
                if(_PowerOnTrigger!=value)
                {
                    _PowerOnTrigger = value;
                    RaisePropertyChanged(nameof(PowerOnTrigger));
                }
            }
        }
       
        public List<int> FrameRateList { get; } = new List<int>() { 0x0F42, 0x1E84, 0xF424 };


    }
}
