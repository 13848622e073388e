/*
 * Provides a list of pins, each a port and foot number with a checked flag that raises change
 * notification, for a view to show as options.
 */
using Quaneno.Core;
using Quaneno.Gui.Wpf.Core.Mvvm;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace Quaneno.Gui.Wpf.Dialog.QIO.IxbeZo.ViewModel
{
    public class OptionViewModel : ViewModelBase
    {
        private ObservableCollection<HWPWMModel> _PinCollection = new ObservableCollection<HWPWMModel>();

        public ObservableCollection<HWPWMModel> PinCollection
        {
            get => this._PinCollection;
            set
            {
                if (this._PinCollection != value)
                {
                    this._PinCollection = value;
                    this.RaisePropertyChanged(nameof(PinCollection));
                }
            }
        }

        public void AddPin(MicronPort port, int feet, bool check)
        {
            // No duplicate check is made, so adding the same port and foot twice gives two
            // entries.
            this.PinCollection.Add(new HWPWMModel() { Port = port, Feet = feet, Checked = check });
        }
    }

    public class HWPWMModel : ViewModelBase
    {
        private bool _Checked;

        public MicronPort Port { get; set; }

        public int Feet { get; set; }

        public bool Checked
        {
            get => _Checked;
            set
            {
                if (this._Checked != value)
                {
                    this._Checked = value;
                    this.RaisePropertyChanged(nameof(Checked));
                }
            }
        }

        /// <summary>
        /// Formats the port, a dot and the foot number; for example, foot 3 gives the port's text
        /// followed by .3. Port and Feet raise no change notification.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.{1}", this.Port, this.Feet);
        }
    }
}
