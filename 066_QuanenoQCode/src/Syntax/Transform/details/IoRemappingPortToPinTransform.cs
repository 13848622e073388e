/*
 * Rewrites port-level I/O in QCode assignments into per-pin statements, using the pin remapping
 * service to decide which of a port's four bits exist. Entering an assignment resets the recorded
 * right-hand-side kind. The var_rhs enter hooks, which fire between the enter and exit of the
 * assignment, record that kind and any captured text. Exiting the assignment builds the
 * replacement from that state. Each replacement is assembled from ", "-prefixed pieces and handed
 * to ReplaceWithText_Or_DeleteIfEmpty, which drops the leading separator or, when nothing was
 * produced, deletes the command together with one neighbouring comma.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.Core;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    class IoRemappingPortToPinTransform : SyntaxTransformRule
    {
        /// <summary>
        /// Receives the un-remapped pin name built from the port text, plus the bit index 0 to 3 it
        /// was built from.
        /// </summary>
        delegate void PinCallBack(PinName pin, int idx);
        /// <summary>
        /// Kind of right-hand side seen by the most recent var_rhs enter hook; only the
        /// combinations handled in ConvertSourceToPin and ConvertTargetToPin lead to rewrites.
        /// </summary>
        enum RhsType { Unknown, ID, ID_PAIR, NUMBER, PORT, PORT_MASK }

        /// <summary>
        /// Texts of the id_port entries of the last id pair, in source order; ConvertSourceToPin
        /// uses them only when there are exactly two.
        /// </summary>
        private List<string> idPair = new List<string>();
        /// <summary>
        /// Mask entries of the last port mask in source order; ConvertTargetToPin reverses this
        /// list in place before using it.
        /// </summary>
        private List<string> portMaskList = new List<string>();
        /// <summary>
        /// Comma consumed by the latest DeleteCmd, so a following deletion takes the comma on the
        /// other side instead of deleting the same token twice.
        /// </summary>
        private IToken deletedComma = null;
        private IPinRemappingService pinMapping;
        /// <summary>
        /// Port text captured for a PORT right-hand side, read only by ConvertSourceToPin.
        /// </summary>
        private string varRhsPortText;
        private RhsType varRhsType;

        public IoRemappingPortToPinTransform(IPinRemappingService mapping)
        {
            pinMapping = mapping;
        }

        public override void EnterCmd_assign(QCodeParser.Cmd_assignContext context)
        {
            // Assignments whose left side is neither a port nor an identifier keep the previous
            // kind; ExitCmd_assign ignores them anyway.
            if (context.var_lhs().PORT() == null && context.var_lhs().ID() == null)
                return;
            varRhsType = RhsType.Unknown;
        }

        public override void EnterCmd_var_unary2(QCodeParser.Cmd_var_unary2Context context)
        {
            if (context.var_lhs().PORT() == null)
                return;

            var port = context.var_lhs().PORT().GetText();
            StringBuilder sb = new StringBuilder();

            // Emits one negated pin reference per existing pin; if the port has no mapped pins the
            // builder stays empty and the command is deleted.
            ForeachExistPin(port, (PinName pin, int idx) =>
            {
                sb.AppendFormat(", !{0}.{1}", pin.Port, pin.Feet);
            });

            ReplaceWithText_Or_DeleteIfEmpty(context, sb);
        }

        public override void EnterVar_rhs_id(QCodeParser.Var_rhs_idContext context)
        {
            varRhsType = RhsType.ID;
        }

        public override void EnterVar_rhs_id_pair(QCodeParser.Var_rhs_id_pairContext context)
        {
            varRhsType = RhsType.ID_PAIR;
            // Cleared on each id pair so entries from an earlier statement do not carry over.
            idPair.Clear();
            foreach (var item in context.id_pair_expr().id_port())
                idPair.Add(item.GetText());
        }

        public override void EnterVar_rhs_number(QCodeParser.Var_rhs_numberContext context)
        {
            varRhsType = RhsType.NUMBER;
        }

        public override void EnterVar_rhs_port(QCodeParser.Var_rhs_portContext context)
        {
            varRhsType = RhsType.PORT;
            varRhsPortText = context.GetText();
        }

        public override void EnterVar_rhs_port_mask(QCodeParser.Var_rhs_port_maskContext context)
        {
            varRhsType = RhsType.PORT_MASK;
            portMaskList.Clear();

            foreach (var item in context.port_mask_array().id_num())
                portMaskList.Add(item.GetText());
        }

        public override void ExitCmd_assign(QCodeParser.Cmd_assignContext context)
        {
            // A port on the left is being written and is split into pin writes; an identifier on
            // the left receives a port's pins.
            if (context.var_lhs().PORT() != null)
            {
                ConvertTargetToPin(context);
            }
            else if (context.var_lhs().ID() != null)
            {
                ConvertSourceToPin(context);
            }
        }

        private void ConvertSourceToPin(QCodeParser.Cmd_assignContext context)
        {
            // The identifier is cleared first and then bit idx is copied from each existing pin,
            // so bits without a mapped pin stay 0; with only bits 0 and 2 mapped the text is "t =
            // 0, t.0 = ..., t.2 = ...". Because the clearing piece is always present, this path
            // never deletes the command.
            var target = context.var_lhs().ID().GetText();

            if (varRhsType == RhsType.PORT)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(", {0} = 0", target);

                ForeachExistPin(varRhsPortText, (PinName pin, int idx) =>
                {
                    sb.AppendFormat(", {0}.{1} = {2}.{3}", target, idx, pin.Port, pin.Feet);
                });

                ReplaceWithText_Or_DeleteIfEmpty(context, sb);
            }
            else if (varRhsType == RhsType.ID_PAIR && idPair.Count == 2)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(", {0} = 0", target);

                // The second id of the pair fills bits 0 to 3 and the first fills bits 4 to 7, so
                // the first id supplies the high nibble.
                ForeachExistPin(idPair[1], (PinName pin, int idx) =>
                {
                    sb.AppendFormat(", {0}.{1} = {2}.{3}", target, idx, pin.Port, pin.Feet);
                });

                ForeachExistPin(idPair[0], (PinName pin, int idx) =>
                {
                    sb.AppendFormat(", {0}.{1} = {2}.{3}", target, idx + 4, pin.Port, pin.Feet);
                });

                ReplaceWithText_Or_DeleteIfEmpty(context, sb);
            }
        }

        private void ConvertTargetToPin(QCodeParser.Cmd_assignContext context)
        {
            var port = context.var_lhs().PORT().GetText();

            if (varRhsType == RhsType.NUMBER)
            {
                int value;
                // A number that fails to parse leaves the assignment unchanged.
                var text = (context.var_rhs() as QCodeParser.Var_rhs_numberContext).GetText();
                if (!StringUtils.TryParseInteger(text, out value, 1024))
                    return;

                StringBuilder sb = new StringBuilder();
                // Pin idx receives bit idx of the value; for example 5 (binary 0101) writes 1 to
                // bits 0 and 2 and 0 to bits 1 and 3, for whichever of those pins are mapped.
                ForeachExistPin(port, (PinName pin, int idx) =>
                {
                    sb.AppendFormat(", {0}.{1} = {2}", pin.Port, pin.Feet, (value >> idx) & 1);
                });

                ReplaceWithText_Or_DeleteIfEmpty(context, sb);
            }
            else if (varRhsType == RhsType.ID)
            {
                var valText = (context.var_rhs() as QCodeParser.Var_rhs_idContext).GetText();

                StringBuilder sb = new StringBuilder();
                ForeachExistPin(port, (PinName pin, int idx) =>
                {
                    // Each pin reads the matching bit of the identifier, written as
                    // identifier.idx.
                    sb.AppendFormat(", {0}.{1} = {2}.{3}", pin.Port, pin.Feet, valText, idx);
                });

                ReplaceWithText_Or_DeleteIfEmpty(context, sb);
            }
            else if (varRhsType == RhsType.PORT_MASK)
            {
                // Reversal makes the last mask entry bit 0; mask 1,x,0,1 becomes 1,0,x,1, giving
                // bit 0 = 1, bit 1 = 0, bit 2 skipped and bit 3 = 1. Entries other than 0 or 1
                // still advance id but emit nothing, and pieces name the port and bit index rather
                // than the remapped pin.
                portMaskList.Reverse();

                StringBuilder sb = new StringBuilder();
                int id = 0;
                foreach (var maskBit in portMaskList)
                {
                    if (maskBit == "0" || maskBit == "1")
                    {
                        var p = pinMapping.GetRemappingPin(PinName.Get(port + id.ToString()));
                        if (p != null)
                            sb.AppendFormat(", {0}.{1} = {2}", port, id, maskBit);
                    }

                    id++;
                }

                ReplaceWithText_Or_DeleteIfEmpty(context, sb);
            }
        }

        private void DeleteCmd(QCodeParser.CmdContext context)
        {
            // Prefers deleting the comma on the left together with the command; if there is none,
            // or it was taken by the previous deletion, the comma on the right is used; a command
            // with no comma on either side is deleted alone. Deleting both commands of "a, b"
            // first removes "a," and then only "b", since the comma left of b is the one recorded
            // in deletedComma.
            IToken sepCommaL = SyntaxTreeUtility.SearchNormalTokenLeft(Tokens, context.Start.TokenIndex - 1, QCodeParser.COMMA);
            IToken sepCommaR = sepCommaL;

            if (sepCommaL != null && sepCommaR != deletedComma)
            {
                Rewriter.Delete(sepCommaR, context.Stop);
                deletedComma = sepCommaR;
            }
            else if ((sepCommaR = SyntaxTreeUtility.SearchNormalTokenRight(Tokens, context.Stop.TokenIndex + 1, QCodeParser.COMMA)) != null)
            {
                Rewriter.Delete(context.Start, sepCommaR);
                deletedComma = sepCommaR;
            }
            else
                Rewriter.Delete(context.Start, context.Stop);
        }

        private void ForeachExistPin(string port, PinCallBack callback)
        {
            // Only bits 0 to 3 are probed, so a port counts as at most four pins named by the port
            // text plus a digit; a null from the service means that bit is absent.
            for (int i = 0; i < 4; i++)
            {
                var p = PinName.Get(port + i.ToString());
                var pin = pinMapping.GetRemappingPin(p);
                if (pin != null)
                    callback(p, i);
            }
        }

        private void ReplaceWithText_Or_DeleteIfEmpty(QCodeParser.CmdContext context, StringBuilder sb)
        {
            // Every piece starts with ", ", so a length above 2 means at least one piece was
            // written; the first separator is stripped before the whole command is replaced.
            if (sb.Length > 2)
            {
                sb.Remove(0, 2);
                Rewriter.Replace(context.Start, context.Stop, sb.ToString());
            }
            else
                DeleteCmd(context);
        }
    }
}
