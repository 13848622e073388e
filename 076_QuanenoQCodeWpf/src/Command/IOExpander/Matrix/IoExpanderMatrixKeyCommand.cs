/*
 * Opens the matrix-key dialog over the project's expander settings and regenerates the expander
 * section if it returns true. Only the chip whose index equals vm.Index takes matrix input and
 * output pins from the dialog's pad. On every enabled chip, the remaining pins are written as
 * direct keys using the pin settings stored on the chip.
 */
using System.Collections.Generic;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.IOExpander.CodeGenerator;
using Quaneno.QCode.Wpf.View.IOExpander.Matrix;
using Quaneno.QCode.Wpf.ViewModel.IOExpander;
using Quaneno.QCode.Wpf.ViewModel.IOExpander.Matrix;

namespace Quaneno.QCode.Wpf.Command.IOExpander.Matrix
{
    class IoExpanderMatrixKeyCommand : SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            // Enabled only if one of EXP0 to EXP3 is enabled. A null project gives false.
            return project?.IoExpander.EXP0.Enable == true || project?.IoExpander.EXP1.Enable == true|| project?.IoExpander.EXP2.Enable == true || project?.IoExpander.EXP3.Enable == true;
        }
        public override void Run()
        {
            IoExpanderMatrixViewModel vm = new IoExpanderMatrixViewModel(CurrentProject.IoExpander);
                      
            if (ShowDialog<IoExpanderMatrixKeyWindow>(vm))
            {
                // The matrix flag is true for just one chip. For example, Index 2 gives EXP2 the
                // pad layout, and EXP0, EXP1 and EXP3 get no matrix lists.
                IOExpanderCodeGenerator ioExpCode = new IOExpanderCodeGenerator()
                {
                    SDA = CurrentProject.IoExpander.SDA,
                    SCL = CurrentProject.IoExpander.SCL,

                    Debounce = CurrentProject.IoExpander.EXP0.Debounce,

                    Matrix_Debounce = CurrentProject.IoExpander.EXP0.Matrix_Debounce,
                    Matrix_PowerOnTrigger = CurrentProject.IoExpander.EXP0.Matrix_PowerOnTrigger,

                    EXP0 = Coedegen(vm,CurrentProject.IoExpander.EXP0, vm.Index == 0),
                    EXP1 = Coedegen(vm, CurrentProject.IoExpander.EXP1, vm.Index == 1),
                    EXP2 = Coedegen(vm, CurrentProject.IoExpander.EXP2, vm.Index == 2),
                    EXP3 = Coedegen(vm, CurrentProject.IoExpander.EXP3, vm.Index == 3),
                };
                ioExpCode.ReplaceSection();
            }            
        }
        /// <summary>
        /// matrix selects whether this chip receives the pad's input and output pins.
        /// </summary>
        private IOExpanderItem Coedegen(IoExpanderMatrixViewModel vm, Core.IOExpanderChip chip,bool matrix)
        {
            var item = new IOExpanderItem()
            {
                Enabled=chip.Enable,
                PowerOnTrigger=chip.PowerOnTrigger,
                HW_PWM_FrameRate=chip.HW_PWM_FrameRate,
            };

            if (chip.Enable)
            {
                if (matrix)
                {
                    item.Matrix_Input = vm.Pad.GetInputPins();
                    item.Matrix_Output = vm.Pad.GetOutputPins();
                }
                foreach (var pin in chip.IoPins)
                {

                    // Pins used by the matrix are kept out of Direct. The check ?.Contains != true
                    // treats a list that was never set as not holding the pin, so on non-matrix
                    // chips every pin becomes a direct key.
                    if (item.Matrix_Input?.Contains(pin) != true && item.Matrix_Output ?.Contains(pin) != true)
                    {
                        Dictionary<string, object> arg;
                        // GetPin returns whether the pin is used and passes back its argument
                        // dictionary, which is stored unchanged.
                        var used = chip.GetPin(pin, out arg);
                        item.Direct[pin] = new DirectProperty() { Used = used, Args = arg };

                       
                    }
                }
            }
            
            return item;
        }
    }
}
