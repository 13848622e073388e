/*
 * Package test option for NY6, offering port A pins 0 and 1 as the only input and output. Unlike
 * the NY4 and NY7 commands, it treats a stored Enable of null as enabled. A confirmed dialog
 * writes Package_Test and the pin statements through LayoutManager.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option;
using Quaneno.QCode.Wpf.View.Option;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY6PKGTestModeCommand : SectionCommand
    {
        public bool EnabledCancel { get; set; } = true;

        public override void Run()
        {
            // Because the check is != false, Enable null opens the dialog checked and only an
            // explicit false opens it unchecked. With == true, as in NY4, null would open it
            // unchecked.
            if (!ShowDialog(EnabledCancel, out PackageTestViewModel vm, CurrentProject.Options.TestMode.Enable != false)) return;

            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("Package_Test", vm.Enabled ? "Enable" : "Disable"),
                new VariableAssignStatementContent("Package_Test_Input", vm.Input == null ? string.Empty : vm.Input.ToString("F"), vm.Enabled),
                new VariableAssignStatementContent("Package_Test_Output", vm.Output == null ? string.Empty : vm.Output.ToString("F"), vm.Enabled));
        }
        /// <summary>
        /// The out vm is always assigned before the dialog opens. Message 40 follows only a
        /// confirmed dialog with the test enabled.
        /// </summary>
        public bool ShowDialog(bool enabledCancel, out PackageTestViewModel vm, bool enable = true)
        {
            var input = new IoPin(MicronPort.A, 0);
            var output = new IoPin(MicronPort.A, 1);
            vm = new PackageTestViewModel(new[] { input }, new[] { output })
            {
                EnabledCancel = enabledCancel,
                Enabled = enable,
                Input = input,
                Output = output,
            };
            if (!ShowDialog<PackageTest>(vm, true)) return false;

            if (vm.Enabled)
            {
                MessageService.Show(40);
            }

            return true;
        }
    }
}
