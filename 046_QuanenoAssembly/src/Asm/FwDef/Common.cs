/*
 * Static helpers that turn chip configuration values into the integers a firmware definition
 * needs. They cover pin lookups, port and per-pin bitmasks built from MicronPin lists, an address
 * width from a ROM size, and fixed numbers for the clock, push-pull gain and PWM current enums.
 * Chip names of eight characters are packed into 6-bit-per-character codes. ToMaskRom loads a
 * configuration file's data into the mask-ROM body found for its chip name. The methods share no
 * state. Enum values outside the handled cases, and chip names of the wrong length, give 0.
 */
using System;
using System.Collections.Generic;
using Quaneno.Configure.Core;
using Quaneno.Core;

namespace Quaneno.Assembly.Asm.FwDef
{
    /// <summary>
    /// 各种公用的方法。
    /// </summary>
    static class Common
    {


        /// <summary>
        /// Every pin is cast to T before it is tested, so the list must hold only T instances or
        /// the cast throws. Returns the first pin the predicate accepts, or null when none does or
        /// the list is empty.
        /// </summary>
        public static T SelectPin<T>(IEnumerable<MicronPin> pins, Predicate<T> predicate) where T : MicronPin
        {
            foreach (var pin in pins)
            {
                var scan = (T)pin;
                if (predicate(scan))
                {
                    return scan;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the position of the highest set bit of romSizeInWord - 1, removing whole bytes
        /// first and then single bits. Example: 4096 gives check 0xFFF, one byte step (sum 8, check
        /// 0xF), then three bit steps, so the result is 11. Sizes 1 and 2 give 0. Size 0 wraps to
        /// 0xFFFFFFFF and gives 31.
        /// </summary>
        public static int ToAddrBit(int romSizeInWord)
        {
            var sum = 0;
            var check = (uint)(romSizeInWord - 1);
            while ((check & (~(uint)0xff)) != 0)
            {
                sum += 8;
                check >>= 8;
            }
            while ((check & (~(uint)0x01)) != 0)
            {
                sum += 1;
                check >>= 1;
            }
            return sum;
        }

        /// <summary>
        /// Maps each handled clock value to 1, 2 or 4; any other value gives 0.
        /// </summary>
        public static int ToClk(this SystemClock clock)
        {
            switch (clock)
            {
                case SystemClock.Clock01M:
                    return 1;
                case SystemClock.Clock02M:
                    return 2;
                case SystemClock.Clock04M:
                    return 4;
            }
            return 0;
        }

        /// <summary>
        /// 产生易于 WX 部门解析的 chip body。
        /// </summary>
        public static int ToIcBody(this string icName)
        {
            // Any name that is not exactly eight characters long gives 0. A null name throws when
            // Length is read.
            if (icName.Length != 8)
            {
                return 0;
            }

            // Packs characters 4 to 7 into four 6-bit fields, with the first character in the
            // highest field. For example, a name ending in "A1B2" gives 10<<18 | 1<<12 | 11<<6 |
            // 2.
            return GetCharNum(icName[4]) << 18 | GetCharNum(icName[5]) << 12 |
                   GetCharNum(icName[6]) << 6 | GetCharNum(icName[7]);
        }

        /// <summary>
        /// 产生易于 WX 部门解析的 chip series。
        /// </summary>
        public static int ToIcSeries(this string icName)
        {
            if (icName.Length != 8)
            {
                return 0;
            }

            // Uses the same packing as ToIcBody, applied to characters 0 to 3.
            return GetCharNum(icName[0]) << 18 | GetCharNum(icName[1]) << 12 |
                   GetCharNum(icName[2]) << 6 | GetCharNum(icName[3]);
        }

        public static IMicronMaskRom ToMaskRom(this IConfigureFile configFile)
        {
            // The cast yields null when the returned body is null or is not an IMicronMaskRom.
            var micro = MaskRomManager.GetBody(configFile.ChipName) as IMicronMaskRom;
            if (micro == null)
            {
                return null;
            }
            // Fills the body from the configuration file's data. A failed load discards the body
            // and returns null.
            if (false == ConfigBlockConverter.LoadFrom(configFile.Data, ref micro,0,null))
            {
                return null;
            }
            return micro;
        }

        /// <summary>
        /// 将 io 映射端口的使用转变为对应的位值。
        /// </summary>
        public static int ToPortEnable(this IEnumerable<MicronPin> pins)
        {
            var checker = 0x00;
            foreach (var pin in pins)
            {
                // Sets one bit per port number, so several pins on one port set the same bit. Port
                // values of 32 or more wrap, because C# masks int shift counts to five bits.
                checker |= 1 << (int)pin.Port;
            }
            return checker;
        }

        /// <summary>
        /// Maps gain levels 0 to 3 to 100, 83, 66 and 50; other values give 0.
        /// </summary>
        public static int ToPpGain(this PushPullGain gain)
        {
            switch (gain)
            {
                case PushPullGain.PushPullGain0:
                    return 100;
                case PushPullGain.PushPullGain1:
                    return 83;
                case PushPullGain.PushPullGain2:
                    return 66;
                case PushPullGain.PushPullGain3:
                    return 50;
            }
            return 0;
        }

        /// <summary>
        /// Current0d75mA gives 0, the same value as unhandled inputs.
        /// </summary>
        public static int ToPwmCurrent(this PwmCurrent pwmCurrent)
        {
            switch (pwmCurrent)
            {
                case PwmCurrent.Current2mA:
                    return 2;
                case PwmCurrent.Current1mA:
                    return 1;
                case PwmCurrent.Current0d75mA:
                    return 0;
            }
            return 0;
        }

        /// <summary>
        /// 将 DrvPxN 的值变为寄存器用的位值。
        /// </summary>
        public static int ToPx_BitEnable<T>(MicronPort port, IEnumerable<MicronPin> pins, Predicate<T> functionEnable) where T : MicronPin
        {
            var bitEnable = 0x00;
            foreach (var pin in pins)
            {
                var scan = (T)pin;
                // Only pins on the given port that pass functionEnable set a bit, at the pin's
                // Feet position. Every pin is cast to T first, so a non-T pin throws even when it
                // sits on another port.
                if (pin.Port == port && functionEnable(scan))
                {
                    bitEnable |= 1 << pin.Feet;
                }
            }
            return bitEnable;
        }


        /// <summary>
        /// Maps 0-9 to 0-9 and uppercase A-Z to 10-35. Anything else, lowercase letters included,
        /// gives 63, the largest 6-bit value.
        /// </summary>
        private static int GetCharNum(char ch)
        {
            if ('0' <= ch && ch <= '9')
            {
                return ch - '0';
            }
            if ('A' <= ch && ch <= 'Z')
            {
                return ch - 'A' + 10;
            }
            return 63;
        }
    }
}
