/*
 * Plain data holder pairing a cell's file label and signal text with its row and column position.
 */
namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi
{
    internal class CopyCell
    {
        public CopyCell() { }
        public string FileLabel { get; set; }
        public string Signal { get; set; }
        public double Row { get; set; }
        public double Column { get; set; }
    }
}
