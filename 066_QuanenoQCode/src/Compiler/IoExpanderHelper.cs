/*
 * Describes the four I/O expanders by their ports. Expander n owns a pair of Mc.MicronPort values:
 * a first port (P0M, P2M, P4M, EXPC_P0M) and a second port (P1M, P3M, P5M, EXPC_P1M).
 * GetExpanderPorts and GetExpanderSwId translate between expander id and port, and
 * ConvertExpPxMToPort maps the expN_p0m/expN_p1m system variable names onto the same ports. The
 * pin checks encode what each port can do: feet 0 to 4 of a first port support hardware PWM and
 * pull-low, while feet 0 to 3 of a second port support pull-low only.
 */
using System.Collections.Generic;
using Mc = Quaneno.Core;
namespace Quaneno.QCode.Compiler
{
    static class IoExpanderHelper
    {
        /// <summary>
        /// Matches the ids 0 to 3 that GetExpanderPorts and GetExpanderSwId recognize.
        /// </summary>
        public const int MAX_IO_EXPANDER = 4;

        public static bool IsExpanderPort(this Mc.MicronPort port)
        {
            switch (port)
            {
                case Mc.MicronPort.P0M:
                case Mc.MicronPort.P1M:
                case Mc.MicronPort.P2M:
                case Mc.MicronPort.P3M:
                case Mc.MicronPort.P4M:
                case Mc.MicronPort.P5M:
                case Mc.MicronPort.EXPC_P0M:
                case Mc.MicronPort.EXPC_P1M:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsExpanderPin(this PinName pin)
        {
            // Feet must lie in 0 to 5, giving six pins per port; for example P1M with feet 6 is
            // not an expander pin.
            return IsExpanderPort(pin.Port) && pin.Feet >= 0 && pin.Feet < 6;
        }

        public static bool IsExpanderPin(Mc.MicronPort port, int feet)
        {
            return IsExpanderPort(port);
        }

        public static bool IsExpanderPort(this Operand op)
        {
            // && short-circuits, so PortValue is read only when the operand really is a PORT, and
            // any other operand gives false.
            return op.Type == SymbolType.PORT && IsExpanderPort(op.PortValue);
        }

        public static bool IsExpanderPin(this Operand op)
        {
            // Same pattern for pins: PinValue is read only for PIN operands, and then both the
            // port and the feet range are checked.
            return op.Type == SymbolType.PIN && IsExpanderPin(op.PinValue);
        }

        /// <summary>
        /// Unknown ids give an empty sequence instead of throwing. The first element is the
        /// expander's first port.
        /// </summary>
        public static IEnumerable<Mc.MicronPort> GetExpanderPorts(int exp_id)
        {
            switch (exp_id)
            {
                case 0:
                    return new Mc.MicronPort[]{Mc.MicronPort.P0M,Mc.MicronPort.P1M};
                case 1:
                    return new Mc.MicronPort[]{Mc.MicronPort.P2M,Mc.MicronPort.P3M};
                case 2:
                    return new Mc.MicronPort[]{Mc.MicronPort.P4M,Mc.MicronPort.P5M};
                case 3:
                    return new Mc.MicronPort[]{Mc.MicronPort.EXPC_P0M,Mc.MicronPort.EXPC_P1M};
                default:
                    return new Mc.MicronPort[]{};
            }
        }

        public static bool PinSupportsHwPwm(PinName pin)
        {
            switch (pin.Port)
            {
                case Mc.MicronPort.P0M:
                case Mc.MicronPort.P2M:
                case Mc.MicronPort.P4M:
                case Mc.MicronPort.EXPC_P0M:
                    return pin.Feet >= 0 && pin.Feet <= 4;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Inverse of GetExpanderPorts; for example P3M gives 1. Unlike GetExpanderPorts, it throws
        /// ArgumentException for a non-expander port.
        /// </summary>
        public static int GetExpanderSwId(Mc.MicronPort port)
        {
            switch (port)
            {
                case Mc.MicronPort.P0M:
                case Mc.MicronPort.P1M:
                    return 0;
                case Mc.MicronPort.P2M:
                case Mc.MicronPort.P3M:
                    return 1;
                case Mc.MicronPort.P4M:
                case Mc.MicronPort.P5M:
                    return 2;
                case Mc.MicronPort.EXPC_P0M:
                case Mc.MicronPort.EXPC_P1M:
                    return 3;
                default:
                    throw new System.ArgumentException("not io expander port");
            }

        }

        /// <summary>
        /// First ports allow feet 0 to 4 and second ports allow feet 0 to 3, so P5M with feet 4
        /// gives false while P4M with feet 4 gives true.
        /// </summary>
        public static bool PinSupportsPullLow(PinName pin)
        {
            switch (pin.Port)
            {
                case Mc.MicronPort.P0M:
                case Mc.MicronPort.P2M:
                case Mc.MicronPort.P4M:
                case Mc.MicronPort.EXPC_P0M:
                    return pin.Feet >= 0 && pin.Feet <= 4;
                case Mc.MicronPort.P1M:
                case Mc.MicronPort.P3M:
                case Mc.MicronPort.P5M:
                case Mc.MicronPort.EXPC_P1M:
                    return pin.Feet >= 0 && pin.Feet <= 3;
                default:
                    return false;
            }
        }

        public static Mc.MicronPort ConvertExpPxMToPort(this string sysvar_name)
        {
            // Matching is case-insensitive through ToLower, and the expander number in the name
            // selects the port pair; for example exp1_p0m gives P2M. Any other name throws.
            switch(sysvar_name.ToLower())
            {
                case "exp0_p0m": return Mc.MicronPort.P0M;
                case "exp0_p1m": return Mc.MicronPort.P1M;
                case "exp1_p0m": return Mc.MicronPort.P2M;
                case "exp1_p1m": return Mc.MicronPort.P3M;
                case "exp2_p0m": return Mc.MicronPort.P4M;
                case "exp2_p1m": return Mc.MicronPort.P5M;
                case "exp3_p0m": return Mc.MicronPort.EXPC_P0M;
                case "exp3_p1m": return Mc.MicronPort.EXPC_P1M;
                default:
                    throw new System.ArgumentException("not io expander pxm sysvar");
            }
        }

        public static int GetHwPwmChannel(PinName pin)
        {
            // Only IsExpanderPin is checked here, so an expander pin with feet 5 passes this test
            // and then throws from the default branch.
            if (!IsExpanderPin(pin)) throw new System.ArgumentException("not io expander pin");
            // Feet map to channels out of order: feet 0 gives 1, 1 gives 4, 2 gives 3, 3 gives 2,
            // and 4 gives 0.
            switch (pin.Feet)
            {
                case 0:
                    return 1;
                case 1:
                    return 4;
                case 2:
                    return 3;
                case 3:
                    return 2;
                case 4:
                    return 0;
                default:
                    throw new System.ArgumentException("not support hw pwm");
            }
        }
    }
}
