/*
 * Settings for an I/O expander link without matrix options: an enable switch, a chip count of 1 to
 * 4 that enables the per-chip models in order, SDA and SCL pins from Pins, and a debounce chosen
 * from a short list. The pins default lazily, SCL to another pin on SDA's port. They are validated
 * through IDataErrorInfo only while the expander is on. Changing Enable or either pin re-raises
 * both so bindings re-query the errors, and OK is available only when that check would pass.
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
    class IOExpanderViewModel_NY5 : ViewModelBase, IDataErrorInfo
    {
        bool _Enable = false;
        public bool Enable
        {
            get { return _Enable; }
            set
            {
                if (_Enable != value)
                {
                    _Enable = value;
                    RaisePropertyChanged(nameof(Enable));
                    // Both pins' errors depend on Enable, hence both notifications.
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
                // Values outside 1–4 are ignored; EXP0–EXP3 must already be assigned, as they are
                // dereferenced below.
                if (_Count != value && CountList.Contains(value))
                {
                    _Count = value;
                    RaisePropertyChanged(nameof(Count));
                    // Enables a prefix of chips: Count 3 turns on EXP0–EXP2 and turns off EXP3.
                    EXP0.Enabled = _Count >= 1;
                    EXP1.Enabled = _Count >= 2;
                    EXP2.Enabled = _Count >= 3;
                    EXP3.Enabled = _Count >= 4;
                    SetTabIndex();
                }
            }
        }

        /// <summary>
        /// Runs only while enabled and when TabIndex is at or past Count; for Count 1 both EXP1 and
        /// EXP2 are off, so TabIndex falls back to 0.
        /// </summary>
        private void SetTabIndex()
        {
            if (Enable && TabIndex >= Count)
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
                if (_TabIndex != value)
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
            // Caches the first pin on first read; stays null while Pins is null or empty.
            get => _SDA ?? (_SDA = Pins?.FirstOrDefault());
            set
            {
                if (_SDA != value)
                {
                    // Unknown pins, and any value while Pins is null, are rejected.
                    if (Pins?.Contains(value) ?? false)
                    {
                        _SDA = value;
                        RaisePropertyChanged(nameof(SDA));
                        RaisePropertyChanged(nameof(SCL));
                    }
                }
            }
        }

        IoPin _SCL;
        public IoPin SCL
        {
            // First pin sharing SDA's port with a different Feet; once cached it is not re-picked
            // when SDA changes.
            get => _SCL ?? (_SCL = Pins?.FirstOrDefault(o => o.Port == SDA?.Port && o.Feet != SDA.Feet));
            set
            {
                if (_SCL != value)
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

        /// <summary>
        /// The default 16 is one of the DebounceList values; the setter ignores anything not in the
        /// list.
        /// </summary>
        int _Debounce = 16;
        public int Debounce
        {
            get { return _Debounce; }
            set
            {
                if (_Debounce != value && DebounceList.Contains(value))
                {
                    _Debounce = value;
                    RaisePropertyChanged(nameof(Debounce));
                }
            }
        }

        static List<int> _DebounceList;
        /// <summary>
        /// Built lazily and static to this class: 8 to 64 in steps of 8, eight values.
        /// </summary>
        public static IList<int> DebounceList
        {
            get
            {
                if (_DebounceList == null)
                {
                    _DebounceList = new List<int>();
                    for (int v = 8; v <= 64; v += 8)
                    {
                        _DebounceList.Add(v);
                    }
                }
                return _DebounceList;
            }
        }

        /// <summary>
        /// Returns message 77 with the property name for a missing pin, 97 for pins on different
        /// ports and 96 for the same Feet on one port. Only SDA and SCL are checked, and only while
        /// Enable is on.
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
        /// The whole-object error is always empty; per-pin messages come from the indexer.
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
                // Same rule as the indexer: a disabled expander always passes, an enabled one
                // needs both pins on one port with different Feet.
                return Enable == false || (SDA != null && SCL != null && SDA.Port == SCL.Port && SDA.Feet != SCL.Feet);
            }));
    }
}
