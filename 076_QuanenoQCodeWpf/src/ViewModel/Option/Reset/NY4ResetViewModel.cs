/*
 * Offers reset modes 2, 3 and 4 (P:W, P:S and Floating) and starts at 2.
 */
using System.Collections.Generic;

using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Option.Reset
{
    class NY4ResetViewModel : ResetViewModel
    {
        public NY4ResetViewModel(IoPinManager manager):base(manager) {
            ModeOptions.AddRange(new int[] { 2, 3, 4 });
            this.Mode = 2;
        }



    }

}
