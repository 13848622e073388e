using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.Touch;
using Quaneno.QCode.Wpf.ViewModel.Touch;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    class NX1TouchKeyCommand : AbsNX1TouchCommand
    {
        /// <summary>
        /// Adds every non-empty pad group and removes its pins from the list, so Create_Direct gets
        /// only the pins that touch did not claim.
        /// </summary>
        private void CreatTouch(NX1TouchViewModel vm, NX1_IOGenerator manager, IList<IoPin> pins)
        {
            manager.TouchCount = vm.Count;
            foreach (var pin in vm.Items)
            {
                if (!pin.IsNullPin)
                {
                    manager.TouchGroups.Add(new TouchPAD
                    {
                        DiffCount0 = pin.DiffCount0,
                        DiffCount1 = pin.DualPAD ? pin.DiffCount1 : 0,
                        PIN0 = pin.PIN0,
                        PIN1 = pin.PIN1
                    });
                    if (pins.Contains(pin.PIN0)) pins.Remove(pin.PIN0);
                    if (pins.Contains(pin.PIN1)) pins.Remove(pin.PIN1);
                }
            }
        }
        private void Create_Direct(NX1_IOGenerator manager, IList<IoPin> pins)
        {
            foreach (var pin in pins)
            {
                var type = PinManager.GetPin(pin, out var properties);
                // Leftover audio-in pins are written out as wakeup-capable GPIO.
                if (type == IOPinUsedType.AudioIn) type = IOPinUsedType.WAKEUP| IOPinUsedType.Gpio;
                manager.AddDirect(pin, type, properties);
            }
        }
    }
}
