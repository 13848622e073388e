/*
 * Variant of the I/O state command that adds touch keys as inputs, a third background path list
 * and its own output model. Run repeats the base flow and also compares Background3.
 * NX1InputStateCommand only presets which tab the dialog opens on.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command {
    internal class NX1IOStateCommand : IOStateCommand {
        /// <summary>
        /// Uses the same TR and direct-pin columns as the base, then adds one TouchKey column per
        /// touch key. TouchKey columns are numbered from 0, while TR columns start at 1, so two
        /// touch keys add TouchKey0 and TouchKey1.
        /// </summary>
        protected override InputStateViewModel CreateInputModel() {
            var inputs = new List<string>();
            for (var i = 1; i <= PinManager.MatrixInputs.Count * PinManager.MatrixOutputs.Count; i++) {
                inputs.Add(string.Format("TR{0}", i));
            }

            inputs.AddRange(PinManager.GetPins(IOPinUsedType.DirectAssigned)
                .Select(pin => string.Format("{0}{1}", pin.Port, pin.Feet)));
            for (var i = 0; i < CurrentProject.TouchKey.Count; i++) {
                inputs.Add(string.Format("TouchKey{0}", i));
            }

            return new InputStateViewModel(inputs) {
                DefaultStateName = "Input_",
                ReservePaths = new List<string> {"PowerOn"},
                States = CurrentProject.InputStates,
                Pathes = CurrentProject.Pathes,
                Background1s = CurrentProject.Background1s,
                Background2s = CurrentProject.Background2s,
                Background3s = CurrentProject.Background3s
            };
        }

        /// <summary>
        /// Signal choices are the descriptions of five output types in a fixed order. Output
        /// columns are the pins GetPins returns for the default usage type and EdgeTrigger, each
        /// named port plus feet.
        /// </summary>
        protected override OutputStateViewModel CreateOutputModel() {
            var signalArray = new List<string>();
            signalArray.Add(EnumEx.GetDescription(OutputStateType.Sleep));
            signalArray.Add(EnumEx.GetDescription(OutputStateType.PowerOn));
            signalArray.Add(EnumEx.GetDescription(OutputStateType.Disable));
            signalArray.Add(EnumEx.GetDescription(OutputStateType.Q));
            signalArray.Add(EnumEx.GetDescription(OutputStateType.Enable));
            var outputs = new List<string>();
            foreach (var pin in PinManager.GetPins(default(IOPinUsedType), IOPinUsedType.EdgeTrigger)) {
                outputs.Add(string.Format("{0}{1}", pin.Port, pin.Feet));
            }

            return new OutputStateViewModel(outputs) {
                DefaultStateName = "Output_",
                SignalArray = signalArray,
                States = CurrentProject.OutputStates
            };
        }

        /// <summary>
        /// Background3 is compared the same way as the other path lists.
        /// </summary>
        protected List<IComplexReplaceItem> CreateBackground3(ICollection<QCPath> collection,
            PathCollection pathCollection) {
            return GetPathItems("Background3", collection, pathCollection);
        }

        /// <summary>
        /// Returns false only when the value is Q in any case and the column header is PC6 or PC7.
        /// For example, Q under PC6 is rejected, while Q under any other column, or any other value
        /// under PC6, is accepted.
        /// </summary>
        private bool SetOutputValueRule(System.Windows.Controls.DataGridCellInfo cell, string value) {
            return string.Compare(value, "Q", true) != 0 ||
                   string.Compare(cell.Column.Header.ToString(), "PC6", true) != 0 &&
                   string.Compare(cell.Column.Header.ToString(), "PC7", true) != 0;
        }

        /// <summary>
        /// Follows the base Run, then adds the Background3 edits last, so every edit goes through
        /// one ComplexReplace call.
        /// </summary>
        public override void Run() {
            var vm = new IOStateViewModel {
                SelectedTabIndex = (int) StateType,
                Input = CreateInputModel(),
                Output = CreateOutputModel()
            };

            if (!ShowDialog<View.IOState.IOStateWindow>(vm, true)) {
                return;
            }

            var cq = new List<IComplexReplaceItem> {
                SectionGenerate("Input State", vm.Input),
                SectionGenerate("Output State", vm.Output)
            };
            if (vm.Input.PathModel.Foreground != null) {
                cq.AddRange(CreatePath(vm.Input.PathModel.Foreground, CurrentProject.Pathes));
            }

            if (vm.Input.PathModel.Background1 != null) {
                cq.AddRange(CreateBackground1(vm.Input.PathModel.Background1, CurrentProject.Background1s));
            }

            if (vm.Input.PathModel.Background2 != null) {
                cq.AddRange(CreateBackground2(vm.Input.PathModel.Background2, CurrentProject.Background2s));
            }

            if (vm.Input.PathModel.Background3 != null) {
                cq.AddRange(CreateBackground3(vm.Input.PathModel.Background3, CurrentProject.Background3s));
            }

            LayoutManager.ComplexReplace(cq);
        }
    }

    internal class NX1InputStateCommand : NX1IOStateCommand {
        public NX1InputStateCommand() {
            // Set in the constructor so Run reads it and the dialog opens on the tab for
            // InputState.
            StateType = IOStateType.InputState;
        }
    }
}
