/*
 * Builds a checklist of ADC pins for a dialog. SetADC wraps each candidate pin in a
 * ShortDebounceItem, ticked when the same pin (by Equals) is in the inputs list, and OKCommand
 * closes the window passed to it with a true DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.QCode.Wpf.ViewModel.Option.Debounce;
using System.Collections.ObjectModel;

namespace Quaneno.QCode.Wpf.ViewModel.Option.ADC
{
    class ADCInputViewModel_NX1 : ViewModelBase
    {
        public void SetADC(IList<Core.IoPin> pins, IList<Core.IoPin> inputs)
        {
            foreach (var pin in pins)
            {
                // Items is not cleared here, so each call appends another entry for every pin.
                Items.Add(new ShortDebounceItem(pin) { Checked = inputs.FirstOrDefault(p => p.Equals(pin)) != null });
            }
        }

        public ObservableCollection<ShortDebounceItem> Items
        {
            get;
        } = new ObservableCollection<ShortDebounceItem>();

        public ICommand OKCommand
        {
            get;
        } = new RelayCommand<Window>((Window w) => { w.DialogResult = true; });
    }
}
