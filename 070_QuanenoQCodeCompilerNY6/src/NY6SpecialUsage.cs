/*
 * Defines the NY6 special pin usages as static SpecialUsage instances that each carry a display
 * text. It also adds an extension that reads that text from any SpecialUsage, and a Register type
 * compared by case-insensitive name. Display text is fixed at construction, and only the SPI
 * entries show a text different from their name.
 */
#region using

using System;

using Quaneno.QCode;
using Quaneno.Core;

#endregion

namespace Quaneno.QCode.Compiler.NY6
{
    class NY6SpecialUsage : SpecialUsage
    {
        /// <summary>
        /// Text starts as the name and is replaced only by a non-empty displayName; for SPI_CLK the
        /// base class keeps the name "SPI_CLK" while Text becomes "SPI".
        /// </summary>
        private NY6SpecialUsage(string name, string displayName = "")
            : base(name)
        {
            Text = name;
            if (!string.IsNullOrEmpty(displayName))
            {
                Text = displayName;
            }
        }

        public string Text
        {
            get;
            private set;
        }

        /// <summary>
        /// Entries that pass an empty displayName show their own name as Text.
        /// </summary>
        public static SpecialUsage DIRECT_INPUT = new NY6SpecialUsage("Direct Input" , displayName:"");
        public static SpecialUsage DIRECT_OUTPUT = new NY6SpecialUsage("Direct Output", displayName: "");
        public static SpecialUsage MATRIX_INPUT = new NY6SpecialUsage("Matrix Input", displayName: "");
        public static SpecialUsage MATRIX_OUTPUT = new NY6SpecialUsage("Matrix Output", displayName: "");
        public static SpecialUsage RESET = new NY6SpecialUsage("Reset", displayName: "");

        public static SpecialUsage IR_TX = new NY6SpecialUsage("IR TX", displayName: "");
        public static SpecialUsage IR_RX = new NY6SpecialUsage("IR RX", displayName: "");
        public static SpecialUsage OSCILLATOR = new NY6SpecialUsage("Oscillator", displayName: "");
        /// <summary>
        /// The four SPI entries keep distinct names but share the Text "SPI", so GetText cannot
        /// tell them apart.
        /// </summary>
        public static SpecialUsage SPI_CSB = new NY6SpecialUsage("SPI_CSB", displayName: "SPI");
        public static SpecialUsage SPI_CLK = new NY6SpecialUsage("SPI_CLK", displayName: "SPI");
        public static SpecialUsage SPI_DATA0 = new NY6SpecialUsage("spi_data0", displayName: "SPI");
        public static SpecialUsage SPI_DATA1 = new NY6SpecialUsage("spi_data1", displayName: "SPI");

        public static SpecialUsage SC_SPI_DATA = new NY6SpecialUsage("Serial RX Data", displayName: "");
        public static SpecialUsage SC_SPI_CLOCK = new NY6SpecialUsage("Serial RX Clock", displayName: "");
        public static SpecialUsage SC_IR_DATA = new NY6SpecialUsage("Serial RX Data", displayName: "");
        public static SpecialUsage COMPARATOR_PLUS = new NY6SpecialUsage("Comparator+", displayName: "");
        public static SpecialUsage COMPARATOR_MINUS = new NY6SpecialUsage("Comparator-", displayName: "");
        public static SpecialUsage RFC_CX = new NY6SpecialUsage("RFC CX", displayName: "");
        public static SpecialUsage RFC_RR = new NY6SpecialUsage("RFC RR", displayName: "");
        public static SpecialUsage RFC_RS = new NY6SpecialUsage("RFC RS", displayName: "");
    }

    static class NY6SpecialUsageHelper
    {
        /// <summary>
        /// Usages built by other code have no Text property, so they fall back to ToString.
        /// </summary>
        public static string GetText(this SpecialUsage usage)
        {
            if (usage is NY6SpecialUsage)
            {
                return ((NY6SpecialUsage)usage).Text;
            }
            return usage.ToString();
        }
    }

    /// <summary>
    /// Equality is by name ignoring case, and the hash code uses the lower-cased name to match.
    /// </summary>
    internal class Register
    {
        /// <summary>
        /// Parser reads this flag to pick which registers go into the per-page user RAM map.
        /// </summary>
        internal bool IsUserRegister
        {
            get;
            set;
        }

        public string Name
        {
            get;
            internal set;
        }

        public int Address
        {
            get;
            internal set;
        }
        public int Page
        {
            get;
            internal set;
        }


        /// <summary>
        /// Name starts empty rather than null, so Equals and GetHashCode can lower-case it on a
        /// fresh instance.
        /// </summary>
        public Register()
        {
            IsUserRegister = false;
            Name = "";
        }

        /// <summary>
        /// A null or non-Register argument is unequal; otherwise only the names are compared, so
        /// Address and Page play no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Register))
            {
                return false;
            }

            var reg = (Register)obj;
            return Name.ToLower().Equals(reg.Name.ToLower());
        }

        public override int GetHashCode()
        {
            // Two names differing only in case are equal here and hash the same, as Equals requires.
            return Name.ToLower().GetHashCode();
        }
    }
}
