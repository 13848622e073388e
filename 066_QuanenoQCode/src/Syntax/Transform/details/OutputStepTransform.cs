/*
 * Mirrors writes to IO pins and ports into matching "M" assignments appended to the same
 * statement. On every cmd_assign, the left side decides which collector runs: a port mask, a port,
 * an identifier, an identifier with a bit, an identifier pair or a pin. Each collector checks the
 * target against the iopins list, directly or through ISymbolResolver, and returns either the
 * extra assignments or an empty string. Only a non-empty result is inserted after the statement,
 * preceded by ", ".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details {
    class OutputStepTransform : SyntaxTransformRule {

        ISymbolResolver resolver;
        /// <summary>
        /// This is a copy of the pins given to the constructor, and every collector checks against
        /// it.
        /// </summary>
        List<PinName> iopins = new List<PinName>();


        public OutputStepTransform(IEnumerable<PinName> ioPins, ISymbolResolver symbolResolver)
            : base() {
            iopins.AddRange(ioPins);
            resolver = symbolResolver;
        }


        public override void EnterCmd_assign([NotNull] QCodeParser.Cmd_assignContext context) {
            base.EnterCmd_assign(context);
            string code = string.Empty;

            // A port-mask right side is checked before the left-side forms, so it always goes to
            // collectPxmCodeFromPortMask.
            if (context.var_rhs() is QCodeParser.Var_rhs_port_maskContext) {
                code = collectPxmCodeFromPortMask(context.var_lhs(), context.var_rhs() as QCodeParser.Var_rhs_port_maskContext);
            } else {
                var lhs = context.var_lhs();
                if (lhs.PORT() != null) {
                    code = collectPxmCodeFromPort(lhs.PORT(), context.var_rhs());
                }else if (lhs.ID() != null) {
                    code = collectPxmCodeFromId(lhs.ID(), context.var_rhs());
                }else if (lhs.ID_BIT() != null) {
                    code = collectPxmCodeFromIdBit(lhs.ID_BIT(), context.var_rhs());
                }else if (lhs.id_pair_expr() != null) {
                    code = collectPxmCodeFromIdPair(lhs.id_pair_expr(), context.var_rhs());
                }else if (lhs.PIN() != null) {
                    code = collectPxmCodeFromPin(lhs.PIN(), context.var_rhs());
                }
            }
            if (!string.IsNullOrEmpty(code)) {
                Rewriter.InsertAfter(context.Stop, ", " + code);
            }
        }

        /// <summary>
        /// Turns a mask array into AND and OR updates of the port's M register. The element on the
        /// right is bit 0, so with four elements the first one is bit 3. A 0 clears its bit in the
        /// AND mask, a 1 sets it in the OR mask, and other numbers and identifiers are ignored.
        /// Example: "PA = [1, 0, X, 1]" gives "PAM = PAM &amp; 11, PAM = PAM | 9".
        /// </summary>
        string collectPxmCodeFromPortMask(QCodeParser.Var_lhsContext port, QCodeParser.Var_rhs_port_maskContext portMask) {
            if (port.PORT() == null)
                return string.Empty;
            var portStr = port.PORT().GetText().ToUpper();
            // The port names are compared ignoring case, and the port must belong to at least one
            // IO pin.
            if (!iopins.Where(pin => String.Compare(pin.Port.ToString(), portStr, true) == 0).Any())
                return string.Empty; // not an IOPIN
            var lhsValueList = new List<string>();
            int portOffMask = 0b1111;
            int portOnMask = 0;

            var num_count = portMask.port_mask_array().id_num().Length;
            for(int i = 0; i < num_count; i++) {
                var idnum = portMask.port_mask_array().id_num().ElementAt(i);
                var offset = num_count - 1 - i;
                if (idnum.NUMBER() != null) {
                    var value =  StringUtils.ParseInteger(idnum.NUMBER().GetText());
                    switch (value) {
                        case 0:
                            portOffMask &= 0b1111 ^ (0b1 << offset);
                            break;
                        case 1:
                            portOnMask |= 0b1 << offset;
                            break;
                    }
                }
            }
            // Each update is emitted only if it changes something, so a mask with no 0 or 1
            // produces an empty string and nothing is inserted.
            if(portOffMask != 0b1111) {
                lhsValueList.Add($"{portStr}M = {portStr}M & {portOffMask}");
            }
            if(portOnMask != 0) {
                lhsValueList.Add($"{portStr}M = {portStr}M | {portOnMask}");
            }
            return string.Join(", ", lhsValueList.ToArray());
        }


        string collectPxmCodeFromPort(ITerminalNode node, QCodeParser.Var_rhsContext context) {
            string name = node.GetText();
            if (!iopins.Where(pin => String.Compare(pin.Port.ToString(), name, true) == 0).Any())
                return string.Empty; // not an IOPIN

            // GetText joins the tokens of the right side without the hidden-channel tokens between
            // them.
            string rhsvalue = context.GetText();
            return node.GetText().ToUpper() + "M = " + rhsvalue;
        }

        string collectPxmCodeFromPin(ITerminalNode node, QCodeParser.Var_rhsContext context) {
            string name = node.GetText();
            // A pin matches when its string form equals the written name, ignoring case. Only pins
            // in iopins are considered.
            var pin = iopins.Where(p => string.Compare(name, p.ToString(), true) == 0).FirstOrDefault();
            if (pin == null)
                return string.Empty;
            string rhsvalue = context.GetText();
            return string.Format("{0}M.{1} = {2}", pin.Port, pin.Feet, rhsvalue);
        }

        /// <summary>
        /// Handles the identifiers and ports of a pair in written order, and every generated piece
        /// starts with its own comma. Members that are not IO pins add nothing.
        /// </summary>
        string collectPxmCodeFromIdPair(QCodeParser.Id_pair_exprContext context, QCodeParser.Var_rhsContext cmdContext) {
            StringBuilder sb = new StringBuilder();
            foreach (var rhs in context.id_port()) {
                if (rhs.ID() != null) {
                    var code = collectPxmCodeFromId(rhs.ID(), cmdContext);
                    if(!string.IsNullOrEmpty(code.Trim())) {
                        sb.Append("," + code);
                    }
                }else if (rhs.PORT() != null) {
                    var code = collectPxmCodeFromPort(rhs.PORT(), cmdContext);
                    if (!string.IsNullOrEmpty(code.Trim())) {
                        sb.Append("," + code);
                    }
                }
            }
            return sb.ToString();
        }

        string collectPxmCodeFromId(ITerminalNode node, QCodeParser.Var_rhsContext context) {
            PinName pin;
            MicronPort port;
            var name = node.GetText();

            // A pin match is tried first. A name that resolves to a pin outside iopins returns
            // empty without trying the port lookup.
            if (resolver.CheckPin(name, out pin)) {
                if (iopins.Any(p => p == pin))
                    return string.Format("{0}M.{1} = {2}", pin.Port, pin.Feet, context.GetText());
            }
            else if (resolver.CheckPort(name, out port)) {
                // A port qualifies if any IO pin lies on it, and then the whole port's M register
                // is assigned.
                if (iopins.Any(p => p.Port == port))
                    return string.Format("{0}M = {1}", port, context.GetText());
            }
            return string.Empty;
        }


        string collectPxmCodeFromIdBit(ITerminalNode node, QCodeParser.Var_rhsContext context) {
            MicronPort port;
            // Splits text such as "PA.3" into a name and a bit index. The pattern is not anchored,
            // so the first match in the text is used.
            var regex = new System.Text.RegularExpressions.Regex(@"(?<ID>\w+)\.(?<BIT>\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var match = regex.Match(node.GetText());
            if (!match.Success)
                return string.Empty;
            var id = match.Groups["ID"].Value;
            int bit = StringUtils.ParseInteger(match.Groups["BIT"].Value);
            // Only names that resolve to a port are handled, and the bit number is emitted
            // unchecked as "PortM.bit".
            if (resolver.CheckPort(id, out port)) {
                if (iopins.Any(p => p.Port == port))
                    return string.Format("{0}M.{1} = {2}", port, bit, context.GetText());
            }
            return string.Empty;
        }

    }
}
