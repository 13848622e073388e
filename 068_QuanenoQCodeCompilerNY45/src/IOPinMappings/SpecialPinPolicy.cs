/*
 * Chooses default pins for special usages per chip series. The factory maps a mask ROM body's
 * series to one of six policies. Each policy answers DefaultPinFor with a fixed port and pin for
 * IR receive, IR transmit and reset, plus the oscillator on NY5 chips, and returns null for
 * anything else. The useTxReset flag reaches only the NY5 policies, where it moves reset off the
 * IR transmit pin.
 */
namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    using Quaneno.Core;
    using Quaneno.QCode;

    internal static class SpecialPinPolicyFactory
    {
        /// <summary>
        /// Maps each chip series (broad or specific, as the bodies carry it) to its special-pin layout; unlisted series get null, so callers
        /// must handle that case.
        /// </summary>
        public static ISpecialPinPolicy GetBy(IMaskRom body, bool useTxReset = false)
        {
            // Several broad and specific series names share one policy; for example, NY42 and
            // NY4CU use the NY4B layout.
            switch (body.Series)
            {
                case ChipSeries.NY4A:
                case ChipSeries.NY4AU:
                case ChipSeries.NY4AA:
                case ChipSeries.NY4AB:
                    // NY4 policies take no reset option, so useTxReset is ignored for these
                    // series.
                    return new NY4ASpecialPinPolicy();

                case ChipSeries.NY4B:
                case ChipSeries.NY4BU:
                case ChipSeries.NY42:
                case ChipSeries.NY4CU:
                case ChipSeries.NY4BA:
                case ChipSeries.NY4BB:
                case ChipSeries.NY4BC:
                    return new NY4BSpecialPinPolicy();

                case ChipSeries.NY5A:
                case ChipSeries.NY5AU:
                case ChipSeries.NY5AS:
                case ChipSeries.NY5AA:
                case ChipSeries.NY5AB:
                case ChipSeries.NY5AC:
                    return new NY5ASpecialPinPolicy(useTxReset);

                case ChipSeries.NY5B:
                case ChipSeries.NY5BU:
                case ChipSeries.NY5BS:
                case ChipSeries.NY5BA:
                case ChipSeries.NY5BB:
                case ChipSeries.NY5BC:
                    return new NY5BSpecialPinPolicy(useTxReset);

                case ChipSeries.NY5C:
                case ChipSeries.NY5CU:
                case ChipSeries.NY5S:
                case ChipSeries.NY5CA:
                case ChipSeries.NY5CB:
                case ChipSeries.NY5CC:
                    return new NY5CSpecialPinPolicy(useTxReset);

                case ChipSeries.NY5C2:
                case ChipSeries.NY5CU2:
                case ChipSeries.NY5S2:
                case ChipSeries.NY5CA_2:
                case ChipSeries.NY5CB_2:
                    return new NY5C2SpecialPinPolicy(useTxReset);

                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// NY4A places IR receive, IR transmit and reset on P0 pins 1, 2 and 3, and has no oscillator
    /// default.
    /// </summary>
    internal class NY4ASpecialPinPolicy : ISpecialPinPolicy
    {
        public PinName DefaultPinFor(SpecialUsage usage)
        {
            if (usage == NY45SpecialUsage.IR_RX)
            {
                return PinName.Get(MicronPort.P0, 1);
            }
            else if (usage == NY45SpecialUsage.IR_TX)
            {
                return PinName.Get(MicronPort.P0, 2);
            }
            else if (usage == NY45SpecialUsage.RESET)
            {
                return PinName.Get(MicronPort.P0, 3);
            }

            // Any other usage, OSCILLATOR included, has no default pin here.
            return null;
        }
    }

    /// <summary>
    /// Same layout as NY4A, moved to port P1.
    /// </summary>
    internal class NY4BSpecialPinPolicy : ISpecialPinPolicy
    {
        public PinName DefaultPinFor(SpecialUsage usage)
        {
            if (usage == NY45SpecialUsage.IR_RX)
            {
                return PinName.Get(MicronPort.P1, 1);
            }
            else if (usage == NY45SpecialUsage.IR_TX)
            {
                return PinName.Get(MicronPort.P1, 2);
            }
            else if (usage == NY45SpecialUsage.RESET)
            {
                return PinName.Get(MicronPort.P1, 3);
            }

            return null;
        }
    }

    internal class NY5ASpecialPinPolicy : ISpecialPinPolicy
    {
        /// <summary>
        /// Set at construction; decides which pin RESET maps to.
        /// </summary>
        private bool txReset;

        public NY5ASpecialPinPolicy(bool enableTxReset)
        {
            this.txReset = enableTxReset;
        }

        public PinName DefaultPinFor(SpecialUsage usage)
        {
            if (usage == NY45SpecialUsage.IR_RX)
            {
                return PinName.Get(MicronPort.P1, 1);
            }
            else if (usage == NY45SpecialUsage.IR_TX)
            {
                return PinName.Get(MicronPort.P1, 0);
            }
            else if (usage == NY45SpecialUsage.RESET)
            {
                // Without txReset, reset shares P1.0 with IR transmit; with it, reset moves to
                // P0.0.
                if (txReset)
                {
                    return PinName.Get(MicronPort.P0, 0);
                }
                else
                {
                    return PinName.Get(MicronPort.P1, 0);
                }
            }
            else if (usage == NY45SpecialUsage.OSCILLATOR)
            {
                // The oscillator default is pin 3 on the same port as the IR pins.
                return PinName.Get(MicronPort.P1, 3);
            }

            return null;
        }
    }

    /// <summary>
    /// Same pattern as NY5A on port P3, with txReset moving reset to P2.0.
    /// </summary>
    internal class NY5BSpecialPinPolicy : ISpecialPinPolicy
    {
        private bool txReset;

        public NY5BSpecialPinPolicy(bool enableTxReset)
        {
            this.txReset = enableTxReset;
        }

        public PinName DefaultPinFor(SpecialUsage usage)
        {
            if (usage == NY45SpecialUsage.IR_RX)
            {
                return PinName.Get(MicronPort.P3, 1);
            }
            else if (usage == NY45SpecialUsage.IR_TX)
            {
                return PinName.Get(MicronPort.P3, 0);
            }
            else if (usage == NY45SpecialUsage.RESET)
            {
                // For example, useTxReset true gives RESET at P2.0, and false gives P3.0, the
                // IR_TX pin.
                if (txReset)
                {
                    return PinName.Get(MicronPort.P2, 0);
                }
                else
                {
                    return PinName.Get(MicronPort.P3, 0);
                }
            }
            else if (usage == NY45SpecialUsage.OSCILLATOR)
            {
                return PinName.Get(MicronPort.P3, 3);
            }

            return null;
        }
    }

    /// <summary>
    /// Same pattern on port P4, with txReset moving reset to P3.0.
    /// </summary>
    internal class NY5CSpecialPinPolicy : ISpecialPinPolicy
    {
        private bool txReset;

        public NY5CSpecialPinPolicy(bool enableTxReset)
        {
            this.txReset = enableTxReset;
        }

        public PinName DefaultPinFor(SpecialUsage usage)
        {
            if (usage == NY45SpecialUsage.IR_RX)
            {
                return PinName.Get(MicronPort.P4, 1);
            }
            else if (usage == NY45SpecialUsage.IR_TX)
            {
                return PinName.Get(MicronPort.P4, 0);
            }
            else if (usage == NY45SpecialUsage.RESET)
            {
                if (txReset)
                {
                    return PinName.Get(MicronPort.P3, 0);
                }
                else
                {
                    return PinName.Get(MicronPort.P4, 0);
                }
            }
            else if (usage == NY45SpecialUsage.OSCILLATOR)
            {
                return PinName.Get(MicronPort.P4, 3);
            }

            return null;
        }
    }

    /// <summary>
    /// Same pattern on port P5, with txReset moving reset to P4.0.
    /// </summary>
    internal class NY5C2SpecialPinPolicy : ISpecialPinPolicy
    {
        private bool txReset;

        public NY5C2SpecialPinPolicy(bool enableTxReset)
        {
            this.txReset = enableTxReset;
        }

        public PinName DefaultPinFor(SpecialUsage usage)
        {
            if (usage == NY45SpecialUsage.IR_RX)
            {
                return PinName.Get(MicronPort.P5, 1);
            }
            else if (usage == NY45SpecialUsage.IR_TX)
            {
                return PinName.Get(MicronPort.P5, 0);
            }
            else if (usage == NY45SpecialUsage.RESET)
            {
                if (txReset)
                {
                    return PinName.Get(MicronPort.P4, 0);
                }
                else
                {
                    return PinName.Get(MicronPort.P5, 0);
                }
            }
            else if (usage == NY45SpecialUsage.OSCILLATOR)
            {
                return PinName.Get(MicronPort.P5, 3);
            }

            // Null also covers SC_IR_DATA and the SC_SPI usages, which have no default pin in any
            // policy.
            return null;
        }
    }
}
