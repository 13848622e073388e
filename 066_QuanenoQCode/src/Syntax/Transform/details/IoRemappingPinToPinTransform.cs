/*
 * Visits every terminal in the tree and rewrites PIN, GND and VDD tokens that the service marks
 * for remapping.
 */
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class IoRemappingPinToPinTransform : SyntaxTransformRule
    {
        #region REMAPPING

        private IPinRemappingService service;

        public IoRemappingPinToPinTransform(IPinRemappingService service)
        {
            this.service = service;
        }

        public override void VisitTerminal([NotNull] ITerminalNode node)
        {
            PinName orgPin;
            switch (node.Symbol.Type)
            {
                case QCodeParser.PIN:
                    // The pin token text is turned into a PinName; tokens of any other type end up
                    // with orgPin set to null and are skipped.
                    orgPin = PinName.Get(node.GetText());
                    break;
                case QCodeParser.GND:
                    orgPin = PinName.GND;
                    break;
                case QCodeParser.VDD:
                    orgPin = PinName.VDD;
                    break;

                default:
                    orgPin = null;
                    break;
            }

            if (orgPin != null)
            {
                if (service.IsPinNeedRemapping(orgPin))
                {
                    PinName newPin = service.GetRemappingPin(orgPin);

                    // A GND or VDD target is written by name, any other pin as "Port.Feet", and a
                    // null target leaves the token unchanged.
                    if (newPin == PinName.GND || newPin == PinName.VDD)
                    {
                        Rewriter.Replace(node.Symbol, newPin.ToString());
                    }
                    else if (newPin != null)
                    {
                        Rewriter.Replace(node.Symbol, string.Format("{0}.{1}", newPin.Port, newPin.Feet));
                    }
                }
            }
        }

        #endregion
    }
}
