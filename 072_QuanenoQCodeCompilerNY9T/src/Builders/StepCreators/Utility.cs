/*
 * Static helpers for step creators. ConvertToOperand turns a primitive expression's token into an
 * Operand, keeping its source location. ConvertPWMPinTypes reads a string of 0 and 1 characters
 * into a list of LOW and HIGH output states.
 */
using System;
using System.Collections.Generic;
using Quaneno.Util;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Operand = Quaneno.QCode.Compiler.Operand;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class Utility
    {
        /// <summary>
        /// Numbers and percent numbers give numeric operands, identifiers give named operands, and
        /// pins use the name from PinName.Get for their port and feet. Any other token returns
        /// null.
        /// </summary>
        public static Operand ConvertToOperand(PrimitiveExpression node)
        {
            var token = node.InnerToken;
            if (token is NumberToken)
            {
                return new Operand(((NumberToken)token).Value) { Location = token.Location };
            }
            if (token is IdentifierToken)
            {
                return new Operand(((IdentifierToken)token).Name) { Location = token.Location };
            }
            if (token is PercentNumberToken)
            {
                return new Operand(((PercentNumberToken)token).Value) { Location = token.Location };
            }
            else if(token is PinToken)
            {
                var pinToken = token as PinToken;
                return new Operand( PinName.Get(pinToken.Port, pinToken.Feet)) {Location = token.Location};
            }
            return null;
        }

        /// <summary>
        /// The string is walked from its end, and each match is inserted at index 0, which keeps
        /// the original order. Characters other than 0 and 1 are skipped. Example: "1x0" gives HIGH
        /// then LOW, and an empty string gives an empty list.
        /// </summary>
        public static IEnumerable<QCodeOutputStateValueType> ConvertPWMPinTypes(String text)
        {
            List<QCodeOutputStateValueType> PWMStates = new List<QCodeOutputStateValueType>();
            for (int i = text.Length - 1; i >= 0; i--)
            {
                if (text[i] == '0')
                    PWMStates.Insert(0, QCodeOutputStateValueType.LOW);
                else if (text[i] == '1')
                    PWMStates.Insert(0, QCodeOutputStateValueType.HIGH);
            }
            return PWMStates;
        }
    }
}
