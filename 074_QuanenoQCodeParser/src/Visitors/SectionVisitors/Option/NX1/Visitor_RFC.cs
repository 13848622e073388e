/*
 * Reads the RFC pin assignments CX, RS, RR and RRL and claims each pin in the shared IoPinManager
 * so that no other option can take it. CX is handled directly: it must parse as a pin, sit on port
 * A and be unused before it is marked RFC_CX. RS, RR and RRL go through the base SetPin, and a
 * successful claim by any one of them turns RFC.Enabled on. CX alone does not turn it on.
 */
#region

using System.Collections.Generic;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;

#endregion

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    internal class Visitor_RFC : OptionPinItemVisitor
    {
        public Visitor_RFC(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            this.Service.TokenTable.AddRange(new[]
                                              {
                                                  Tokens_RFC.CX,
                                                  Tokens_RFC.RS,
                                                  Tokens_RFC.RR,
                                                  Tokens_RFC.RRL,

                                              });
        }

        public override void Visit()
        {

            Visit(CX, Tokens_RFC.CX);
            Visit(RS, Tokens_RFC.RS);
            Visit(RR, Tokens_RFC.RR);
            Visit(RRL, Tokens_RFC.RRL);

        }

        private void CX(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            if (!CodeVariableAssignStmtService.GetPin(stmt, out pin))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            // Only port A pins can serve as CX, so a pin on any other port is reported as not
            // supported.
            if (pin.Port != MicronPort.A)
            {
                Owner.ERROR_PIN_NOT_SUPPORT(stmt, pin, stmt.Name);
                return;
            }
            ParseInfo.Options.RFC.CX = pin;
            Dictionary<string, object> value;
            // GetPin returns the pin's current use, and anything other than None means another
            // option has already claimed it.
            if (ParseInfo.IoPinManager.GetPin(pin, out value) != IOPinUsedType.None)
            {
                Owner.ERROR_PIN_HAS_USED(stmt.InitExpression, pin);
                return;
            }
            // A false result means the manager refused the pin, and this is reported the same way
            // as a wrong port.
            if (!ParseInfo.IoPinManager.SetPin(pin, IOPinUsedType.RFC_CX, false))
            {
                Owner.ERROR_PIN_NOT_SUPPORT(stmt, pin, stmt.Name);
                return;
            }


        }

        private void RR(CodeVariableAssignStatement stmt)
        {
            IoPin pin;

            // Enabled is set only when SetPin reports success, but the pin is stored on the
            // options either way.
            if (SetPin(stmt, IOPinUsedType.RFC_RR, stmt.Name, out pin))
            {
                ParseInfo.Options.RFC.Enabled = true;
            }
            ParseInfo.Options.RFC.RR = pin;
        }

        private void RS(CodeVariableAssignStatement stmt)
        {

            IoPin pin;

            if (SetPin(stmt, IOPinUsedType.RFC_RS, stmt.Name, out pin))
            {
                ParseInfo.Options.RFC.Enabled = true;

            }

            ParseInfo.Options.RFC.RS = pin;
        }


        private void RRL(CodeVariableAssignStatement stmt)
        {
            IoPin pin;

            if (SetPin(stmt, IOPinUsedType.RFC_RRL, stmt.Name, out pin))
            {
                ParseInfo.Options.RFC.Enabled = true;

            }

            ParseInfo.Options.RFC.RRL = pin;
        }
    }
}
