/*
 * Builds the direct-key pin window for NX1-family chips. Create wraps each project pin whose
 * current use is GPIO input, GPIO output or IGNORE in an NX1PinViewModel, and sets the PC0–PC3 and
 * PD0–PD1 pins aside. It then loads the release flags from the pin manager and fills in each pin's
 * saved arguments. The release flags switch Enable on those pins and recount inputs and outputs.
 * Port C's flag is tied to PC2 and PC3 unless the chip can release them singly. For NY4D, NY4B,
 * NY4L and NY4C chips, SetGroup collects pins into eight-pin blocks per port so that a
 * current-type change spreads across the whole block.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.Core;

namespace Quaneno.QCode.Wpf.ViewModel.DirectKey.NX1
{
    class DirectWindowViewModel_NX1EF : NX1DirectWindowViewModel
    {
        /// <summary>
        /// These are the pin uses this window can edit. A pin whose manager entry reports any other
        /// use is left out of Pins entirely.
        /// </summary>
        private static IList<IOPinUsedType> Compatiblefunctions { get; } = new List<IOPinUsedType>
        {
            IOPinUsedType.GpioInput,
            IOPinUsedType.GpioOutput,
            IOPinUsedType.IGNORE
        };

        /// <summary>
        /// The order of steps matters. Pins and the PC/PD references must exist before the release
        /// flags are assigned, because those setters write Enable on the pins and call SetIOCount
        /// over Pins. Grouping comes before InitArgs, so if InitArgs sets a pin's current type, the
        /// value already reaches that pin's group.
        /// </summary>
        public static DirectWindowViewModel_NX1EF Create(IProject project)
        {
            var iomGr = project.IoPinManager;
            var pins = new ObservableCollection<IoDirectViewModel>();
            // Single-release support is read before the loop and before any flag is set, because
            // the ReleasePortC, ReleasePC2 and ReleasePC3 setters consult it.
            var vm = new DirectWindowViewModel_NX1EF()
            {
                ReleaseSinglePC2 = project.CurrentChip.Supports(QCodeFunction.RELEASABLE_PC2),
                ReleaseSinglePC3 = project.CurrentChip.Supports(QCodeFunction.RELEASABLE_PC3)
            };
            foreach (var pin in iomGr.IoPins)
            {
                Dictionary<string, object> args;
                // GetPin returns the pin's use and fills args. The args here serve only the filter
                // and are fetched again in the second loop.
                if (!Compatiblefunctions.Contains(iomGr.GetPin(pin, out args)))
                    continue;

                var pinVm = new NX1PinViewModel(project, pin);
                if (pin.Port == MicronPort.PC)
                {
                    if (pin.Feet == 0)
                        vm.PC0 = pinVm;
                    if (pin.Feet == 1)
                        vm.PC1 = pinVm;
                    if (pin.Feet == 2)
                        vm.PC2 = pinVm;
                    if (pin.Feet == 3)
                        vm.PC3 = pinVm;

                    // Port C pins start disabled. The backing flags start false and the setters
                    // act only on a change, so a pin stays disabled unless the manager's flag for
                    // it turns true.
                    pinVm.Enable = false;
                    // Set as soon as any compatible PC0–PC3 pin exists, so the port C release
                    // option is offered only when one of those pins is listed.
                    vm.EnabledReleasePortC = true;
                }

                if (pin.Port == MicronPort.PD)
                {
                    if (pin.Feet == 0)
                        vm.PD0 = pinVm;
                    if (pin.Feet == 1)
                        vm.PD1 = pinVm;

                    // PD0 and PD1 likewise start disabled and are re-enabled only through
                    // ReleasePD0PD1.
                    pinVm.Enable = false;
                }
                pins.Add(pinVm);
            }

            vm.Pins = pins;

            vm.ReleasePD0PD1 = iomGr.EnablePD0PD1;
            // Port C counts as released if either PC0 or PC1 is enabled in the manager.
            vm.ReleasePortC = iomGr.EnablePC0 || iomGr.EnablePC1;
            // When PC2 cannot be released singly, this assignment also sets ReleasePortC to the
            // same value, so the later of these assignments decides the shared state. For example,
            // EnablePC0 true with EnablePC2 false first sets port C and PC2 to true, then sets
            // both back to false.
            vm.ReleasePC2 = iomGr.EnablePC2;
            vm.ReleasePC3 = iomGr.EnablePC3;
            vm.SetGroup(project);

            foreach (NX1PinViewModel pinVm in vm.Pins)
            {
                Dictionary<string, object> args;
                // Reads each pin's use and arguments again, now that groups exist.
                var direct = iomGr.GetPin(pinVm.Pin, out args);
                NX1DirectWindowViewModel.InitArgs(pinVm, direct, args);
            }

            return vm;
        }

        /// <summary>
        /// Chips outside the four listed types get no groups. Their pins keep a null Group, and
        /// NX1PinViewModel then skips propagation.
        /// </summary>
        public void SetGroup(IProject project)
        {
            var type = project.CurrentChip.ChipType;
            if (type == MaskRomId.NY4D
                || type == MaskRomId.NY4B
                || type == MaskRomId.NY4L
                || type == MaskRomId.NY4C
                )
            {
                CurrentTypeGroup group = null;
                //IO按端口和8个引脚分组
                foreach (NX1PinViewModel pin in Pins)
                {
                    if (group == null 
                        || group.Port != pin.Pin.Port 
                        || group.MaxFeet <= pin.Pin.Feet)
                    {
                        // MaxFeet is the exclusive end of an eight-foot block: foot 5 gives 8 * (0
                        // + 1) = 8, and foot 9 gives 16. A new group starts when the port changes
                        // or the foot reaches the block's end. A lower foot after a higher one on
                        // the same port joins the current group, so blocks line up with eights
                        // only when Pins is ordered by port and foot.
                        group = new CurrentTypeGroup{
                            Port = pin.Pin.Port,
                            MaxFeet = 8 * (pin.Pin.Feet / 8 + 1)
                        };
                        
                    }
                    group.Add(pin);
                    pin.Group = group;
                }
            }
                
        }

        private NX1PinViewModel PD0 { get; set; }

        private NX1PinViewModel PD1 { get; set; }

        private NX1PinViewModel PC0 { get; set; }

        private NX1PinViewModel PC1 { get; set; }

        private NX1PinViewModel PC2 { get; set; }

        private NX1PinViewModel PC3 { get; set; }

        private bool _ReleasePD0PD1;

        /// <summary>
        /// Enables or disables PD0 and PD1 together, skipping either one that is not listed, and
        /// then recounts inputs and outputs.
        /// </summary>
        public bool ReleasePD0PD1
        {
            get => _ReleasePD0PD1;
            set
            {
                if (_ReleasePD0PD1 != value)
                {
                    _ReleasePD0PD1 = value;
                    RaisePropertyChanged(nameof(ReleasePD0PD1));
                    if (PD0 != null)
                        PD0.Enable = value;
                    if (PD1 != null)
                        PD1.Enable = value;
                    SetIOCount();
                }
            }
        }

        public bool EnabledReleasePortC { get; private set; }
        private bool _ReleasePortC;

        /// <summary>
        /// Drives PC0 and PC1 together, and PC2 and PC3 follow unless the chip releases them
        /// singly. Those setters call back into this one with the same value, and the equality
        /// check ends the exchange.
        /// </summary>
        public bool ReleasePortC
        {
            get => _ReleasePortC;
            set
            {
                if (_ReleasePortC != value)
                {
                    _ReleasePortC = value;
                    RaisePropertyChanged(nameof(ReleasePortC));
                    if (PC0 != null)
                        PC0.Enable = value;
                    if (PC1 != null)
                        PC1.Enable = value;
                    if (!ReleaseSinglePC2)
                        ReleasePC2 = value;
                    if (!ReleaseSinglePC3)
                        ReleasePC3 = value;
                    SetIOCount();
                }
            }
        }

        /// <summary>
        /// Filled from the chip's RELEASABLE_PC2 support in Create. While false, ReleasePC2 and
        /// ReleasePortC are kept equal.
        /// </summary>
        public bool ReleaseSinglePC2 { get; set; }
        private bool _ReleasePC2;

        public bool ReleasePC2
        {
            get => _ReleasePC2;
            set
            {
                if (_ReleasePC2 != value)
                {
                    _ReleasePC2 = value;
                    RaisePropertyChanged(nameof(ReleasePC2));
                    if (PC2 != null)
                        PC2.Enable = value;
                    if (!ReleaseSinglePC2)
                        ReleasePortC = value;
                    SetIOCount();
                }
            }
        }

        /// <summary>
        /// Filled from RELEASABLE_PC3 support. While false, ReleasePC3 and ReleasePortC are kept
        /// equal.
        /// </summary>
        public bool ReleaseSinglePC3 { get; set; }
        private bool _ReleasePC3;

        public bool ReleasePC3
        {
            get => _ReleasePC3;
            set
            {
                if (_ReleasePC3 != value)
                {
                    _ReleasePC3 = value;
                    RaisePropertyChanged(nameof(ReleasePC3));
                    if (PC3 != null)
                        PC3.Enable = value;
                    if (!ReleaseSinglePC3)
                        ReleasePortC = value;
                    SetIOCount();
                }
            }
        }
    }

    /// <summary>
    /// The pins of one port within one eight-foot block. SetGroup compares MaxFeet, the block's
    /// exclusive end, against each pin to decide when to start a new group.
    /// </summary>
    class CurrentTypeGroup
    {
        public MicronPort Port { get; set; }

        public int MaxFeet { get; set; }

        private IList<NX1PinViewModel> Items { get; } = new List<NX1PinViewModel>();

        public bool Contains(NX1PinViewModel vm)=> Items.Contains(vm);

        public void Add(NX1PinViewModel vm) => Items.Add(vm);

        /// <summary>
        /// Writes the value into every member's CurrentType, including the pin that raised the
        /// change.
        /// </summary>
        public void SetCurrentType(IOArgumentType value)
        {
            foreach (var pin in Items)
            {
                pin.CurrentType.Current = value;
            }
        }
    }
}
