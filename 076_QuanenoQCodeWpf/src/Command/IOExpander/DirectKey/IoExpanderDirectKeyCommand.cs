/*
 * Opens the direct-key dialog for the project's four expander chips and regenerates the expander
 * code section if the dialog returns true. Run builds one DirectKeyModel for each enabled chip and
 * shows them. Coedegen then turns each model's per-pin choices into an IOExpanderItem. The bus
 * pins, debounce and matrix settings are copied unchanged from the project. The shared debounce
 * and matrix values are always read from EXP0.
 */
using System.Collections.Generic;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.IOExpander.CodeGenerator;
using Quaneno.QCode.Wpf.View.IOExpander.DirectKey;
using Quaneno.QCode.Wpf.ViewModel.IOExpander.DirectKey;

namespace Quaneno.QCode.Wpf.Command.IOExpander.DirectKey
{
    class IoExpanderDirectKeyCommand : SectionCommand
    {
        /// <summary>
        /// Available only when at least one of EXP0 to EXP3 is enabled. A null project gives false,
        /// because each null-conditional result compared with true is false.
        /// </summary>
        public override bool CanRun(IProject project)
        {
            return project?.IoExpander.EXP0.Enable == true || project?.IoExpander.EXP1.Enable == true|| project?.IoExpander.EXP2.Enable == true || project?.IoExpander.EXP3.Enable == true;
        }
        public override void Run()
        {
            // The starting tab is the first enabled chip. For example, with EXP0 off and EXP1 on,
            // TabIndex is 1. If none of EXP0 to EXP2 is enabled, it falls through to 3.
            IoExpanderDirectKeyViewModel vm = new IoExpanderDirectKeyViewModel()
            {                                
                EXP0=CreatModel(CurrentProject.IoExpander.EXP0),
                EXP1 = CreatModel(CurrentProject.IoExpander.EXP1),
                EXP2 = CreatModel(CurrentProject.IoExpander.EXP2),
                EXP3 = CreatModel(CurrentProject.IoExpander.EXP3),

                TabIndex= CurrentProject.IoExpander.EXP0.Enable? 0 : CurrentProject.IoExpander.EXP1.Enable ? 1 : CurrentProject.IoExpander.EXP2.Enable ? 2 : 3,

            };

            // Code is generated only when the dialog result is true; otherwise the project section
            // is left as it was.
            if (ShowDialog<IoExpanderDirectKeyWindow>(vm))
            {
                IOExpanderCodeGenerator ioExpCode = new IOExpanderCodeGenerator()
                {
                    SDA = CurrentProject.IoExpander.SDA,
                    SCL = CurrentProject.IoExpander.SCL,

                    Debounce = CurrentProject.IoExpander.EXP0.Debounce,

                    Matrix_Debounce = CurrentProject.IoExpander.EXP0.Matrix_Debounce,
                    Matrix_PowerOnTrigger = CurrentProject.IoExpander.EXP0.Matrix_PowerOnTrigger,

                    EXP0 = Coedegen(vm.EXP0, CurrentProject.IoExpander.EXP0),
                    EXP1 = Coedegen(vm.EXP1, CurrentProject.IoExpander.EXP1),
                    EXP2 = Coedegen(vm.EXP2, CurrentProject.IoExpander.EXP2),
                    EXP3 = Coedegen(vm.EXP3, CurrentProject.IoExpander.EXP3),
                }; 
                ioExpCode.ReplaceSection();
            }            
        }
        private DirectKeyModel CreatModel(Core.IOExpanderChip chip)
        {
            // A disabled chip gets a null model, so the dialog has no pins to edit for it.
            return chip.Enable? Quaneno.QCode.Wpf.ViewModel.IOExpander.DirectKey.DirectKeyModel.Create(chip): null;

        }

        /// <summary>
        /// Merges chip-level settings and matrix pin lists from the project with the per-pin
        /// direct-key values taken from the dialog model.
        /// </summary>
        private IOExpanderItem Coedegen(DirectKeyModel vm, Core.IOExpanderChip chip)
        {
            var item = new IOExpanderItem()
            {
                Enabled = chip.Enable,
                PowerOnTrigger = chip.PowerOnTrigger,
                HW_PWM_FrameRate=chip.HW_PWM_FrameRate,
                Matrix_Input = chip.MatirxInputs,
                Matrix_Output = chip.MatirxOutputs,

            };
            // This check matches the one in CreatModel, so the null model of a disabled chip is
            // never read. A disabled chip gets an item with no Direct entries added here.
            if (chip.Enable)
            {


                foreach (var pin in vm.Pins)
                {                    
                        // Each pin in the model replaces any earlier entry for that pin. All four
                        // argument tokens are taken from the model's current selections.
                        item.Direct[pin.Pin] = new DirectProperty()
                        {
                            Used = pin.Direct.Current,
                            Args = new Dictionary<string, object>
                            {
                                { Quaneno.QCode.Core.IoDirectTokens.INPUT, pin.InputType.Current },
                                { Quaneno.QCode.Core.IoDirectTokens.TRIGGER, pin.Trigger.Current },
                                { Quaneno.QCode.Core.IoDirectTokens.INITIAL, pin.Initial.Current },
                                { Quaneno.QCode.Core.IoDirectTokens.BUSY, pin.Busy.Current },
                            }
                        };
                    
                }
            }
            return item;
        }
    }
}
