/*
 * Backs a pitch detection options dialog. It holds an enable flag, a pitch type chosen by index
 * from a fixed two-item list, and a range chosen by index from a three-item list; an OK command
 * closes the dialog. Type and Range translate between enum values and the indexes the view binds
 * to. RangeEnabled is true only when detection is enabled and the Range type is selected.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.Option.PitchDetection
{
    class PitchDetectionViewModel : ViewModelBase
    {
        private bool _Enable;
        private int _TypeIndex;
        private ICommand _OKCommand;

        public bool Enable
        {
            get
            {
                return _Enable;
            }
            set
            {
                if (_Enable != value)
                {
                    _Enable = value;

                    RaisePropertyChanged(nameof(Enable));
                    // RangeEnabled depends on both Enable and TypeIndex, so each setter
                    // re-notifies it.
                    RaisePropertyChanged(nameof(RangeEnabled));
                }
            }
        }

        IList<Core.Project.Option.PitchType> Types { get; } = new List<Core.Project.Option.PitchType>() { Core.Project.Option.PitchType.Fixed, Core.Project.Option.PitchType.Range };

        public Core.Project.Option.PitchType Type
        {
            get
            {
                return Types[TypeIndex];
            }
            set
            {
                // Values not in Types are ignored and the index stays as it was.
                if (Types.Contains(value))
                {
                    TypeIndex = Types.IndexOf(value);
                }
            }
        }
        public int TypeIndex
        {
            get
            {
                return _TypeIndex;
            }
            set
            {
                // Out-of-range indexes are dropped silently, so Type can always index Types. The
                // starting index 0 means Fixed.
                if (_TypeIndex != value && value >= 0 && value < Types.Count)
                {
                    _TypeIndex = value;

                    RaisePropertyChanged(nameof(TypeIndex));
                    RaisePropertyChanged(nameof(RangeEnabled));
                }
            }
        }

        public bool RangeEnabled => Enable && Type == Core.Project.Option.PitchType.Range;

        IList<Core.Project.Option.PitchRange> Ranges { get; } = new List<Core.Project.Option.PitchRange>() { Core.Project.Option.PitchRange._48MHz, Core.Project.Option.PitchRange._32MHz, Core.Project.Option.PitchRange._16MHz };

        public Core.Project.Option.PitchRange Range
        {
            get
            {
                return Ranges[RangeIndex];
            }
            set
            {
                if (Ranges.Contains(value))
                {
                    RangeIndex = Ranges.IndexOf(value);
                }
            }
        }


        /// <summary>
        /// Index 2 selects _16MHz, the last entry of Ranges, until Range or RangeIndex is set.
        /// </summary>
        private int _RangeIndex = 2;
        public int RangeIndex
        {
            get
            {
                return _RangeIndex;
            }
            set
            {
                if (_RangeIndex != value)
                {
                    _RangeIndex = value;

                    RaisePropertyChanged(nameof(RangeIndex));
                }
            }
        }

        public ICommand OKCommand
        {
            get
            {
                // Created on first read and reused afterwards. Setting DialogResult closes a
                // window shown with ShowDialog.
                return _OKCommand ?? (_OKCommand = new RelayCommand<Window>((w) =>
                {
                    w.DialogResult = true;
                }));
            }
        }

    }
}
