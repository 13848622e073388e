/*
 * Reads the reset switch setting and the reset pin from the option section. Visit handles the
 * switch value first, then registers the reset pin as a general-purpose I/O.
 */
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    using System.Text.RegularExpressions;
    using Quaneno.QCode.Core;
    using Quaneno.CodeDom.QCode;
    using Quaneno.QCode.Parser.Service;
    using Core.Token;

    class Visitor_Reset : OptionPinItemVisitor
    {
        #region Constructors (1) 

        public Visitor_Reset(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(
                Tokens_Reset.Switch,
                Tokens_Reset.Pin
                );
        }

        #endregion Constructors 

        #region Methods (3) 

        // Public Methods (1) 

        public override void Visit()
        {
            Visit(Reset, Tokens_Reset.Switch);
            ResetPin();
        }



        // Private Methods (2) 

        void Reset(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // The first alternative is anchored only at the start, so any value beginning with
                // P passes. The floating branch must match the whole value. The raw text is stored
                // as written rather than as an enum.
                if (Regex.IsMatch(value, @"^((PULL\-HIGH)|P)|^((floating)|F)$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.Reset = value;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void ResetPin()
        {
            SetPin(Tokens_Reset.Pin, IOPinUsedType.Gpio);
        }

        #endregion Methods 
    }
}
