
/*
 * Defines the named special pin usages of this target and the text shown for each. Each constant
 * is built once through the private constructor. Its Text is the display name when one is given
 * and the name otherwise. The GetText extension reads that Text and falls back to ToString for
 * usages of other types.
 */
namespace Quaneno.QCode.Compiler.IxbeZo
{
    internal class IxbeZoSpecialUsage : SpecialUsage
    {
        public string Text
        {
            get; private set;
        }

        /// <summary>
        /// An empty display name means Text equals the name, so these show "Direct Input", "Reset"
        /// and so on.
        /// </summary>
        public static SpecialUsage DIRECT_INPUT = new IxbeZoSpecialUsage("Direct Input", "");
        public static SpecialUsage DIRECT_OUTPUT = new IxbeZoSpecialUsage("Direct Output", "");
        public static SpecialUsage MATRIX_INPUT = new IxbeZoSpecialUsage("Matrix Input", "");
        public static SpecialUsage MATRIX_OUTPUT = new IxbeZoSpecialUsage("Matrix Output", "");
        public static SpecialUsage RESET = new IxbeZoSpecialUsage("Reset", "");
        public static SpecialUsage IR_TX = new IxbeZoSpecialUsage("IR TX", "");
        public static SpecialUsage IR_RX = new IxbeZoSpecialUsage("IR RX", "");
        /// <summary>
        /// All four SPI usages share the display text "SPI" while keeping distinct names, so
        /// GetText cannot tell them apart.
        /// </summary>
        public static SpecialUsage SPI_CSB = new IxbeZoSpecialUsage("SPI_CSB", "SPI");
        public static SpecialUsage SPI_CLK = new IxbeZoSpecialUsage("SPI_CLK", "SPI");
        public static SpecialUsage SPI_DATA0 = new IxbeZoSpecialUsage("spi_data0", "SPI");
        public static SpecialUsage SPI_DATA1 = new IxbeZoSpecialUsage("spi_data1", "SPI");
        /// <summary>
        /// SC_SPI_DATA and SC_IR_DATA are built with the same name and text, so GetText returns the
        /// same string for both.
        /// </summary>
        public static SpecialUsage SC_SPI_DATA = new IxbeZoSpecialUsage("Serial RX Data", "");
        public static SpecialUsage SC_SPI_CLOCK = new IxbeZoSpecialUsage("Serial RX Clock", "");
        public static SpecialUsage SC_IR_DATA = new IxbeZoSpecialUsage("Serial RX Data", "");
        public static SpecialUsage I2C_DATA = new IxbeZoSpecialUsage("I2C Data", "");
        public static SpecialUsage I2C_CLOCK = new IxbeZoSpecialUsage("I2C Clock", "");
        public static SpecialUsage UART_RX = new IxbeZoSpecialUsage("UART RX", "");
        public static SpecialUsage UART_TX = new IxbeZoSpecialUsage("UART TX", "");
        public static SpecialUsage RFC_CX = new IxbeZoSpecialUsage("RFC CX", "");
        public static SpecialUsage RFC_RR = new IxbeZoSpecialUsage("RFC RR", "");
        public static SpecialUsage RFC_RS = new IxbeZoSpecialUsage("RFC RS", "");
        public static SpecialUsage QFID_EN = new IxbeZoSpecialUsage("QFID EN", "");
        public static SpecialUsage QFID_RX = new IxbeZoSpecialUsage("QFID RX", "");
        public static SpecialUsage QFID_TX = new IxbeZoSpecialUsage("QFID TX", "");
        public static SpecialUsage QFID_SLOW = new IxbeZoSpecialUsage("QFID Slow", "");
        public static SpecialUsage IOEXP_SDA = new IxbeZoSpecialUsage("I/O Expander SDA", "");
        public static SpecialUsage IOEXP_SCL = new IxbeZoSpecialUsage("I/O Expander SCL", "");

        private IxbeZoSpecialUsage(string name, string displayName = "")
            : base(name)
        {
            // Text starts as the name and is replaced only by a non-empty display name; a null
            // display name is treated like an empty one.
            Text = name;

            if (!string.IsNullOrEmpty(displayName))
            {
                Text = displayName;
            }
        }
    }

    internal static class IxbeZoSpecialUsageHelper
    {
        /// <summary>
        /// Works as an extension on any SpecialUsage; for other subclasses the result depends on
        /// their ToString.
        /// </summary>
        public static string GetText(this SpecialUsage usage)
        {
            if (usage is IxbeZoSpecialUsage)
            {
                return ((IxbeZoSpecialUsage)usage).Text;
            }

            return usage.ToString();
        }
    }
}
