/*
 * Shows the expander options dialog variant that has no matrix settings and regenerates the
 * expander section if it returns true. The model gets the bus pins, the shared debounce from EXP0,
 * the chip count and one enable/trigger/frame-rate model per chip. After the dialog, those edited
 * values go to the generator, and every pin of each enabled chip becomes a direct key with default
 * arguments filled in where the stored ones are missing.
 */
using System.Collections.Generic;
using Quaneno.QCode.Wpf.Command.IOExpander.CodeGenerator;
using Quaneno.QCode.Wpf.View.IOExpander;
using Quaneno.QCode.Wpf.ViewModel.IOExpander;

namespace Quaneno.QCode.Wpf.Command.IOExpander
{
    class OptionCommand_IxbeZo : SectionCommand
    {                
        public override void Run()
        {
            // Count is one more than the highest enabled chip index. For example, EXP2 enabled and
            // EXP3 off gives 3. With no chip enabled it stays 1.
            var m = new IOExpanderViewModel_NY5()
            {
                Enable = CurrentProject.IoExpander.EXP0.Enable|| CurrentProject.IoExpander.EXP1.Enable|| CurrentProject.IoExpander.EXP2.Enable || CurrentProject.IoExpander.EXP3.Enable,

                Pins=CurrentProject.IoPinManager.GetPinsByCapability(Core.IOPinUsedType.DGT_GPIO),
                SDA = CurrentProject.IoExpander.SDA,
                SCL = CurrentProject.IoExpander.SCL,

                Debounce=CurrentProject.IoExpander.EXP0.Debounce,
                
                EXP0 = CreateModel(CurrentProject.IoExpander.EXP0),
                EXP1 = CreateModel(CurrentProject.IoExpander.EXP1),
                EXP2 = CreateModel(CurrentProject.IoExpander.EXP2),
                EXP3 = CreateModel(CurrentProject.IoExpander.EXP3),
                Count=CurrentProject.IoExpander.EXP3.Enable?4: CurrentProject.IoExpander.EXP2.Enable ? 3 : CurrentProject.IoExpander.EXP1.Enable ? 2 : 1,
            };
            // Code is generated only when this dialog returns true.
            if (ShowDialog<IOExpanderWindow_IxbeZo>(m))
            {
                IOExpanderCodeGenerator cCode = new IOExpanderCodeGenerator();
                // When the dialog disables the expander, ReplaceSection still runs, with the
                // generator's properties left at their default values.
                if (m.Enable)
                {
                    cCode.SDA = m.SDA;
                    cCode.SCL = m.SCL;

                    cCode.Debounce = m.Debounce;
                  

                    cCode.EXP0 = Coedegen(m.EXP0, CurrentProject.IoExpander.EXP0);
                    cCode.EXP1 = Coedegen(m.EXP1, CurrentProject.IoExpander.EXP1);
                    cCode.EXP2 = Coedegen(m.EXP2, CurrentProject.IoExpander.EXP2);
                    cCode.EXP3 = Coedegen(m.EXP3, CurrentProject.IoExpander.EXP3);
                }
               
                cCode.ReplaceSection();
            }
        }
        /// <summary>
        /// Only the chip settings this dialog edits are carried into the per-chip model.
        /// </summary>
        private ExpanderChipViewModel CreateModel(Core.IOExpanderChip chip)
        {
            
            return new ExpanderChipViewModel()
            {
                Enabled = chip.Enable,
                
                FrameRate=chip.HW_PWM_FrameRate,
                PowerOnTrigger=chip.PowerOnTrigger,
            };
        }

        /// <summary>
        /// The item's enable flag, frame rate and trigger come from the dialog model, and pin
        /// arguments come from the stored chip.
        /// </summary>
        private IOExpanderItem Coedegen(ExpanderChipViewModel vm,Core.IOExpanderChip chip)
        {
            IOExpanderItem item= new IOExpanderItem()
            {
                Enabled = vm.Enabled,
                
                HW_PWM_FrameRate=vm.FrameRate,
                PowerOnTrigger=vm.PowerOnTrigger,
                
            };
            // A chip disabled in the dialog gets no Direct entries added here.
            if (vm.Enabled)
            {
                // No matrix pins are excluded here, so every IoPin of an enabled chip gets a
                // Direct entry.
                foreach (var pin in chip.IoPins)
                {
                    
                    {
                        Dictionary<string, object> arg;
                        var used= chip.GetPin(pin,out arg);
                        item.Direct[pin] = new DirectProperty() { Used=used,Args=arg};
                        
                        // These defaults are added to the dictionary already stored in Args, so
                        // they reach the generator. INPUT_TOGGLE, L, PROTECTION and L are used
                        // only when a token is missing.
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
