/*
 * Offers reset modes 1 and 4 (Pull-High and Floating) and starts at 1.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Reset
{
    class NY5ResetViewModel : ResetViewModel
    {
        public NY5ResetViewModel(IoPinManager manager):base(manager) {
            ModeOptions.AddRange(new int[] { 1, 4});
            this.Mode = 1;
        }


    }
}
