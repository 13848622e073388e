/*
 * Base for the commands that edit the input and output states of one I/O expander and regenerate
 * their code. A subclass supplies the expander chip, the default state names, the dialog title and
 * the two section names, and sets StateType to choose which tab the dialog opens on. Run builds
 * the input and output view models from the chip's pins and the current project, then shows the
 * state dialog. If the dialog is confirmed, Run copies the edited tables and path lists into an
 * IOExpanderStateCodegen and calls ComplexReplace.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.View.IOState;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;
using Quaneno.QCode.Wpf.Command.IOExpanderState.Codegen;
using Quaneno.Util;
using System.Collections.Generic;
using System.Windows;

namespace Quaneno.QCode.Wpf.Command.IOExpanderState
{
    abstract class IOExpanderStateCommandBase : SectionCommand
    {
        /// <summary>
        /// The chip whose pins, matrix lists and saved states feed both view models; each subclass
        /// points it at one expander of the current project.
        /// </summary>
        public abstract IOExpanderChip Manager { get; }
        public string InputSection { set; get; }
        public string OutputSection { set; get; }
        /// <summary>
        /// Cast to int to choose the dialog's opening tab; it stays None unless a subclass sets it.
        /// </summary>
        protected IOStateType StateType { set; get; } = IOStateType.None;
        public abstract string DefaultInputName { get; }
        public abstract string DefaultOutputName { get; }
        public abstract string Title { get; }

        /// <summary>
        /// Virtual so that a subclass can add to the model after the base has built it.
        /// </summary>
        internal virtual InputStateViewModel CreateInputModel()
        {
            List<string> ports = new List<string>();
            // One TR port per matrix crossing: with 3 matrix inputs and 4 matrix outputs, k is 12,
            // giving TR1 to TR12. If either list is empty, no TR ports are added.
            for (int i = 1, k = Manager.MatirxInputs.Count * Manager.MatirxOutputs.Count; i <= k; i++)
                ports.Add($"TR{i}");
            var inputs = Manager.GetPins(IOPinUsedType.Input_58BIT);
            foreach (var input in inputs)
            {
                // Pins on these four ports are listed with the P1__ prefix and pins on every other
                // port with P0__, each followed by the pin's Feet value.
                switch (input.Port)
                {
                    case Quaneno.Core.MicronPort.Mp604: // Port1-1
                    case Quaneno.Core.MicronPort.Mp605: // Port1-2
                    case Quaneno.Core.MicronPort.Mp606: // Port1-3
                    case Quaneno.Core.MicronPort.Mp607: // Port1-4
                        ports.Add($"P1__{input.Feet}");
                        break;
                    default:
                        ports.Add($"P0__{input.Feet}");
                        break;
                }
            }
            // PowerOn is passed as a reserved path; the state list comes from the chip and the
            // path lists from the project.
            return new InputStateViewModel(ports)
            {
                DefaultStateName = DefaultInputName,
                ReservePaths = new List<string>{"PowerOn"},
                States = Manager.InputState,
                Pathes = CurrentProject.Pathes,                 
                Background1s = CurrentProject.Background1s,
                Background2s = CurrentProject.Background2s,
            };
        }
        internal OutputStateViewModel CreateOutputModel()
        {
            List<string> ports = new List<string>();
            // Output ports include pins whose usage is None as well as Output_58BIT. Unlike the
            // input side, there are no TR matrix ports.
            var outputs = Manager.GetPins(IOPinUsedType.None, IOPinUsedType.Output_58BIT);
            foreach (var output in outputs)
            {
                switch (output.Port)
                {
                    case Quaneno.Core.MicronPort.Mp604: // Port1-1
                    case Quaneno.Core.MicronPort.Mp605: // Port1-2
                    case Quaneno.Core.MicronPort.Mp606: // Port1-3
                    case Quaneno.Core.MicronPort.Mp607: // Port1-4
                        ports.Add($"P1__{output.Feet}");
                        break;
                    default:
                        ports.Add($"P0__{output.Feet}");
                        break;
                }
            }
            // The signal choices offered in the output table, by their descriptions, in this
            // order.
            var signalArray = new List<string>
            {
                OutputStateType.FlashOff.GetDescription(),
                OutputStateType.FlashOn.GetDescription(),
                OutputStateType.Static.GetDescription(),
            };
            return new OutputStateViewModel(ports)
            {
                SignalArray = signalArray,
                States = Manager.OutputState,
                DefaultStateName = DefaultOutputName
            };
        }
        public override void Run()
        {
            IOStateViewModel vm = new IOStateViewModel()
            {
                Title = Title,
                SelectedTabIndex = (int)StateType,
                Input = CreateInputModel(),
                Output = CreateOutputModel(),
            };
            // A false result ends the command without changing any code.
            if (!ShowDialog<IOStateWindow>(vm, true))
                return;
            // The section names and the project's path lists go to the code generator before any
            // states are added.
            var codegen = new IOExpanderStateCodegen()
            {
                InputSectionName = InputSection,
                OutputSectionName = OutputSection,
                Paths = CurrentProject.Pathes,
                Background1s = CurrentProject.Background1s,
                Background2s = CurrentProject.Background2s,
                Background3s = CurrentProject.Background3s
            };
            // Each table row becomes one state: column 0 is its name, and columns 1 up to
            // ColumnCount - 1 are its values, stored as text through string.Format.
            foreach (System.Data.DataRow row in vm.Input.StateModel.Rows)
            {
                IOStateValue item = new IOStateValue()
                {
                    Name = string.Format("{0}", row[0])
                };
                for (int j = 1; j < vm.Input.StateModel.ColumnCount; j++)
                {
                    item.Items.Add(string.Format("{0}", row[j]));
                }
                // A state whose Count is zero is not passed on.
                if (item.Count > 0)
                    codegen.Inputs.Add(item);
            }
            foreach (System.Data.DataRow row in vm.Output.StateModel.Rows)
            {
                IOStateValue item = new IOStateValue()
                {
                    Name = string.Format("{0}", row[0])
                };
                for (int j = 1; j < vm.Output.StateModel.ColumnCount; j++)
                {
                    item.Items.Add(string.Format("{0}", row[j]));
                }
                if (item.Count > 0)
                    codegen.Outputs.Add(item);
            }
            // Each path keeps its old name in Original only when it was renamed; otherwise
            // Original is null and only Current is set.
            foreach (QCPath path in vm.Input.PathModel.Foreground)
            {
                codegen.Foreground.Add(new PathItem
                {
                    Original = path.HasRename ? path.OrgValue : null,
                    Current = path.Value
                });
            }
            foreach (QCPath path in vm.Input.PathModel.Background1)
            {
                codegen.Background1.Add(new PathItem
                {
                    Original = path.HasRename ? path.OrgValue : null,
                    Current = path.Value
                });
            }
            foreach (QCPath path in vm.Input.PathModel.Background2)
            {
                codegen.Background2.Add(new PathItem
                {
                    Original = path.HasRename ? path.OrgValue : null,
                    Current = path.Value
                });
            }
            // Background3 is checked for null and emptiness before use, unlike the other three
            // lists.
            if (vm.Input.PathModel.Background3?.Count > 0)
            {
                foreach (QCPath path in vm.Input.PathModel.Background3)
                {
                    codegen.Background3.Add(new PathItem
                    {
                        Original = path.HasRename ? path.OrgValue : null,
                        Current = path.Value
                    });
                }
            }

            // Called last, so it sees every state and path collected above.
            codegen.ComplexReplace();

        }
    }
}
