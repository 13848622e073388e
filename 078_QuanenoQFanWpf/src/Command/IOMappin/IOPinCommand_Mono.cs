/*
 * Shows the mono LED dialog and, only if it returns true, copies its LED count and passes each pin
 * in its map to SetPinUniqueUsed before raising a project change.
 */
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.View.IOMapping;
using Quaneno.QFan.Wpf.ViewModel.IOMapping;

namespace Quaneno.QFan.Wpf.Command.IOMappin
{
    internal class IOPinCommand_Mono
    {
        public void Run(DataItem item)
        {
            var model = MonoLedViewModel.Create(item);
            var result = ShowDialogService.ShowDialog<MonoLedWindow>(model, true);

            // A false or null result leaves the item unchanged.
            if (result == true)
            {
                item.PicService.LedCount = model.LedCount;

                foreach (var i in model.Data)
                {
                    item.PinManager.SetPinUniqueUsed(i.Key, i.Value);
                }

                item.RaiseProjectChange();
            }
        }
    }
}
