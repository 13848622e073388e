/*
 * Declares a view model over an observable Pins collection, with SetIOCount and a read-only
 * InputCount.
 */
using System.Collections.ObjectModel;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey
{
    interface iDirectViewModel
    {
        void SetIOCount();
        ObservableCollection<IoDirectViewModel> Pins { get; set; }
        int InputCount { get; }
    }
}
