/*
 * Part of a serial-control command that is disabled for NY9T and NY9T_Plus chips and enabled
 * otherwise, with a bitwise flag test over serial-control modes.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option.SerialControl;
using Quaneno.QCode.Wpf.View.Option.SerialControl;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Wpf.Service;

namespace Quaneno.QCode.Wpf.Command
{
    internal partial class NY9TSerialControlCommand : SectionCommand
    {

        public override bool CanRun(IProject? project)
        {
            // A null project or chip gives a null ChipType, which falls to the default arm and
            // returns true.
            return project?.CurrentChip?.ChipType switch
            {
                MaskRomId.NY9T or
                MaskRomId.NY9T_Plus => false,
                _ => true
            };
        }

        private bool IsMode(Core.SerialControlMode modes, Core.SerialControlMode spi)
        {
            return (modes & spi) != 0;
        }
    }
}
