/*
 * Validates programs whose I/O mapping is an NY7IoSetting and returns at once for any other
 * mapping. Five rules run in a fixed order, and all of them report into the supplied error
 * collector. Two of them get the device body through an as-cast, so a body that is not an
 * IMicronMaskRom reaches them as null. Private helpers map a pin or keyword back to a token
 * location in its statement, falling back to Location.NO_LOCATION.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Syntax;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    class IoSectionValidator : INy7Validator
    {
        public void Validate(IErrorCollect ec, QCodeProgram prog)
        {
            if (!(prog.IOPinMapping is NY7IoSetting))
                return;

            var ioinfo = (prog.IOPinMapping as NY7IoSetting);

            var rules = new List<IIoValidatorRule>();
            rules.Add(new NotExistPinValidateRule(prog.Option.Body as IMicronMaskRom));
            rules.Add(new PinUsageValidateRule(prog.Context.ServiceProvider));
            rules.Add(new PinOptionValidateRule(prog.Option.Body as IMicronMaskRom));
            rules.Add(new EmptyMatrixValidatorRule());
            rules.Add(new MatrixInputPinsValidateRule());

            foreach (var rule in rules)
            {
                rule.Apply(ioinfo, ec);
            }
        }

        #region Location Find Helper

        /// <summary>
        /// Takes the statement for the pin's statement type and returns the location of its first
        /// PinToken child, or Location.NO_LOCATION if there is none.
        /// </summary>
        private ITextLocation findPinStmtPinLocation(NY7IoSetting ioSetting, PinName pin)
        {
            var target = ioSetting.GetStatementNodes(NY7IoStatementTypeUtil.GetIoStatementType(pin));

            var pinToken = (target as INode).Children.OfType<PinToken>().FirstOrDefault();
            if (pinToken != null)
            {
                return pinToken.Location;
            }
            else return Location.NO_LOCATION;
        }

        /// <summary>
        /// Searches the binary-operator items of the statement's first array for a reserved word
        /// equal to reservedId; a missing array or no match gives Location.NO_LOCATION.
        /// </summary>
        private ITextLocation findPinStmtExprLocation(NY7IoSetting ioSetting, PinName pin, ReservedWordId reservedId)
        {
            var target = ioSetting.GetStatementNodes(NY7IoStatementTypeUtil.GetIoStatementType(pin));
            var arrayExpr = (target as INode).Children.OfType<ArrayExpression>().FirstOrDefault();

            if (arrayExpr == null)
                return Location.NO_LOCATION;

            var some = arrayExpr.Expressions.OfType<BinaryOperatorExpression>().SelectMany(o => o.Children.OfType<PrimitiveExpression>());

            foreach (var tk in some)
            {
                var word = tk.InnerToken as ReservedWordToken;
                if (word != null && word.Id == reservedId)
                {
                    return word.Location;
                }
            }
            return Location.NO_LOCATION;
        }

        /// <summary>
        /// Scans the array operands of the statement's first binary expression for a pin token
        /// whose port and feet both equal those of pin.
        /// </summary>
        private ITextLocation findMatrixStmtPinLocation(INode node, PinName pin)
        {
            var target = (node as ExpressionAssignStatement);

            var binaryExpr = (target as INode).Children.OfType<BinaryOperatorExpression>().FirstOrDefault();
            if (binaryExpr == null)
                return Location.NO_LOCATION;

            var some = binaryExpr.Expressions.OfType<ArrayExpression>().SelectMany(o => o.Expressions.OfType<PrimitiveExpression>());

            foreach (var tk in some)
            {
                if (tk.InnerToken is PinToken)
                {
                    var pinTk = tk.InnerToken as PinToken;
                    if (pinTk.Port == pin.Port && pinTk.Feet == pin.Feet)
                    {
                        return pinTk.Location;
                    }
                }
            }

            return Location.NO_LOCATION;
        }
        #endregion
    }
}
