/*
 * Shows the Action dialog seeded with the project's frame rate and compression. On confirm, it
 * writes them back through ActionCodegen.ReplaceStatements, with the frame rate as text and
 * compression as "Enable" or "Disable".
 */
using Quaneno.QCode.Wpf.ViewModel.ActionOption;
using Quaneno.QCode.Wpf.View.ActionOption;
using Quaneno.QCode.Wpf.Command.ActionOption;


namespace Quaneno.QCode.Wpf.Command
{
    internal class FrameRateOptionCommand : SectionCommand
    {
        public override void Run()
        {
            var model = new ActionViewModel()
            {
                FrameRate = CurrentProject.Action.FrameRate,
                Compression = CurrentProject.Action.Compress
            };
            if (ShowDialog<ActionWindow>(model, true))
            {
                // The codegen receives text values, so the boolean compression flag becomes
                // "Enable" or "Disable".
                var codegen = new ActionCodegen()
                {
                    FrameRate = model.FrameRate.ToString(),
                    Compression = model.Compression ? "Enable" : "Disable"
                };
                codegen.ReplaceStatements();
            }
        }
    }

}
