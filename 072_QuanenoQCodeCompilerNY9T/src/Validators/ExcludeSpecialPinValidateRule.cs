/*
 * Reports each pin that is reserved for a special usage but is also set by the user, and provides
 * lookups that find where a reserved word appears in a pin setting's input-modes or output-modes
 * array. The rule reports each such pin once. It lists every usage reserved on that pin in the
 * message, so both the split and the join cases in the comments below end up as one error per pin.
 */
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    class ExcludeSpecialPinValidateRule : IIoValidatorRule
    {
        public void Apply(NY9TIoSetting setting, IErrorCollect ec)
        {            
            // Reservations without a pin are dropped here, so every later lookup works on real
            // pins.
            IEnumerable<Tuple<SpecialUsage, PinName>> reservedPins = setting.ReservedPins.Where(kvp => kvp.Item2 != null); //SpecialUsage 1->Item1, PinName 2 --> Item2
            // Example
            // Case 1 split
            // VDD -> 16.3  
            // SPW -> 17.1
            // Case 2 join
            // SPW -> 16.3
            // SPCK -> 16.3
            foreach (var usage2Pin in reservedPins.Select(kvp => kvp.Item2)
                                                  .OrderBy(o => (((int)o.Port - 0) * 4) + o.Feet)
                                                  .Distinct()
                                                  .Where(pin => setting.IsPinSet(pin)))
            {
                // Gathers every reservation on this pin, which can be more than one in the join
                // case.
                var reservedPinsByReservedPin =  reservedPins.Where(kvp => kvp.Item2 == usage2Pin );
                // In the join example, both SPW and SPCK are on 16.3, so this gives the text of
                // each usage with " / " between them, in reservation order.
                var formatStr = string.Join(" / ", reservedPinsByReservedPin.Select(kvp =>  NY9TSpecialUsageUtil.GetText(kvp.Item1)));
                // The error is placed at the user's statement for the pin, not at the reservation.
                ec.Add(IoValidateRuleHelper.FindPinLocationOfPinStatement(setting, usage2Pin) , QCodeErrorId.SPECIAL_USAGE_SHOULD_NOT_WITH_OTHER_USAGE , usage2Pin.ToString() , formatStr);
                
            }
        }



    }

    /// <summary>
    /// Turns a position and a reserved word ID into a source location. Every miss returns
    /// Location.NO_LOCATION instead of null, so callers can pass the result straight to the error
    /// collector.
    /// </summary>
    static class IoPinValidateRuleHelper
    {
        /// <summary>
        /// Only looks at the input-modes statement, and only when it is an assignment; any other
        /// shape gives NO_LOCATION.
        /// </summary>
        public static ITextLocation FindNthReservedWordInInputSetting(NY9TIoPinSetting setting, int index, ReservedWordId id)
        {
            var pinIOStatement = setting.GetStatementNodes(NY9TIoStatementType.IOPIN_INPUT_MODES);
            if (pinIOStatement == null)
                return Quaneno.QCode.Syntax.Location.NO_LOCATION;
            if (pinIOStatement is Quaneno.QCode.Syntax.ExpressionAssignStatement == false)
                return Quaneno.QCode.Syntax.Location.NO_LOCATION;
            return findNthReservedIdInSettings(pinIOStatement as ExpressionAssignStatement, index, id);
        }

        public static ITextLocation FindNthReservedWordInOutputSetting(NY9TIoPinSetting setting, int index, ReservedWordId id)
        {
            var pinIOStatement = setting.GetStatementNodes(NY9TIoStatementType.IOPIN_OUTPUT_MODES);
            if (pinIOStatement == null)
                return Quaneno.QCode.Syntax.Location.NO_LOCATION;
            if (pinIOStatement is Quaneno.QCode.Syntax.ExpressionAssignStatement == false)
                return Quaneno.QCode.Syntax.Location.NO_LOCATION;
            return findNthReservedIdInSettings(pinIOStatement as ExpressionAssignStatement, index, id);
        }


        /// <summary>
        /// Index is zero-based into the assigned array. An index past its end makes
        /// ElementAtOrDefault return null, which gives NO_LOCATION.
        /// </summary>
        private static ITextLocation findNthReservedIdInSettings(ExpressionAssignStatement assignExpr, int index, ReservedWordId id)
        {
            if (assignExpr.Expression is ArrayExpression == false)
                return Quaneno.QCode.Syntax.Location.NO_LOCATION;

            var expr = (assignExpr.Expression as ArrayExpression).Expressions.ElementAtOrDefault(index);
            if (expr == null)
                return Quaneno.QCode.Syntax.Location.NO_LOCATION;

            // First it looks at the element's direct reserved-word children.
            var reservedWord = expr.Children.OfType<ReservedWordToken>().FirstOrDefault(o => o.Id == id);
            if (reservedWord != null)
                return reservedWord.Location;
            // Then, if the element is itself an array, it looks at its primitive children that
            // wrap a reserved word, and returns the first one whose ID matches.
            var arrExpr = expr as Quaneno.QCode.Syntax.ArrayExpression;
            if (arrExpr == null)
                return Quaneno.QCode.Syntax.Location.NO_LOCATION;

            foreach (var primitiveExpr in arrExpr.Children.OfType<PrimitiveExpression>())
            {
                if (primitiveExpr.InnerToken is ReservedWordToken)
                {
                    var reservedWordToken = primitiveExpr.InnerToken as ReservedWordToken;
                    if (reservedWordToken.Id == id)
                        return reservedWordToken.Location;
                }
            }
            return Quaneno.QCode.Syntax.Location.NO_LOCATION;
        }
    }
}
