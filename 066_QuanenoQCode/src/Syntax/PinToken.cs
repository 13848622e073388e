/*
 * Parses a pin name such as "PA.3", "pa3" or "exp1_p2.5" into a MicronPort and a pin number, which
 * it exposes as the keyword Name and Bit. Pin tokens always count as reserved.
 */
using System;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Debug = System.Diagnostics.Debug;
using Trace = System.Diagnostics.Trace;

namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// Represents an I/O pin name.
    /// </summary>
    public sealed class PinToken : Token, IKeywordBitToken, IKeywordToken
    {
        /// <summary>
        /// Unnamed groups are numbered before named ones, so groups 1 and 2 hold the ordinary port
        /// and pin, and groups 3 and 4 hold the expansion port and pin.
        /// </summary>
        private static readonly Regex regex = new Regex(@"^(?<ORD>(p[a-h])\.?(\d+))|(?<EXP>(exp\d+_p\d+)\.(\d+))$", RegexOptions.IgnoreCase);

        #region Constructor

        public PinToken(string text, Location location)
            : base(text, location) {
            text = text.ToLower();
            var m = regex.Match(text);
            if (m.Success) {
                if (m.Groups["ORD"].Success) {
                    // Enum.Parse throws when the matched text is not a MicronPort name. When
                    // nothing matches at all, Port and Feet keep their default values.
                    this.Port = (MicronPort)Enum.Parse(typeof(MicronPort), m.Groups[1].Value, true);
                    this.Feet = int.Parse(m.Groups[2].Value);
                }
                else if (m.Groups["EXP"].Success) {
                    this.Port = (MicronPort)Enum.Parse(typeof(MicronPort), m.Groups[3].Value, true);
                    this.Feet = int.Parse(m.Groups[4].Value);
                }
            }
        }

        #endregion

        #region IKeywordToken Members

        #region Properties

        public MicronPort Port { get; private set; }
        public int Feet { get; private set; }

        #endregion

        #region Override

        public override bool IsReserved {
            get { return true; }
        }

        string IKeywordToken.Name {
            get { return Port.ToString(); }
        }

        int IKeywordBitToken.Bit {
            get { return Feet; }
        }

        #endregion

        #endregion
    }
}
