/*
 * Base settings for a single LED string. The color order is stored as an index into List_LEDType,
 * so bindings can use either the index or, through RGB, the LEDType value.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    public class SingleStringModel : ViewModelBase
    {
        public IList<LEDType> List_LEDType { get; } = new List<LEDType>()
        {
            LEDType.RGB, LEDType.RBG, LEDType.GBR, LEDType.GRB, LEDType.BRG, LEDType.BGR
        };
        private int _SelectedIndex_LEDType;
        /// <summary>
        /// Reads through the stored index. A value not in the list is ignored, and a valid one is
        /// routed through SelectedIndex_LEDType. Only SelectedIndex_LEDType raises a change
        /// notification; RGB does not.
        /// </summary>
        public LEDType RGB
        {
            get { return List_LEDType[_SelectedIndex_LEDType]; }
            set
            {
                if (List_LEDType.Contains(value))
                {
                    SelectedIndex_LEDType = List_LEDType.IndexOf(value);
                }
            }
        }
        public int SelectedIndex_LEDType
        {
            get { return _SelectedIndex_LEDType; }
            set
            {
                if (_SelectedIndex_LEDType != value)
                {
                    _SelectedIndex_LEDType = value;

                    RaisePropertyChanged("SelectedIndex_LEDType");
                }
            }
        }

    }
}
