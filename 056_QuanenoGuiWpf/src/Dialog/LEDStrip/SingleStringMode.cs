/*
 * Keeps an LED string's color order as an index into six fixed orders, and RGB reads and writes
 * the order through that same index.
 */
using System.Collections.Generic;
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    public class SingleStringMode : ViewModelBase
    {
        /// <summary>
        /// Starts at 0, so RGB is LEDType.RGB until something is set.
        /// </summary>
        private int _SelectedIndex_LEDType;

        public LEDType RGB
        {
            get { return List_LEDType[SelectedIndex_LEDType]; }
            set
            {
                // A value that is not in the list leaves the selection unchanged.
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
                // Raises only the "SelectedIndex_LEDType" notification, and only when the index
                // actually changes.
                if (_SelectedIndex_LEDType != value)
                {
                    _SelectedIndex_LEDType = value;
                    RaisePropertyChanged("SelectedIndex_LEDType");
                }
            }
        }
        public IList<LEDType> List_LEDType { get; } = new List<LEDType>()
        {
            LEDType.RGB,
            LEDType.RBG,
            LEDType.GBR,
            LEDType.GRB,
            LEDType.BRG,
            LEDType.BGR
        };
    }
}
