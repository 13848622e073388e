/*
 * Shared LED strip settings: an LED type chosen from a fixed list, and two code choices, each
 * stored as an index into its own list. The CODE0 and CODE1 properties convert between the chosen
 * value and the stored index, so the UI can bind to either the value or the index.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
    class StripSettingBase: ViewModelBase
    {
        public LEDType RGB
        {
            get { return _RGB; }
            set
            {
                // LED types not in List_LEDType are ignored.
                if (_RGB != value && List_LEDType.Contains(value))
                {
                    _RGB = value;
                    RaisePropertyChanged(nameof(RGB));
                }
            }
        }
        public IList<LEDType> List_LEDType { get; } = new List<LEDType>()
        {
                  LEDType.RGB420
                , LEDType.RGB565
                , LEDType.RGB666
                , LEDType.RGB888
                , LEDType.WS2811
                , LEDType.WS2812
        };

        /// <summary>
        /// Setting a value that is not in List_Code0 makes IndexOf return -1, which the index
        /// setter rejects, so the choice stays unchanged.
        /// </summary>
        public LEDStringCode CODE0 { get { return this.List_Code0[this.SelectIndex_CODE0]; } set { this.SelectIndex_CODE0 = this.List_Code0.IndexOf(value); } }

        public int SelectIndex_CODE0 { get { return _SelectIndex_CODE0; }
            set
            {
                if (_SelectIndex_CODE0 != value && value >= 0 && value < this.List_CODE1?.Count)
                {
                    _SelectIndex_CODE0 = value;
                    this.RaisePropertyChanged(nameof(SelectIndex_CODE0));
                }
            }
        }
        /// <summary>
        /// Index 0, the default, selects CODE0 from this list.
        /// </summary>
        public IList<LEDStringCode> List_Code0 { get; } = new List<LEDStringCode>()
        {
            LEDStringCode.CODE0,
            LEDStringCode.CODE1,
            LEDStringCode.CODE2,
            LEDStringCode.CODE3
        };

        /// <summary>
        /// Setting a value that is not in List_CODE1 makes IndexOf return -1, which the index
        /// setter rejects, so the choice stays unchanged.
        /// </summary>
        public LEDStringCode CODE1 { get { return this.List_CODE1[this.SelectIndex_CODE1]; } set { this.SelectIndex_CODE1 = this.List_CODE1.IndexOf(value); } }

        public int SelectIndex_CODE1
        {
            get { return _SelectIndex_CODE1; }
            set
            {
                // Only a changed index within the four-entry list is stored and announced.
                if (_SelectIndex_CODE1 != value && value >= 0 && value < this.List_CODE1?.Count)
                {
                    _SelectIndex_CODE1 = value;
                    this.RaisePropertyChanged(nameof(SelectIndex_CODE1));
                }
            }
        }
        /// <summary>
        /// This list starts at CODE3, so the default index 3 selects CODE6.
        /// </summary>
        public IList<LEDStringCode> List_CODE1 { get; } = new List<LEDStringCode>()
        {
            LEDStringCode.CODE3,
            LEDStringCode.CODE4,
            LEDStringCode.CODE5,
            LEDStringCode.CODE6
        };

        private LEDType _RGB;
        private int _SelectIndex_CODE0;
        private int _SelectIndex_CODE1 = 3;
    }
}
