/*
 * Package test option for NY5 chips, where the selectable pins come from how the project's IO pins
 * are used. Run reads the stored enable flag and pins, where a null Enable counts as disabled.
 * SetPins then rebuilds Inputs and Outputs from the pin manager, and ShowDialog builds the view
 * model from those lists. A confirmed dialog writes Package_Test and its input and output pins.
 * Because ShowDialog reads Inputs and Outputs, SetPins must run first.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option;
using Quaneno.QCode.Wpf.View.Option;
using System.Collections.Generic;
using System;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY5PKGTestModeCommand : SectionCommand
    {
        public bool EnabledCancel { get; set; } = true;

        /// <summary>
        /// Candidate pins offered by the dialog. SetPins assigns new lists to both, replacing any
        /// lists set from outside before Run.
        /// </summary>
        public IList<IoPin> Inputs { get; set; }
        public IList<IoPin> Outputs { get; set; }

        public override bool CanRun(IProject project)
        {
            if (project == null) return false;

            return project.CurrentChip?.SupportPackageTest == true;
        }
        /// <summary>
        /// The stored input and output are passed as the initial selection, even if SetPins does
        /// not put them in the candidate lists.
        /// </summary>
        public override void Run()
        {
            var enable = CurrentProject.Options.TestMode.Enable == true;
            var input = CurrentProject.Options.TestMode.Input;
            var output = CurrentProject.Options.TestMode.Output;

            // This must come before ShowDialog, which builds the view model from Inputs and
            // Outputs.
            SetPins(PinManager);

            if (!ShowDialog(EnabledCancel, out PackageTestViewModel vm, enable, input, output)) return;

            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("Package_Test", vm.Enabled ? "Enable" : "Disable"),
                new VariableAssignStatementContent("Package_Test_Input", vm.Input == null ? string.Empty : vm.Input.ToString("F"), vm.Enabled),
                new VariableAssignStatementContent("Package_Test_Output", vm.Output == null ? string.Empty : vm.Output.ToString("F"), vm.Enabled));
        }
        /// <summary>
        /// Classifies every managed IO pin by its usage type. DIRECT pins with a NEGATIVE or
        /// POSITIVE INPUT argument, plus DO, OE, SOE and T8SEL pins, go to Inputs. DI and
        /// GENERAL_IO pins go to Outputs. Pins of any other type are left out of both lists.
        /// </summary>
        private void SetPins(IoPinManager manager)
        {
            this.Inputs = new List<IoPin>();
            this.Outputs = new List<IoPin>();

            manager.IoPins.ToList().ForEach(p =>
            {
                // GetPin returns the usage type and puts that pin's parameters in the out
                // dictionary, which the DIRECT branch reads.
                IOPinUsedType type = manager.GetPin(p, out Dictionary<string, object> parameters);
                if (type == IOPinUsedType.DIRECT)
                {
                    // The type check guards the cast below, so a DIRECT pin with a missing or
                    // differently typed INPUT parameter is skipped.
                    if (parameters.ContainsKey(IoDirectTokens.INPUT) && parameters[IoDirectTokens.INPUT] is IOArgumentType)
                    {
                        var direct = (IOArgumentType)parameters[IoDirectTokens.INPUT];
                        // The single | is a non-short-circuit OR on two bools, so it gives the
                        // same result as ||.
                        if (direct == IOArgumentType.NEGATIVE |
                            direct == IOArgumentType.POSITIVE)
                        {
                            this.Inputs.Add(p);
                        }
                    }
                }
                else if (type == IOPinUsedType.DO)
                {
                    // DO, OE, SOE and T8SEL pins are all listed as package test inputs.
                    this.Inputs.Add(p);
                }
                else if (type == IOPinUsedType.OE)
                {
                    this.Inputs.Add(p);
                }
                else if (type == IOPinUsedType.SOE)
                {
                    this.Inputs.Add(p);
                }
                else if (type == IOPinUsedType.T8SEL)
                {
                    this.Inputs.Add(p);
                }
                else if (type == IOPinUsedType.DI)
                {
                    // DI and GENERAL_IO pins are the only pins offered as outputs.
                    this.Outputs.Add(p);
                }
                else if (type == IOPinUsedType.GENERAL_IO)
                {
                    this.Outputs.Add(p);
                }
            });
        }
        /// <summary>
        /// Input and output default to null, and a null pin is later written as an empty string.
        /// The out vm is assigned before the dialog opens, even if it is then cancelled.
        /// </summary>
        public bool ShowDialog(bool enabledCancel, out PackageTestViewModel vm, bool enable = true, IoPin input = null, IoPin output = null)
        {
            vm = new PackageTestViewModel(this.Inputs, this.Outputs)
            {
                EnabledCancel = enabledCancel,
                Enabled = enable,
                Input = input,
                Output = output
            };

            // Returns false on cancel, and in that case message 40 is not shown.
            if (!ShowDialog<PackageTest>(vm, true)) return false;

            if (vm.Enabled)
            {
                MessageService.Show(40);
            }

            return true;
        }
    }
}
