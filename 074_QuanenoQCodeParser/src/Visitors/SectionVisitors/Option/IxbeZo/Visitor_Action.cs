/*
 * Reads two option statements, a compress switch and an integer frame rate, and writes them into
 * ParseInfo.Action. The constructor registers both token names in the shared service's token
 * table. Visit passes each token to its handler through the base class Visit helper, compress
 * first.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    class Visitor_Action : OptionPinItemVisitor
    {
        public Visitor_Action(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(new string[] 
            { 
                Tokens_Action.ActionCompress,
                Tokens_Action.ActionFrameRate,
                
            });
        }

        public override void Visit()
        {
            Visit(Compress, Tokens_Action.ActionCompress);
            Visit(FrameRate, Tokens_Action.ActionFrameRate);
        }

        void Compress(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // The match is case-insensitive and anchored at both ends, so "disable" and
                // "DISABLE" are accepted, but a padded " Disable" or "Disabled" falls through to
                // the invalid-value error.
                if (Regex.IsMatch(value, "^Disable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Action.Compress = false;
                    return;
                }
                if (Regex.IsMatch(value, "^Enable$", RegexOptions.IgnoreCase))                
                {
                    ParseInfo.Action.Compress = true;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        void FrameRate(CodeVariableAssignStatement stmt)
        {
            int v;
            if (GetValue(stmt, out v))
            {
                // Out-of-range rates are clamped and still stored after the error is reported. For
                // example, 200 is stored as 150 and 5 as 20, so once GetValue succeeds the stored
                // rate lies in 20..150.
                if (v > 150)
                {
                    v = 150;
                    ERROR_INVALID_VALUE(stmt);
                }
                if (v<20)
                {
                    v = 20;
                    ERROR_INVALID_VALUE(stmt);
                }
                ParseInfo.Action.FrameRate = v;
            }
        }
    }
}
