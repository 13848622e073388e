/*
 * Shows the multicolor LED dialog and, on a true result, copies its Count into the LED count and
 * passes each mapped pin and the detect pin to SetPinUniqueUsed, then raises a project change.
 */
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.View.IOMapping;
using Quaneno.QFan.Wpf.ViewModel.IOMapping;
using Quaneno.QFan.Wpf.Model;

namespace Quaneno.QFan.Wpf.Command.IOMappin
{
    internal class IOPinCommand_Multicolor
    {
        public void Run( DataItem item )
        {
            var model = MultiColorViewModel.Create(item);
            var result = ShowDialogService.ShowDialog<MulticolorLedWindow>(model, true);

            if (result == true)
            {
                // This dialog exposes Count, not LedCount.
                item.PicService.LedCount = model.Count;

                foreach (var i in model.Data)
                {
                    item.PinManager.SetPinUniqueUsed(i.Key, i.Value);
                }

                item.PinManager.SetPinUniqueUsed(model.Detect, LEDNO.Detect);
                item.RaiseProjectChange();
            }
        }
    }
}
