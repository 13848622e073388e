/*
 * Turns each number, reserved word or identifier token met in a walk into one output-state value,
 * appended in walk order with its location. Numbers 0 and 1 map to LOW and HIGH; the X mask, FD,
 * QIO, AIO and PIO map to their own types; identifiers become named VDX entries. A number or
 * reserved word outside these cases is still appended, with Type left at its default.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.Builders
{
    class PortOutputValueVisitor : Syntax.QCodeSyntaxWalker
    {
        public readonly List<QCodeOutputStateValue> OutputValues = new List<QCodeOutputStateValue>();

        public override void AcceptToken(Syntax.IToken token)
        {
            if (token is Syntax.NumberToken)
            {
                var token_ = (Syntax.NumberToken)token;
                QCodeOutputStateValue val = new QCodeOutputStateValue();

                // Only 0 and 1 set a type; e.g. 2 yields an entry whose Type keeps the default
                // value.
                if (token_.Value == 0)
                {
                    val.Type = QCodeOutputStateValueType.LOW;
                }
                else if (token_.Value == 1)
                {
                    val.Type = QCodeOutputStateValueType.HIGH;
                }

                val.Location = token_.Location;

                OutputValues.Add(val);

            }
            else if (token is Syntax.ReservedWordToken)
            {
                var valId = ((Syntax.ReservedWordToken)token).Id;
                QCodeOutputStateValue val = new QCodeOutputStateValue();

                if (valId == Syntax.ReservedWordId.SWITCH_MASK_X)
                {
                    val.Type = QCodeOutputStateValueType.NO_CHANGE;
                }
                else if (valId == Syntax.ReservedWordId.FD)
                {
                    val.Type = QCodeOutputStateValueType.FD;
                }

                else if (valId == Syntax.ReservedWordId.QIO)
                {
                    val.Type = QCodeOutputStateValueType.QIO;
                }
                else if (valId == Syntax.ReservedWordId.AIO)
                {
                    val.Type = QCodeOutputStateValueType.AIO;
                }
                else if (valId == Syntax.ReservedWordId.PIO)
                {
                    val.Type = QCodeOutputStateValueType.PIO;
                }

                val.Location = token.Location;

                OutputValues.Add(val);
            }
            else if (token is Syntax.IdentifierToken)
            {
                var name = ((Syntax.IdentifierToken)token).Name;
                QCodeOutputStateValue val = new QCodeOutputStateValue();
                val.Location = token.Location;
                // Names are stored upper-cased, so "vd1" and "VD1" produce the same NAME.
                val.NAME = name.ToUpper();
                val.Type = QCodeOutputStateValueType.VDX;

                OutputValues.Add(val);
            }


            base.AcceptToken(token);
        }
    }
}
