/*
 * Turns the single FD assignment into one of ten FDType values on ParseInfo.Options.Fd. The
 * constructor registers the token, and Visit calls FD. FD fetches the statement and value by token
 * name, then tests the value against a chain of case-insensitive patterns and stops at the first
 * match. Each pattern is one of the fractions 1/2, 3/4, 1/4, 3/8 or 5/8 followed by S or D, with
 * spaces or tabs allowed around the slash and before the letter. A value matching none of them is
 * reported as invalid, and Fd keeps its previous value.
 */
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    class Visitor_FD : OptionPinItemVisitor
    {
        public Visitor_FD(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(new string[] 
            { 
                Tokens_FD.FD,
            });
        }

        public override void Visit()
        {
            FD();
        }


        void FD()
        {
            CodeVariableAssignStatement stmt;
            string value;
            // When the token is absent or its value cannot be read, nothing is set and no error is
            // raised here.
            if (!GetValue(Tokens_FD.FD, out stmt, out value))
            {
                return;
            }
                
            // Only this pattern ends with $. The patterns after it need just a matching prefix, so
            // for example "3/4 Dx" still yields D34.
            if (Regex.IsMatch(value, "^1[ \\t]*\\/[ \\t]*2[ \\t]*S$", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.S12;
                return;
            }
            // Spacing and case are free. For example, "1 / 2 d" matches here because [ \t]*
            // absorbs the spaces and IgnoreCase accepts the lowercase letter.
            if (Regex.IsMatch(value, "^1[ \\t]*\\/[ \\t]*2[ \\t]*D", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.D12;
                return;
            }

            if (Regex.IsMatch(value, "^3[ \\t]*\\/[ \\t]*4[ \\t]*S", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.S34;
                return;
            }
            if (Regex.IsMatch(value, "^3[ \\t]*\\/[ \\t]*4[ \\t]*D", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.D34;
                return;
            }

            if (Regex.IsMatch(value, "^1[ \\t]*\\/[ \\t]*4[ \\t]*S", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.S14;
                return;
            }
            if (Regex.IsMatch(value, "^1[ \\t]*\\/[ \\t]*4[ \\t]*D", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.D14;
                return;
            }

            if (Regex.IsMatch(value, "^3[ \\t]*\\/[ \\t]*8[ \\t]*S", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.S38;
                return;
            }
            if (Regex.IsMatch(value, "^3[ \\t]*\\/[ \\t]*8[ \\t]*D", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.D38;
                return;
            }

            if (Regex.IsMatch(value, "^5[ \\t]*\\/[ \\t]*8[ \\t]*S", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.S58;
                return;
            }
            
            if (Regex.IsMatch(value, "^5[ \\t]*\\/[ \\t]*8[ \\t]*D", RegexOptions.IgnoreCase))
            {
                ParseInfo.Options.Fd = FDType.D58;
                return;
            }
           
            // Reached only when none of the ten patterns matched.
            ERROR_INVALID_VALUE(stmt);
           
        }
    }

}
