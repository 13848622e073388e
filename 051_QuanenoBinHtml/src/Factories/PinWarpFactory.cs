/*
 * Picks the pin wrapper class that matches a chip family and hands it the pin type and its option.
 * Most families map straight to one wrapper constructor. NY8A and NY8AE first turn the pin type
 * into a port and bit index, then look that pin up in a mask ROM body. The body is found by the
 * chip's mask part number or, for other chips, by the id of their OTP body. Only the SPL120 and
 * NY8A paths use the bin file, and a family with no case raises an exception instead of returning
 * null.
 */
#region

using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.BinWrap;
using Quaneno.Core;

#endregion

namespace Quaneno.Bin.Html.Factories
{
    internal static class PinWarpFactory
    {
        /// <summary>
        /// Several families share one wrapper: NY3 through NY34 all get Ny3Pin, and the NY4, NY5,
        /// NY6, NY7 and NY9S group plus VALRATRA all get Ny45Pin. A new family that behaves like an
        /// existing one needs only a new case label in that group.
        /// </summary>
        public static IPinWarp Get(IBinFileWrap binfile, ChipFamily chipFamily, PinType pinType, IOption pin)
        {
            switch (chipFamily)
            {
                case ChipFamily.SPL120:
                    // SPL120 is the only direct case that also passes the bin file to its wrapper.
                    return new Ny1Pin(binfile, pinType, pin);

                case ChipFamily.NY2:
                    return new Ny2Pin(pinType, pin);

                case ChipFamily.NY3:
                case ChipFamily.NY31:
                case ChipFamily.NY32:
                case ChipFamily.NY33:
                case ChipFamily.NY34:
                    return new Ny3Pin(pinType, pin);

                case ChipFamily.NY4:
                case ChipFamily.NY41:
                case ChipFamily.NY42:
                case ChipFamily.NY5:
                case ChipFamily.NY6:
                case ChipFamily.VALRATRA:
                case ChipFamily.NY7P:
                case ChipFamily.NY7T:
                case ChipFamily.NY7V:
                case ChipFamily.NY9S:
                    return new Ny45Pin(pinType, pin);

                case ChipFamily.NY8A:
                case ChipFamily.NY8AE:
                    return CreateNY8_Pin(pinType, pin, binfile);

                case ChipFamily.NY8F9:
                    return new NY8F9_Pin(pinType, pin);

                case ChipFamily.TELTENIX:
                    return new TelteNixPin(pinType, pin);

                case ChipFamily.NY9t:
                    return new Ny9TPin(pinType, pin);

                case ChipFamily.SPI:
                    return new SpiPin(pinType, pin);
            }

            // Reached for any ChipFamily value without a case above, including integers cast to
            // the enum that match no member. The plain Exception type means callers can only catch
            // it generically.
            throw new Exception("unknown ic family (generate pin)");
        }

        /// <summary>
        /// Builds the NY8A wrapper around the pin description taken from the chip's ROM body. The
        /// pin type is decoded first because GetPin needs the port and bit index; for example,
        /// PORTB3 becomes (PortB, 3).
        /// </summary>
        private static IPinWarp CreateNY8_Pin(PinType pinType, IOption pin, IBinFileWrap binfile)
        {
            MicronPort port;
            int feet;
            ConvertToPortFeeet(pinType, out port, out feet);

            MicronPin micronPin;
            // Mask chips look up the ROM body directly by their mask part number. Other chips
            // first resolve the OTP body by its part number, then use that body's Id, as a string,
            // as the key into the mask ROM table.
            if (binfile.GetChip().IsMaskChip)
            {
                // The as-cast yields null when the body is not an IMicronMaskRom, and the GetPin
                // call on the next line then throws NullReferenceException.
                var maskRom = MaskRomManager.GetBody(binfile.GetChip().MaskPN) as IMicronMaskRom;
                micronPin = maskRom.GetPin(port, feet);
            } else
            {
                var maskRom =
                    MaskRomManager.GetBody(OtpManager.GetBody(binfile.GetChip().OtpPN).Id.ToString()) as IMicronMaskRom;
                micronPin = maskRom.GetPin(port, feet);
            }

            return new Ny8APin(pinType, pin, micronPin);
        }
        
