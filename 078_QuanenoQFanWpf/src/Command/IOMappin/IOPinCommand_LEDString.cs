/*
 * Shows the LED string dialog for a data item and, when it is confirmed, writes the dialog's LED
 * count, pin map and detect pin back to the item, then raises a project change.
 */
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.View.IOMapping;
using Quaneno.QFan.Wpf.ViewModel.IOMapping;
using Quaneno.QFan.Wpf.ViewModel.IOMapping.LEDString;

namespace Quaneno.QFan.Wpf.Command.IOMappin
{
    internal class IOPinCommand_LEDString
    {
        public void Run( DataItem item )
        {
            var model = LedStringViewModel.Create(item);
            var result = ShowDialogService.ShowDialog<LedStringWindow>(model, true);

            // A false or null dialog result leaves the item untouched.
            if (result == true)
            {
                item.PicService.LedCount = model.LedCount;

                foreach (var i in model.Data)
                {
                    item.PinManager.SetPinUsed(i.Key, i.Value);
                }

                item.PinManager.SetPinUniqueUsed(model.Detect, LEDNO.Detect);
                item.RaiseProjectChange();
            }
        }
    }
}
