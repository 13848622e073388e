/*
 * Runs the NX1EF direct-key dialog and, when the user confirms, turns its choices into generated
 * IO code. Run seeds an IOGenerator_NX1EF with the pin manager's input voltage and matrix pins and
 * the project's touch keys. Create_Direct then copies the dialog's release flags and each enabled
 * pin's settings into the generator. CreatResistor and Generate run last.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.CodeDom;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.View.IO.DirectKey;
using Quaneno.QCode.Wpf.ViewModel.DirectKey;
using Quaneno.QCode.Wpf.ViewModel.DirectKey.NX1;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class DirectKeyCommand_NX1EF : SectionCommand
    {
        public override void Run()
        {
            DirectWindowViewModel_NX1EF viewModel = DirectWindowViewModel_NX1EF.Create(this.CurrentProject);
            if (!ShowDialog<DirectWindow_NX1EF>(viewModel, true))
                return;

            IOGenerator_NX1EF generator = new()
            {
                InputVoltage = PinManager.InputVoltage,
                MatrixIn = PinManager.MatrixInputs,
                MatrixOut = PinManager.MatrixOutputs,
                TouchGroups = CurrentProject.TouchKey.Keys,
                TouchCount = CurrentProject.TouchKey.Count,
            };

            // Direct pins are registered before CreatResistor; in the IxbeZo and NY9T generators
            // CreatResistor walks the Direct entries, so it only sees pins added earlier.
            Create_Direct(generator, viewModel);
            generator.CreatResistor(PinManager);
            generator.Generate();
        }

        void Create_Direct(IOGenerator_NX1EF manager, DirectWindowViewModel_NX1EF vm)
        {
            //プルダウンを解除するか
            manager.ReleasePD0PD1 = vm.ReleasePD0PD1;
            // PC0 and PC1 both take the single ReleasePortC setting, while PC2 and PC3 each have
            // their own flag.
            manager.ReleasePC0 = vm.ReleasePortC;
            manager.ReleasePC1 = vm.ReleasePortC;
            manager.ReleasePC2 = vm.ReleasePC2;
            manager.ReleasePC3 = vm.ReleasePC3;
            foreach (IoDirectViewModel vmPinDirect in vm.Pins)
            {
                // Pins left disabled in the dialog are never passed to AddDirect.
                if (vmPinDirect.Enable)
                {
                    // Settings are written into the dictionary GetPin returns, and that same
                    // dictionary goes to AddDirect; if GetPin yields null, the first indexer
                    // throws.
                    PinManager.GetPin(vmPinDirect.Pin, out var pin);
                    // All five values are stored even when NotConfigurated, unlike the IxbeZo
                    // command, which drops unset ones.
                    pin![IoDirectTokens.INPUT] = vmPinDirect.InputType.Current;
                    pin![IoDirectTokens.TRIGGER] = vmPinDirect.Trigger.Current;
                    pin![IoDirectTokens.CURRENT_TYPE] = vmPinDirect.CurrentType.Current;
                    pin![IoDirectTokens.INITIAL] = vmPinDirect.Initial.Current;
                    pin![IoDirectTokens.BUSY] = vmPinDirect.Busy.Current;
                    switch (vmPinDirect.CurrentType.Current)
                    {
                        case IOArgumentType.ConstantCurrentSource20:
                        case IOArgumentType.ConstantCurrentSource24:
                            // CURRENT is set only for the two constant-current types and only when
                            // chosen; otherwise any CURRENT entry already in the dictionary stays
                            // as it was.
                            if (vmPinDirect.Current.Current != IOArgumentType.NotConfigurated)
                            {
                                pin[IoDirectTokens.CURRENT] = vmPinDirect.Current.Current;
                            }
                            break;
                    }
                    manager.AddDirect(vmPinDirect.Pin, vmPinDirect.Direct.Current, pin);
                }
            }
        }
    }
}