        /// <summary>
        /// Maps a pin type to a port and bit index. Ports A to D take bits 0 to 7 and port E takes
        /// bits 0 to 3, each matching the digit in the name.
        /// </summary>
        private static void ConvertToPortFeeet(PinType pinType, out MicronPort port, out int feet)
        {
            switch (pinType)
            {
                case PinType.PORTA0:
                    port = MicronPort.PortA;
                    feet = 0;
                    break;
                case PinType.PORTA1:
                    port = MicronPort.PortA;
                    feet = 1;
                    break;
                case PinType.PORTA2:
                    port = MicronPort.PortA;
                    feet = 2;
                    break;
                case PinType.PORTA3:
                    port = MicronPort.PortA;
                    feet = 3;
                    break;
                case PinType.PORTA4:
                    port = MicronPort.PortA;
                    feet = 4;
                    break;
                case PinType.PORTA5:
                    port = MicronPort.PortA;
                    feet = 5;
                    break;
                case PinType.PORTA6:
                    port = MicronPort.PortA;
                    feet = 6;
                    break;
                case PinType.PORTA7:
                    port = MicronPort.PortA;
                    feet = 7;
                    break;


                case PinType.PORTB0:
                    port = MicronPort.PortB;
                    feet = 0;
                    break;
                case PinType.PORTB1:
                    port = MicronPort.PortB;
                    feet = 1;
                    break;
                case PinType.PORTB2:
                    port = MicronPort.PortB;
                    feet = 2;
                    break;
                case PinType.PORTB3:
                    port = MicronPort.PortB;
                    feet = 3;
                    break;
                case PinType.PORTB4:
                    port = MicronPort.PortB;
                    feet = 4;
                    break;
                case PinType.PORTB5:
                    port = MicronPort.PortB;
                    feet = 5;
                    break;
                case PinType.PORTB6:
                    port = MicronPort.PortB;
                    feet = 6;
                    break;
                case PinType.PORTB7:
                    port = MicronPort.PortB;
                    feet = 7;
                    break;


                case PinType.PORTC0:
                    port = MicronPort.PortC;
                    feet = 0;
                    break;
                case PinType.PORTC1:
                    port = MicronPort.PortC;
                    feet = 1;
                    break;
                case PinType.PORTC2:
                    port = MicronPort.PortC;
                    feet = 2;
                    break;
                case PinType.PORTC3:
                    port = MicronPort.PortC;
                    feet = 3;
                    break;
                case PinType.PORTC4:
                    port = MicronPort.PortC;
                    feet = 4;
                    break;
                case PinType.PORTC5:
                    port = MicronPort.PortC;
                    feet = 5;
                    break;
                case PinType.PORTC6:
                    port = MicronPort.PortC;
                    feet = 6;
                    break;
                case PinType.PORTC7:
                    port = MicronPort.PortC;
                    feet = 7;
                    break;


                case PinType.PORTD0:
                    port = MicronPort.PortD;
                    feet = 0;
                    break;
                case PinType.PORTD1:
                    port = MicronPort.PortD;
                    feet = 1;
                    break;
                case PinType.PORTD2:
                    port = MicronPort.PortD;
                    feet = 2;
                    break;
                case PinType.PORTD3:
                    port = MicronPort.PortD;
                    feet = 3;
                    break;
                case PinType.PORTD4:
                    port = MicronPort.PortD;
                    feet = 4;
                    break;
                case PinType.PORTD5:
                    port = MicronPort.PortD;
                    feet = 5;
                    break;
                case PinType.PORTD6:
                    port = MicronPort.PortD;
                    feet = 6;
                    break;
                case PinType.PORTD7:
                    port = MicronPort.PortD;
                    feet = 7;
                    break;


                case PinType.PORTE0:
                    port = MicronPort.PortE;
                    feet = 0;
                    break;
                case PinType.PORTE1:
                    port = MicronPort.PortE;
                    feet = 1;
                    break;
                case PinType.PORTE2:
                    port = MicronPort.PortE;
                    feet = 2;
                    break;
                case PinType.PORTE3:
                    port = MicronPort.PortE;
                    feet = 3;
                    break;


                // Port F does not follow the digit in its name: PORTF0 to PORTF3 map to bits 4 to
                // 7, so PORTF2 yields (PortF, 6).
                case PinType.PORTF0:
                    port = MicronPort.PortF;
                    feet = 4;
                    break;
                case PinType.PORTF1:
                    port = MicronPort.PortF;
                    feet = 5;
                    break;
                case PinType.PORTF2:
                    port = MicronPort.PortF;
                    feet = 6;
                    break;
                case PinType.PORTF3:
                    port = MicronPort.PortF;
                    feet = 7;
                    break;
                // Any pin type not listed above comes back as MicronPort.Invalid with bit 0 rather
                // than throwing, and the caller passes that pair to GetPin unchanged.
                default:
                    port = MicronPort.Invalid;
                    feet = 0;
                    break;
            }
        }
    }
}
