/*
 * Declares a labelled text item with a settable Visible flag.
 */
using System;

namespace Quaneno.QCode.Wpf.ViewModel.Infoamtion
{
    public interface IResourceItem
    {
        String Label { get; set; }
        String Text { get; set; }
        Boolean Visible { get; set; }
    }
}
