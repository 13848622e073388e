using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    /// <summary>
    /// Class NY7SpecialUsage
    /// </summary>
    internal class NY7SpecialUsage : SpecialUsage
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="NY7SpecialUsage" /> class from being created.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="displayName">Display name.</param>
        private NY7SpecialUsage(string name, string displayName = "")
            : base(name)
        {
            // The text falls back to the name when no display name is given, so a null or empty
            // display name never reaches the user.
            this.Text = name;
            if (!string.IsNullOrEmpty(displayName))
            {
                // The SPI pins pass a display name, so all four pins of one port show the same
                // port text, such as SPI1.
                this.Text = displayName;
            }
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; private set; }

        /// <summary>
        /// The _ DIRECT_INPUT
        /// </summary>
        public static NY7SpecialUsage DIRECT_INPUT = new NY7SpecialUsage("Direct Input");
        /// <summary>
        /// The DIREC t_ OUTPUT
        /// </summary>
        public static NY7SpecialUsage DIRECT_OUTPUT = new NY7SpecialUsage("Direct Output");
        /// <summary>
        /// The MATRI x_ INPUT
        /// </summary>
        public static NY7SpecialUsage MATRIX_INPUT = new NY7SpecialUsage("Matrix Input");
        /// <summary>
        /// The MATRI x_ OUTPUT
        /// </summary>
        public static NY7SpecialUsage MATRIX_OUTPUT = new NY7SpecialUsage("Matrix Output");
        /// <summary>
        /// The RESET
        /// </summary>
        public static NY7SpecialUsage RESET = new NY7SpecialUsage("Reset");
        /// <summary>
        /// IR Transmitter.
        /// </summary>
        public static NY7SpecialUsage IR_TX = new NY7SpecialUsage("IR TX");
        /// <summary>
        /// IR Receiver.
        /// </summary>
        public static NY7SpecialUsage IR_RX = new NY7SpecialUsage("IR RX");

        /// <summary>
        /// Oscillator
        /// </summary>
        public static NY7SpecialUsage OSCILLATOR = new NY7SpecialUsage("Oscillator");

        /// <summary>
        /// SPI port 1 CSB.
        /// </summary>
        public static NY7SpecialUsage SPI1_CSB = new NY7SpecialUsage("SPI1_CSB", "SPI1");

        /// <summary>
        /// SPI port 1 CLK.
        /// </summary>
        public static NY7SpecialUsage SPI1_CLK = new NY7SpecialUsage("SPI1_CLK", "SPI1");
        /// <summary>
        /// SPI port 1 DATA0.
        /// </summary>
        public static NY7SpecialUsage SPI1_DATA0 = new NY7SpecialUsage("SPI1_DATA0", "SPI1");
        /// <summary>
        /// SPI port 1 DATA1.
        /// </summary>
        public static NY7SpecialUsage SPI1_DATA1 = new NY7SpecialUsage("SPI1_DATA1", "SPI1");

        /// <summary>
        /// SPI port 2 CSB.
        /// </summary>
        public static NY7SpecialUsage SPI2_CSB = new NY7SpecialUsage("SPI2_CSB", "SPI2");

        /// <summary>
        /// SPI port 2 CLK.
        /// </summary>
        public static NY7SpecialUsage SPI2_CLK = new NY7SpecialUsage("SPI2_CLK", "SPI2");
        /// <summary>
        /// SPI port 2 DATA0.
        /// </summary>
        public static NY7SpecialUsage SPI2_DATA0 = new NY7SpecialUsage("SPI2_DATA0", "SPI2");
        /// <summary>
        /// SPI port 2 DATA1.
        /// </summary>
        public static NY7SpecialUsage SPI2_DATA1 = new NY7SpecialUsage("SPI2_DATA1", "SPI2");

        /// <summary>
        /// Serial RX DATA
        /// </summary>
        public static NY7SpecialUsage SC_SPI_DATA = new NY7SpecialUsage("Serial RX Data");

        /// <summary>
        /// Serial RX Clock
        /// </summary>
        public static NY7SpecialUsage SC_SPI_CLOCK = new NY7SpecialUsage("Serial RX Clock");

        /// <summary>
        /// Serial RX Data
        /// </summary>
        public static NY7SpecialUsage SC_IR_DATA = new NY7SpecialUsage("Serial RX Data");

        /// <summary>
        /// QFID RX
        /// </summary>
        public static NY7SpecialUsage QFID_RX = new NY7SpecialUsage("QFID RX");

        /// <summary>
        /// QFID TX
        /// </summary>
        public static NY7SpecialUsage QFID_TX = new NY7SpecialUsage("QFID TX");

        /// <summary>
        /// QFID TX GPIO
        /// </summary>
        public static NY7SpecialUsage QFID_TX_GPIO = new NY7SpecialUsage("QFID TX");

        /// <summary>
        /// QFID EN
        /// </summary>
        public static NY7SpecialUsage QFID_EN = new NY7SpecialUsage("QFID EN");

        /// <summary>
        /// QFID Slow
        /// </summary>
        public static NY7SpecialUsage QFID_SLOW = new NY7SpecialUsage("QFID Slow");

        /// <summary>
        /// RFC_CX
        /// </summary>
        public static NY7SpecialUsage RFC_CX = new NY7SpecialUsage("RFC CX");

        /// <summary>
        /// RFC_RR
        /// </summary>
        public static NY7SpecialUsage RFC_RR = new NY7SpecialUsage("RFC RR");

        /// <summary>
        /// RFC_RS
        /// </summary>
        public static NY7SpecialUsage RFC_RS = new NY7SpecialUsage("RFC RS");
    }

    /// <summary>
    /// Class NY7SpecialUsageHelper
    /// </summary>
    internal static class NY7SpecialUsageHelper
    {
        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <param name="usage">The usage.</param>
        /// <returns>System.String.</returns>
        public static string GetText(this SpecialUsage usage)
        {
            // Usages that are not NY7SpecialUsage have no Text and fall back to their ToString.
            if (usage is NY7SpecialUsage)
            {
                return (usage as NY7SpecialUsage).Text;
            }

            return usage.ToString();
        }
    }
}
