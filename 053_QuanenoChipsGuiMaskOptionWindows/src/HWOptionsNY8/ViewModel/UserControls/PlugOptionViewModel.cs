/*
 * Wraps a single PlugMode value for binding: the setter stores a changed value and raises
 * PropertyChanged, and an equal value returns without notifying.
 */
using Quaneno.Core;
using GalaSoft.MvvmLight;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel.UserControls
{
    public class PlugOptionViewModel : ViewModelBase
    {
        PlugMode _plugMode;
        public PlugMode PlugMode
        {
            get { return _plugMode; }
            set
            {
                if (_plugMode == value)
                {
                    return;
                }
                _plugMode = value;
                this.RaisePropertyChanged("PlugMode");
            }
        }
    }
}
