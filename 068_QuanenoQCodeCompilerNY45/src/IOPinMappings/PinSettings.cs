/*
 * Supplies default PinIOSetting objects for NY4 and NY5 chips: plain inputs, plain outputs, matrix
 * inputs and outputs, and the mode for pins reserved for a special usage. Each property builds a
 * new object on every read. Callers can therefore change the result, as the I/O setting classes do
 * with Mode, without touching later defaults. The two families differ in the plain output mode,
 * OpenDrain versus Cmos, and NY5 also handles OSCILLATOR.
 */
namespace Quaneno.QCode.Compiler.NY45.IOPinMappings
{
    using Quaneno.Core;
    using Quaneno.QCode;

    internal static class PinSettingsNY4
    {
        public static PinIOSetting ForInputPin
        {
            get
            {
                // Output-related fields other than OutputInitState keep the constructor defaults,
                // for example OutputBusyLow stays true.
                PinIOSetting setting = new PinIOSetting()
                {
                    Mode = PinMode.Input,
                    InputMode = PinInputMode.Bare,
                    OutputInitState = OutputInitial.Low,
                };
                return setting;
            }
        }

        public static PinIOSetting ForOutputPin
        {
            get
            {
                // OpenDrain is the same mode NY45IoPinSetting forces on NY4A user outputs that
                // leave OutputMode unset.
                PinIOSetting setting = new PinIOSetting()
                {
                    Mode = PinMode.Output,
                    OutputMode = PinOutputMode.OpenDrain,
                    OutputInitState = OutputInitial.Low,
                    OutputBusyLow = true,
                };
                return setting;
            }
        }

        public static PinIOSetting ForMatrixInput
        {
            get
            {
                // Pull-up input for matrix scan lines; fields not named here keep the constructor
                // defaults.
                PinIOSetting setting = new PinIOSetting()
                {
                    Mode = PinMode.Input,
                    InputMode = PinInputMode.PullUpResist,
                };
                return setting;
            }
        }

        public static PinIOSetting ForMatrixOutput
        {
            get
            {
                // Unlike the NY5 version, this also sets InputMode to Bare explicitly.
                PinIOSetting setting = new PinIOSetting()
                {
                    Mode = PinMode.Output,
                    InputMode = PinInputMode.Bare,
                    OutputMode = PinOutputMode.PushPull,
                    OutputInitState = OutputInitial.Low,
                };
                return setting;
            }
        }

        /// <summary>
        /// Returns a settings object with only Mode set for a recognised usage. It returns null for
        /// any other usage, including OSCILLATOR, which only the NY5 version handles.
        /// </summary>
        public static PinIOSetting GetFor(SpecialUsage usage)
        {
            if (usage == NY45SpecialUsage.IR_RX)
            {
                return new PinIOSetting() { Mode = PinMode.RemoteRx };
            }

            if (usage == NY45SpecialUsage.IR_TX)
            {
                return new PinIOSetting() { Mode = PinMode.RemoteTx };
            }

            if (usage == NY45SpecialUsage.RESET)
            {
                return new PinIOSetting() { Mode = PinMode.VPP };
            }

            if (usage == NY45SpecialUsage.SC_IR_DATA)
            {
                return new PinIOSetting() { Mode = PinMode.SCRemote };
            }

            if (usage == NY45SpecialUsage.SC_SPI_CLOCK)
            {
                return new PinIOSetting() { Mode = PinMode.SCSPIClock };
            }

            if (usage == NY45SpecialUsage.SC_SPI_DATA)
            {
                return new PinIOSetting() { Mode = PinMode.SCSPIData };
            }

            return null;
        }
    }

    internal static class PinSettingsNY5
    {
        public static PinIOSetting ForInputPin
        {
            get
            {
                PinIOSetting setting = new PinIOSetting()
                {
                    Mode = PinMode.Input,
                    InputMode = PinInputMode.Bare,
                    OutputInitState = OutputInitial.Low,
                };
                return setting;
            }
        }

        public static PinIOSetting ForOutputPin
        {
            get
            {
                // Cmos here, rather than the OpenDrain used for NY4.
                PinIOSetting setting = new PinIOSetting()
                {
                    Mode = PinMode.Output,
                    OutputMode = PinOutputMode.Cmos,
                    OutputInitState = OutputInitial.Low,
                    OutputBusyLow = true,
                };
                return setting;
            }
        }

        public static PinIOSetting ForMatrixInput
        {
            get
            {
                PinIOSetting setting = new PinIOSetting()
                {
                    Mode = PinMode.Input,
                    InputMode = PinInputMode.PullUpResist,
                };
                return setting;
            }
        }

        public static PinIOSetting ForMatrixOutput
        {
            get
            {
                PinIOSetting setting = new PinIOSetting()
                {
                    Mode = PinMode.Output,
                    OutputMode = PinOutputMode.PushPull,
                    OutputInitState = OutputInitial.Low,
                };
                return setting;
            }
        }

        /// <summary>
        /// Same mapping as the NY4 version plus OSCILLATOR to CRC; unlisted usages give null, so
        /// callers must check the result.
        /// </summary>
        public static PinIOSetting GetFor(SpecialUsage usage)
        {
            if (usage == NY45SpecialUsage.IR_RX)
            {
                return new PinIOSetting() { Mode = PinMode.RemoteRx };
            }

            if (usage == NY45SpecialUsage.IR_TX)
            {
                return new PinIOSetting() { Mode = PinMode.RemoteTx };
            }

            if (usage == NY45SpecialUsage.RESET)
            {
                return new PinIOSetting() { Mode = PinMode.VPP };
            }

            if (usage == NY45SpecialUsage.OSCILLATOR)
            {
                return new PinIOSetting() { Mode = PinMode.CRC };
            }

            if (usage == NY45SpecialUsage.SC_IR_DATA)
            {
                return new PinIOSetting() { Mode = PinMode.SCRemote };
            }

            if (usage == NY45SpecialUsage.SC_SPI_CLOCK)
            {
                return new PinIOSetting() { Mode = PinMode.SCSPIClock };
            }

            if (usage == NY45SpecialUsage.SC_SPI_DATA)
            {
                return new PinIOSetting() { Mode = PinMode.SCSPIData };
            }

            return null;
        }
    }
}
