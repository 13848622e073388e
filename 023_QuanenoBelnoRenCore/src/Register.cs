/*
 * A named register with a number, a name and a map from bit position to bit name. The class also
 * holds byte constants for sixteen fixed addresses, 0x00 through 0x0F. The properties have private
 * setters, so only the constructor assigns them. Bits starts empty and is filled by whoever builds
 * the register.
 */
using System.Collections.Generic;
namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Hcnbits®«Ω
    /// </summary>
    internal class Register
    {
        /// <summary>
        /// Addresses of the sixteen special registers, named as the conversion tables key them.
        /// </summary>
        internal const byte R0_INDF = 0x00;
        internal const byte R1_TMR0 = 0x01;
        internal const byte R2_PCL = 0x02;
        internal const byte R3_STATUS = 0x03;
        internal const byte R4_FSR = 0x04;
        internal const byte R5_PORTA = 0x05;
        internal const byte R6_PORTB = 0x06;
        internal const byte R7_PORTC = 0x07;
        internal const byte R8_PIR1 = 0x08;
        internal const byte R9_PCLATH = 0x09;
        internal const byte RA_INTCON = 0x0A;
        internal const byte RB_ADCON0 = 0x0B;
        internal const byte RC_TRISC = 0x0C;
        internal const byte RD_TRISD = 0x0D;
        internal const byte RE_IOCB = 0x0E;
        internal const byte RF_TRIMVALUE = 0x0F;

        /// <summary>
        /// ®˙±oΩ˙∏π
        /// </summary>
        internal int Number { get; private set; }

        /// <summary>
        /// ®˙±o¶W∫Ÿ
        /// </summary>
        internal string Name { get; private set; }

        /// <summary>
        /// ®˙±oΩ˙§∫bits®«Ω
        /// </summary>
        internal Dictionary<int, string> Bits { get; private set; }



        /// <summary>
        /// Bits always starts as a new empty dictionary, never null, so callers can add entries
        /// without a null check.
        /// </summary>
        internal Register(int number, string name)
        {
            Number = number;
            Name = name;
            Bits = new Dictionary<int, string>();
        }
    }
}
