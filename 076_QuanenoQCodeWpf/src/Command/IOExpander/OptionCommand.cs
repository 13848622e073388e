/*
 * Shows the main expander options dialog with the project's current values and regenerates the
 * expander section if the dialog returns true. Run fills the view model from the project, with
 * debounce and matrix values always read from EXP0. After the dialog, the bus, debounce and chip
 * settings come from the edited model, while matrix pin lists and per-pin arguments come from the
 * stored chip. Coedegen fills in default arguments for direct pins that lack them.
 */
using System.Collections.Generic;
using Quaneno.QCode.Wpf.Command.IOExpander.CodeGenerator;
using Quaneno.QCode.Wpf.View.IOExpander;
using Quaneno.QCode.Wpf.ViewModel.IOExpander;

namespace Quaneno.QCode.Wpf.Command.IOExpander
{
    class OptionCommand : SectionCommand
    {                
        public override void Run()
        {
            // Enable is true if any chip is enabled. Count is one more than the highest enabled
            // chip index: EXP3 enabled gives 4 whatever the others are, EXP1 alone gives 2, and no
            // chips enabled gives 1.
            var m = new IOExpanderViewModel()
            {
                Enable = CurrentProject.IoExpander.EXP0.Enable|| CurrentProject.IoExpander.EXP1.Enable|| CurrentProject.IoExpander.EXP2.Enable || CurrentProject.IoExpander.EXP3.Enable,

                Pins=CurrentProject.IoPinManager.GetPinsByCapability(Core.IOPinUsedType.DGT_GPIO),
                SDA = CurrentProject.IoExpander.SDA,
                SCL = CurrentProject.IoExpander.SCL,

                Debounce=CurrentProject.IoExpander.EXP0.Debounce,
                Matrix_Debounce= CurrentProject.IoExpander.EXP0.Matrix_Debounce,
                Matrix_PowerOnTrigger= CurrentProject.IoExpander.EXP0.Matrix_PowerOnTrigger,


                EXP0 = CreateModel(CurrentProject.IoExpander.EXP0),
                EXP1 = CreateModel(CurrentProject.IoExpander.EXP1),
                EXP2 = CreateModel(CurrentProject.IoExpander.EXP2),
                EXP3 = CreateModel(CurrentProject.IoExpander.EXP3),
                Count=CurrentProject.IoExpander.EXP3.Enable?4: CurrentProject.IoExpander.EXP2.Enable ? 3 : CurrentProject.IoExpander.EXP1.Enable ? 2 : 1,
            };
            // The generator is built and applied only when the dialog returns true.
            if (ShowDialog<IOExpanderWindow>(m))
            {
                IOExpanderCodeGenerator cCode = new IOExpanderCodeGenerator();
                // If the dialog turns the expander off, no fields are set here, yet ReplaceSection
                // still runs with the generator's default values.
                if (m.Enable)
                {
                    cCode.SDA = m.SDA;
                    cCode.SCL = m.SCL;

                    cCode.Debounce = m.Debounce;
                    cCode.Matrix_Debounce = m.Matrix_Debounce;
                    cCode.Matrix_PowerOnTrigger = m.Matrix_PowerOnTrigger;

                    cCode.EXP0 = Coedegen(m.EXP0, CurrentProject.IoExpander.EXP0);
                    cCode.EXP1 = Coedegen(m.EXP1, CurrentProject.IoExpander.EXP1);
                    cCode.EXP2 = Coedegen(m.EXP2, CurrentProject.IoExpander.EXP2);
                    cCode.EXP3 = Coedegen(m.EXP3, CurrentProject.IoExpander.EXP3);
                }
               
                cCode.ReplaceSection();
            }
        }
        /// <summary>
        /// Copies only the enable flag, power-on trigger and PWM frame rate, which are the chip
        /// settings this dialog edits.
        /// </summary>
        private ExpanderChipViewModel CreateModel(Core.IOExpanderChip chip)
        {
            
            return new ExpanderChipViewModel()
            {
                Enabled = chip.Enable,
                
                PowerOnTrigger = chip.PowerOnTrigger,
                FrameRate = chip.HW_PWM_FrameRate,
            };
        }

        /// <summary>
        /// The enable flag, trigger and frame rate come from the dialog, while the matrix pin lists
        /// and pin arguments come from the project chip.
        /// </summary>
        private IOExpanderItem Coedegen(ExpanderChipViewModel vm,Core.IOExpanderChip chip)
        {
            IOExpanderItem item= new IOExpanderItem()
            {
                Enabled = vm.Enabled,

                PowerOnTrigger = vm.PowerOnTrigger,
                HW_PWM_FrameRate = vm.FrameRate,

                Matrix_Input=chip.MatirxInputs,
                Matrix_Output=chip.MatirxOutputs,
            };
            if (vm.Enabled)
            {
                foreach (var pin in chip.IoPins)
                {
                    // Pins in the chip's matrix input or output lists get no Direct entry.
                    if (!chip.MatirxInputs.Contains(pin)&& !chip.MatirxOutputs.Contains(pin))
                    {
                        Dictionary<string, object> arg;
                        var used= chip.GetPin(pin,out arg);
                        item.Direct[pin] = new DirectProperty() { Used=used,Args=arg};
                        
                        // arg is the same dictionary stored in Args, so defaults added after the
                        // assignment still appear in the item. A missing INPUT becomes
                        // INPUT_TOGGLE, a missing TRIGGER or BUSY becomes L, and a missing INITIAL
                        // becomes PROTECTION. Existing values are kept.
                        if (!arg.ContainsKey(Core.IoDirectTokens.INPUT))
                        {
                            arg[Core.IoDirectTokens.INPUT] = Core.IOArgumentType.INPUT_TOGGLE;
                        }
                        if (!arg.ContainsKey(Core.IoDirectTokens.TRIGGER))
                        {
                            arg[Core.IoDirectTokens.TRIGGER] = Core.IOArgumentType.L;
                        }
                        if (!arg.ContainsKey(Core.IoDirectTokens.INITIAL))
                        {
                            arg[Core.IoDirectTokens.INITIAL] = Core.IOArgumentType.PROTECTION;
                        }
                        if (!arg.ContainsKey(Core.IoDirectTokens.BUSY))
                        {
                            arg[Core.IoDirectTokens.BUSY] = Core.IOArgumentType.L;
                        }
                    }
                }
            }
           
            return item;
        }
    }
}
