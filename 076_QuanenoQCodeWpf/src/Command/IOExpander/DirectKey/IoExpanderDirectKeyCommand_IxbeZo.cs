/*
 * Runs the same direct-key dialog flow, but the generator receives only the bus pins, the shared
 * debounce from EXP0 and the per-chip direct-key settings. No matrix debounce, matrix power-on
 * trigger or matrix pin lists are set on the generator or its items. Run builds models only for
 * enabled chips, and Coedegen converts the edited models into items once the dialog returns true.
 */
using System.Collections.Generic;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.IOExpander.CodeGenerator;
using Quaneno.QCode.Wpf.View.IOExpander.DirectKey;
using Quaneno.QCode.Wpf.ViewModel.IOExpander.DirectKey;


namespace Quaneno.QCode.Wpf.Command.IOExpander.DirectKey
{
    class IoExpanderDirectKeyCommand_IxbeZo : SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            // True if any of the four chips is enabled. A null project yields false through the
            // null-conditional comparisons.
            return project?.IoExpander.EXP0.Enable == true || project?.IoExpander.EXP1.Enable == true || project?.IoExpander.EXP2.Enable == true || project?.IoExpander.EXP3.Enable == true;
        }
        public override void Run()
        {
            // The tab opens on the lowest enabled chip. For example, with only EXP2 enabled,
            // TabIndex is 2. If none of EXP0 to EXP2 is enabled, it is 3.
            IoExpanderDirectKeyViewModel vm = new IoExpanderDirectKeyViewModel()
            {
                EXP0 = CreatModel(CurrentProject.IoExpander.EXP0),
                EXP1 = CreatModel(CurrentProject.IoExpander.EXP1),
                EXP2 = CreatModel(CurrentProject.IoExpander.EXP2),
                EXP3 = CreatModel(CurrentProject.IoExpander.EXP3),

                TabIndex = CurrentProject.IoExpander.EXP0.Enable ? 0 : CurrentProject.IoExpander.EXP1.Enable ? 1 : CurrentProject.IoExpander.EXP2.Enable ? 2 : 3,

            };

            // Nothing is regenerated unless the dialog returns true.
            if (ShowDialog<IoExpanderDirectKeyWindow>(vm))
            {
                // Bus pins and debounce come straight from the project. Only the chip items
                // reflect the dialog edits.
                IOExpanderCodeGenerator ioExpCode = new IOExpanderCodeGenerator()
                {
                    SDA = CurrentProject.IoExpander.SDA,
                    SCL = CurrentProject.IoExpander.SCL,

                    Debounce = CurrentProject.IoExpander.EXP0.Debounce,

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
            // Disabled chips get no model (null).
            return chip.Enable ? Quaneno.QCode.Wpf.ViewModel.IOExpander.DirectKey.DirectKeyModel.Create(chip) : null;

        }

        /// <summary>
        /// Copies the enable flag, power-on trigger and PWM frame rate from the chip. Per-pin
        /// direct settings come from the dialog model, and no matrix lists are set.
        /// </summary>
        private IOExpanderItem Coedegen(DirectKeyModel vm, Core.IOExpanderChip chip)
        {
            var item = new IOExpanderItem()
            {
                Enabled = chip.Enable,
                PowerOnTrigger = chip.PowerOnTrigger,
                HW_PWM_FrameRate=chip.HW_PWM_FrameRate,
              
            };
            // Pins is read only for enabled chips, which are the only chips CreatModel gave a
            // model.
            if (chip.Enable)
            {


                foreach (var pin in vm.Pins)
                {
                    // Later pins with the same Pin value overwrite earlier entries. Each entry
                    // stores the four argument tokens from the model's current values.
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
