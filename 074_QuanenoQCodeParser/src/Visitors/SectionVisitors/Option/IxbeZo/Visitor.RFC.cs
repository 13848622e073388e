/*
 * Binds the three RFC pin options CX, RR and RS to I/O pins. Each handler calls SetPin with its
 * own usage type and marks RFC as enabled only when SetPin succeeds. The resulting pin is stored
 * in every case.
 */
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    using Quaneno.QCode.Core;
    using Quaneno.CodeDom.QCode;
    using Quaneno.QCode.Parser.Service;
    using Core.Token;

    class Visitor_RFC : OptionPinItemVisitor
    {
        #region Constructors (1) 

        public Visitor_RFC(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(
                Tokens_RFC.CX,
                Tokens_RFC.RR,
                Tokens_RFC.RS
                );
        }

        #endregion Constructors 

        #region Methods (1) 

        // Public Methods (1) 

        public override void Visit()
        {
            Visit(CX, Tokens_RFC.CX);
            Visit(RR, Tokens_RFC.RR);
            Visit(RS, Tokens_RFC.RS);
        }

        #endregion Methods 

        // Private Methods (3) 

        void CX(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            // The pin field is assigned even when SetPin returns false, so it then holds whatever
            // SetPin gave through its out parameter. Enabled is set only on success.
            if (SetPin(stmt, IOPinUsedType.RFC_CX, stmt.Name, out pin))
            {
                ParseInfo.Options.RFC.Enabled = true;
            }
            ParseInfo.Options.RFC.CX = pin;
        }

        void RR(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            // RR and RS follow the same pattern as CX, each with its own usage type.
            if (SetPin(stmt, IOPinUsedType.RFC_RR, stmt.Name, out pin))
            {
                ParseInfo.Options.RFC.Enabled = true;
            }
            ParseInfo.Options.RFC.RR = pin;
        }

        void RS(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            if (SetPin(stmt, IOPinUsedType.RFC_RS, stmt.Name, out pin))
            {
                ParseInfo.Options.RFC.Enabled = true;
            }
            ParseInfo.Options.RFC.RS = pin;
        }
    }
}
