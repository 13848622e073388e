/*
 * Enabled only while a project is loaded. When run, it opens the chip dialog modally and swaps the
 * item's Chip only after OK and a change of chip type.
 */
using System;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.View.ICBody;

namespace Quaneno.QFan.Wpf.Command
{
    /// <summary>
    /// Opens the chip list on the project's chip; the chip chosen there becomes the project's.
    /// </summary>
    internal class ICBodyCommand : CommandBase
    {
        public ICBodyCommand(DataService service) : base(service)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return Service?.IsNullData == false;
        }

        public override void Run(DataItem item, Exception e)
        {
            var model = new ICBodyViewModel { CurrentChip = item.Chip.ChipType };
            // ShowDialog gives a nullable bool, so comparing with true treats a cancelled or
            // closed dialog as no choice. Picking the same chip keeps the existing ChipBody.
            if (ShowDialogService.ShowDialog<ICBodyWindow>(model, true) == true && model.CurrentChip != item.Chip.ChipType)
            {
                item.Chip = new ChipBody(model.CurrentChip);
            }
        }
    }
}
