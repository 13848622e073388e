/*
 * Builds the pin list for the chip body selected by MaskRomId and finds pins by name or by port
 * and feet. The constructor gives every pin five general usages, adds IR transmit, reset and
 * oscillator where the pin supports them, and sets each pin to direct output. If the body is not
 * found or is not an IMicronMaskRom, the list stays empty and every lookup returns null.
 */
namespace Quaneno.QCode.Compiler.NY45.Explorers
{
    using Quaneno.Core;
    using Quaneno.QCode;
    using Quaneno.QCode.Explorer;
    using System.Collections.Generic;
    using System.Linq;

    class NY5UserIoInfo : IUserIoInfo
    {
        private List<NY5PinInfo> pins = new List<NY5PinInfo>();

        /// <summary>
        /// The default UNKNOWN id is passed to MaskRomManager.GetBody as is. The as cast turns a
        /// body of any other type into null.
        /// </summary>
        public NY5UserIoInfo(MaskRomId bodyId = MaskRomId.UNKNOWN)
        {
            // 本体の選択
            var body = MaskRomManager.GetBody(bodyId) as IMicronMaskRom;

            if (body == null)
            {
                return;
            }

            PinOptionFactory valueCreator = new PinOptionFactory();

            foreach (var pin in body.Pins)
            {
                NY5PinInfo ioPin = new NY5PinInfo(pin.Port, pin.Feet, valueCreator);

                ioPin.AddUsage(NY45SpecialUsage.DIRECT_INPUT,
                    NY45SpecialUsage.DIRECT_OUTPUT,
                    NY45SpecialUsage.MATRIX_INPUT,
                    NY45SpecialUsage.MATRIX_OUTPUT,
                    NY45SpecialUsage.IR_RX);

                if (pin.Supports(MicronPinFunction.IR))
                {
                    ioPin.AddUsage(NY45SpecialUsage.IR_TX);
                }

                if (pin.Supports(MicronPinFunction.RESET))
                {
                    ioPin.AddUsage(NY45SpecialUsage.RESET);
                }

                if (pin.Supports(MicronPinFunction.OSC))
                {
                    ioPin.AddUsage(NY45SpecialUsage.OSCILLATOR);
                }

                // Open-drain support comes from the whole body, so every pin gets the same flag.
                if (body.Supports(HardwareFunction.OpenDrain))
                {
                    ioPin.SupportsOpenDrain = true;
                }

                // Each pin starts as direct output, so AvailableValues offers output options until
                // the usage changes.
                ioPin.Usage = NY45SpecialUsage.DIRECT_OUTPUT;

                pins.Add(ioPin);
            }
        }

        #region IUserIoInfo メンバ

        public IEnumerable<IPinInfo> Pins
        {
            get { return pins; }
        }

        #endregion

        #region IIndexer<string,IPinInfo> メンバ

        public IPinInfo this[string name]
        {
            get
            {
                // Splits the name into port and feet and looks the pin up through the other
                // indexer. A name that matches no pin gives null.
                var pinName = PinName.Get(name);
                return this[pinName.Port, pinName.Feet];
            }
        }

        #endregion

        #region IIndexer<string,IPinInfo> メンバ

        public IPinInfo this[MicronPort port, int feet]
        {
            get
            {
                return pins.Where(o => o.Port == port && o.Feet == feet).FirstOrDefault();
            }
        }

        #endregion

        #region IUserIoInfo メンバ


        public void SetUsage(SpecialUsage usage, IEnumerable<PinName> pins)
        {
        }

        #endregion
    }
}
