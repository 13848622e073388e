/*
 * A token for a port name such as "PB" or "exp1_p2". Name keeps the text as written, while Port is
 * parsed from a lowercased copy.
 */
using System;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Debug = System.Diagnostics.Debug;
using Trace = System.Diagnostics.Trace;

namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// Represent a port.
    /// </summary>
    public class PortToken : Token, IKeywordToken
    {
        static readonly Regex regex = new Regex("(p[a-h])|(exp\\d+_p\\d+)", RegexOptions.IgnoreCase);

        public PortToken(string text, Location location)
            : base(text, location) 
        {
            this.Name = text;
            text = text.ToLower();

            // The pattern is unanchored, so the first port-shaped part of the text is used; for
            // example, "PB" gives the Port parsed from "pb". With no match, Port keeps its default
            // value.
            var m = regex.Match(text);
            if (m.Success) { 
                this.Port = (MicronPort) Enum.Parse(typeof(MicronPort), m.Value, true);
            }
        }

        #region Properties

        public MicronPort Port { get; private set; }
        public override bool IsReserved {
            get { return true; }
        }

        #endregion

        #region IKeywordToken Members

        public string Name { get; private set; }

        #endregion
    }
}
