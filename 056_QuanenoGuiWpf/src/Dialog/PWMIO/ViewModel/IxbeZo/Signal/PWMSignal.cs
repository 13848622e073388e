/*
 * Plain data pair that names a signal and its owning file.
 */
namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal
{
    public class PWMSignal
    {
        public string File { get; set; }

        public string Signal { get; set; }
    }
}
