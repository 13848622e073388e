using System;
using Quaneno.Core;
using Quaneno.QFan.Wpf.Command.IOMappin;
using Quaneno.QFan.Wpf.Model;
using Quaneno.QFan.Wpf.NYEnum;

namespace Quaneno.QFan.Wpf.Command
{
    /// <summary>
    /// Opens the pin dialog of the project's LED kind: one pin a LED, three pins a colour LED, or
    /// LED strings (NX1EF chips have their own).
    /// </summary>
    internal class IOPinCommand : CommandBase
    {
        public IOPinCommand(DataService service) : base(service)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return Service?.IsNullData == false;
        }

        public override void Run(DataItem item, Exception e)
        {
            if (item.Mode == ColorMode.Multicolor)
            {
                new IOPinCommand_Multicolor().Run(item);
            }
            else if (item.Mode == ColorMode.RGB)
            {
                if (item.Chip.Family == ChipFamily.NX1EF)
                {
                    new IOPinCommand_LEDString_NX1EF().Run(item);
                }
                else
                {
                    new IOPinCommand_LEDString().Run(item);
                }
            }
            else
            {
                new IOPinCommand_Mono().Run(item);
            }
        }
    }
}
