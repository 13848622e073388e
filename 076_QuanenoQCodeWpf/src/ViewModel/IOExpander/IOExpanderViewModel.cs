/*
 * Settings for an I/O expander link: an enable switch, a chip count of 1 to 4 that turns the four
 * per-chip models on in order, SDA and SCL pins chosen from Pins, and debounce and matrix options.
 * The pins default lazily: SDA to the first pin, and SCL to the first other pin on SDA's port.
 * Their errors come from the IDataErrorInfo indexer. Changing Enable or either pin re-raises both
 * pins so bindings query the errors again. OK runs only when the expander is off or the pins would
 * pass that check.
 */
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.ComponentModel;

namespace Quaneno.QCode.Wpf.ViewModel.IOExpander
{
    class IOExpanderViewModel : ViewModelBase, IDataErrorInfo
    {
        bool _Enable = false;
        public bool Enable
        {
            get { return _Enable; }
            set
            {
                if(_Enable!=value)
                {
                    _Enable = value;
                    RaisePropertyChanged(nameof(Enable));
                    // Both pins' validation depends on Enable, so both are re-raised to make bound
                    // controls read the indexer again.
                    RaisePropertyChanged(nameof(SDA));
                    RaisePropertyChanged(nameof(SCL));
                }
            }
        }

        int _Count;
        public int Count
        {
            get { return _Count; }
            set
            {
                // Only 1–4 are accepted; the initial 0 is outside CountList. EXP0–EXP3 must be
                // assigned before a new count is set, since they are dereferenced here.
                if(_Count!=value && CountList.Contains(value))
                {
                    _Count = value;
                    RaisePropertyChanged(nameof(Count));
                    // Chips are enabled as a prefix: Count 2 turns on EXP0 and EXP1 and turns off
                    // EXP2 and EXP3.
                    EXP0.Enabled = _Count >= 1;
                    EXP1.Enabled = _Count >= 2;
                    EXP2.Enabled = _Count >= 3;
                    EXP3.Enabled = _Count >= 4;
                    SetTabIndex();
                }
            }
        }

        /// <summary>
        /// Moves the selected tab back when it points at or past Count, only while the expander is
        /// on. Example: Count 2 with TabIndex 3 finds EXP2 off and EXP1 on, so TabIndex becomes 1;
        /// Count 3 gives 2.
        /// </summary>
        private void SetTabIndex()
        {
            if(Enable && TabIndex>=Count)
            {
                TabIndex = EXP2.Enabled ? 2 : (EXP1.Enabled ? 1 : 0);
            }
        }

        int _TabIndex;
        public int TabIndex
        {
            get { return _TabIndex; }
            set
            {
                if(_TabIndex!=value)
                {
                    _TabIndex = value;
                    RaisePropertyChanged(nameof(TabIndex));
                }
            }
        }

        public ExpanderChipViewModel EXP0 { get; set; }

        public ExpanderChipViewModel EXP1 { get; set; }

        public ExpanderChipViewModel EXP2 { get; set; }

        public ExpanderChipViewModel EXP3 { get; set; }

        public IList<IoPin> Pins { get; set; }

        public IList<int> CountList { get; } = new List<int>() { 1, 2, 3, 4 };

        IoPin _SDA;
        public IoPin SDA
        {
            // The first read with no choice caches the first pin; it stays null while Pins is null
            // or empty.
            get=> _SDA ?? (_SDA = Pins?.FirstOrDefault());
            set
            {
                if(_SDA!=value)
                {
                    // Values not in Pins, and any value while Pins is null, are ignored.
                    if (Pins?.Contains(value) ?? false)
                    {
                        _SDA = value;
                        RaisePropertyChanged(nameof(SDA));
                        // SCL is raised too because each pin's error compares it with the other.
                        RaisePropertyChanged(nameof(SCL));
                    }
                }
            }
        }

        IoPin _SCL;
        public IoPin SCL
        {
            // Caches the first pin on SDA's port with a different Feet; once cached it is not
            // re-picked when SDA changes.
            get => _SCL ?? (_SCL = Pins?.FirstOrDefault(o => o.Port == SDA?.Port && o.Feet != SDA.Feet));
            set
            {
                if(_SCL!=value)
                {
                    if (Pins?.Contains(value) ?? false)
                    {
                        _SCL = value;
                        RaisePropertyChanged(nameof(SCL));
                        RaisePropertyChanged(nameof(SDA));
                    }
                }
            }
        }

        static List<int> _DebounceList;
        /// <summary>
        /// Built once on first read and shared by every instance: 20 to 1000 in steps of 4, 246
        /// values. Both debounce setters accept only these.
        /// </summary>
        public static IList<int> DebounceList
        {
            get
            {
                if(_DebounceList==null)
                {
                    _DebounceList = new List<int>();
                    for (int v = 20; v <= 1000; v += 4)
                    {
                        _DebounceList.Add(v);
                    }
                }
                return _DebounceList;
            }
        }

        int _Debounce = 20;
        public int Debounce
        {
            get { return _Debounce; }
            set
            {
                if(_Debounce!=value && DebounceList.Contains(value))
                {
                    _Debounce = value;
                    RaisePropertyChanged(nameof(Debounce));
                }
            }
        }

        int _Matrix_Debounce = 20;
        public int Matrix_Debounce
        {
            get { return _Matrix_Debounce; }
            set
            {
                if(_Matrix_Debounce!=value && DebounceList.Contains(value))
                {
                    _Matrix_Debounce = value;
                    RaisePropertyChanged(nameof(Matrix_Debounce));
                }
            }
        }

        bool _Matrix_PowerOnTrigger = true;
        public bool Matrix_PowerOnTrigger
        {
            get { return _Matrix_PowerOnTrigger; }
            set
            {
                if(_Matrix_PowerOnTrigger!=value)
                {
                    _Matrix_PowerOnTrigger = value;
                    RaisePropertyChanged(nameof(Matrix_PowerOnTrigger));
                }
            }
        }

        /// <summary>
        /// Only SDA and SCL are checked, and only while Enable is on. A missing pin gives message
        /// 77 with the property name, pins on different ports give 97, and pins with the same Feet
        /// on one port give 96. An empty string means valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(SDA))
                {
                    if (Enable)
                    {
                        if (SDA == null)
                        {
                            return MessageService.GetMessage(77, nameof(SDA));
                        }
                        else if (SCL != null)
                        {
                            if (SDA.Port != SCL.Port)
                            {
                                return MessageService.GetMessage(97);
                            }
                            else if (SDA.Feet == SCL.Feet)
                            {
                                return MessageService.GetMessage(96);
                            }
                        }
                    }
                }
                else if (columnName == nameof(SCL))
                {
                    if (Enable)
                    {
                        if (SCL == null)
                        {
                            return MessageService.GetMessage(77, nameof(SCL));
                        }
                        else if (SDA != null)
                        {
                            if (SCL.Port != SDA?.Port)
                            {
                                return MessageService.GetMessage(97);
                            }
                            else if (SCL.Feet == SDA?.Feet)
                            {
                                return MessageService.GetMessage(96);
                            }
                        }
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// No object-level error; all messages come from the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }
        ICommand _OKCommand;
        public ICommand OKCommand => _OKCommand ?? (_OKCommand = new RelayCommand<System.Windows.Window>(
            w => w.DialogResult = true,
            w =>
            {
                // Mirrors the indexer: when disabled any pin state passes, otherwise both pins
                // must sit on one port with different Feet.
                return Enable == false || (SDA != null && SCL != null && SDA.Port == SCL.Port && SDA.Feet != SCL.Feet);
            }));
    }
}
