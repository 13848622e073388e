/*
 * Reads the reset pin option. The value 'Disable' leaves no pin assigned, and any other value is
 * passed to SetPin, which claims that pin in the shared pin table as the Reset pin.
 */
#region

using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

#endregion

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    /// <summary>
    ///   Define the reset pin
    /// </summary>
    internal class Visitor_Reset : OptionPinItemVisitor
    {
        public Visitor_Reset(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            this.Service.TokenTable.AddRange(new[]
                                              {
                                                  Tokens_Reset.Pin,

                                              });
        }

        public override void Visit()
        {

            CodeVariableAssignStatement stmt;
            string val;
            if (!GetValue(Tokens_Reset.Pin, out stmt, out val))
            {
                return;
            }
            // Returning here means no pin is claimed for reset, so that pin stays free for other
            // options.
            if (IsMatch(val, "Disable"))
            {
                return;
            }
            SetPin(stmt, IOPinUsedType.Reset, Tokens_Reset.Pin);
        }
    }
}
