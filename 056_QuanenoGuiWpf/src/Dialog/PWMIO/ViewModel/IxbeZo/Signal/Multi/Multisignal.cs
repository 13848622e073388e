/*
 * Holds one signal row: its label and the text of each cell.
 */
using System.Collections.Generic;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi
{
    public class Multisignal
    {
        public string Label { get; set; }

        public IList<string> Signals { get; } = new List<string>();
    }
}
