/*
 * Makes touch-key commands available only when a project is loaded and its current chip reports
 * support for the touch-key function.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Service.Chip;

namespace Quaneno.QCode.Wpf.Command
{
    internal abstract class AbsNX1TouchCommand : SectionCommand
    {
        public override bool CanRun(IProject? project)
        {
            if (project == null)
            {
                return false;
            }
            return project.CurrentChip?.Supports(QCodeFunction.TOUCH_KEY) == true;
        }
    }
}
