/*
 * Offers a package test option for NY4 chips with a fixed choice of one input and one output pin,
 * and writes the result as three option statements. Run reads the stored Enable flag, where null
 * counts as disabled, and passes it to ShowDialog. It writes Package_Test plus the input and
 * output pins only when the dialog was confirmed.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option;
using Quaneno.QCode.Wpf.View.Option;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY4PKGTestModeCommand : SectionCommand
    {
        public bool EnabledCancel { get; set; } = true;

        /// <summary>
        /// The command is available only for a project whose current chip reports
        /// SupportPackageTest; a null project or a null chip disables it.
        /// </summary>
        public override bool CanRun(IProject project)
        {
            if (project == null) return false;

            return project.CurrentChip?.SupportPackageTest == true;
        }

        public override void Run()
        {
            // If Enable is null or false, the dialog opens unchecked. Input and Output are written
            // in the "F" format, or as an empty string when null.
            if (!ShowDialog(EnabledCancel, out PackageTestViewModel vm, CurrentProject.Options.TestMode.Enable == true)) return;

            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("Package_Test", vm.Enabled ? "Enable" : "Disable"),
                new VariableAssignStatementContent("Package_Test_Input", vm.Input == null ? string.Empty : vm.Input.ToString("F"), vm.Enabled),
                new VariableAssignStatementContent("Package_Test_Output", vm.Output == null ? string.Empty : vm.Output.ToString("F"), vm.Enabled));
        }

        /// <summary>
        /// The out vm is always assigned before the dialog opens, so callers get it even when this
        /// returns false on cancel. The pin lists offered hold only port A pins 0 and 1.
        /// </summary>
        public bool ShowDialog(bool enabledCancel, out PackageTestViewModel vm, bool enable = true)
        {
            var input = new IoPin(MicronPort.A, 0);
            var output = new IoPin(MicronPort.A, 1);
            vm = new PackageTestViewModel(new [] {input}, new []{ output })
            {
                EnabledCancel = enabledCancel,
                Enabled = enable,
                Input = input,
                Output = output,
            };
            // Returns false on cancel, so no message is shown and the caller writes nothing.
            if (!ShowDialog<PackageTest>(vm, true)) return false;

            if (vm.Enabled)
            {
                // Message 40 is shown only when the user confirms with the test enabled.
                MessageService.Show(40);
            }

            return true;
        }
    }
}
