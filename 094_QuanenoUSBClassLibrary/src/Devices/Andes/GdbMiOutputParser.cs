using System.Collections.Generic;
using Quaneno.USBClassLibrary.Devices.Andes.Gdboutput.Details;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    /// <summary>
    /// Reads one debugger MI output record, e.g. ^done,bkpt={number="1",...} or
    /// *stopped,reason="breakpoint-hit",frame={...}, into a property map of the entries after the
    /// record class. Records without entries, console text and unreadable records give null.
    /// </summary>
    internal class GdbMiOutputParser : IParseErrorOutput
    {
        private readonly GdbKeyValuePairParseRule root;

        public GdbMiOutputParser()
        {
            this.root = new GdbKeyValuePairParseRule(this);
            var rules = new List<IParserRule>
            {
                new GdbAssignObjectParseRule(this),
                new GdbBraceObjectParseRule(this),
                new GdbArrayParseRule(this),
                new GdbQuoteStringParseRule(this),
                this.root,
            };
            foreach (AbstractParseRule rule in rules)
            {
                rule.Rules = rules;
            }
        }

        /// <summary>
        /// The errors of the last Parse.
        /// </summary>
        public List<string> Errors { get; } = new List<string>();

        public IGdbMiOutputNode Parse(string input)
        {
            this.Errors.Clear();
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }
            var line = input.Trim();
            // An MI record starts with an optional token number, then its class mark.
            var start = 0;
            while (start < line.Length && char.IsDigit(line[start]))
            {
                start++;
            }
            if (start >= line.Length || "^*+=".IndexOf(line[start]) < 0)
            {
                return null;
            }
            var comma = line.IndexOf(',', start);
            if (comma < 0)
            {
                return null;
            }
            var lexer = new GdbMiLexer(line.Substring(comma + 1));
            if (!this.root.TryProcess(lexer, out var node) || this.Errors.Count > 0)
            {
                return null;
            }
            node.Name = line.Substring(start + 1, comma - start - 1);
            return node;
        }

        void IParseErrorOutput.Add(string msg)
        {
            this.Errors.Add(msg);
        }
    }
}
