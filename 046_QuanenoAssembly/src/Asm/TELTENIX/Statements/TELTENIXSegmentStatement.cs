/*
 * Adapts the generic segment statement for TELTENIX. A fixed list of segment names counts as
 * reserved, and two names are replaced by longer ones before use.
 */
using System;
using System.Linq;

using Quaneno.ElfFormat;
using Quaneno.Assembly.Asm.TELTENIX.ProcessState;
using Quaneno.Assembly.Asm.Statements;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Listings;

namespace Quaneno.Assembly.Asm.TELTENIX.Statements
{
    class TelteNixSegmentStatement : SegmentStatement
    {
        /// <summary>
        /// Names are lowered before they are compared with this list, so every entry must stay in
        /// lower case to match.
        /// </summary>
        string[] pattern =
        {
            "testprogram",
            "cb_section",
            "tsttm2_int",
            "tsttm1_int",
            "tsttm0_int",
            "tstft_int",
            "tstst_int",
            "tstext_int",
            "tstadc_int",
            "tstksb_int",
            "tsthwdprom",
            "tstdprom",
            "tstnmib",
            "tstresb",
            "tstbrk"
        };

        public TelteNixSegmentStatement(ISrcLoc location, IExpression expr) : base(location, expr, null, false)
        { }

        protected override bool IsReserved(string segmentName)
        {
            string sname_lower = segmentName.ToLower();
            // The whole name must match: "TestProgram" is reserved, while "testprogram2" is not.
            if (pattern.Contains(sname_lower))
            { 
                return true;
            }
            return false;
        }

        /// <summary>
        /// The replacement ignores case and is applied to the name the base returns. "KS_INT"
        /// becomes "ksb_int", "tstks_int" becomes "tstksb_int", and any other name is returned as
        /// it is.
        /// </summary>
        protected override string GetName(IAssemblingContext context)
        {
            var name = base.GetName(context);
            if(name.Equals("ks_int", StringComparison.OrdinalIgnoreCase))
            { return "ksb_int";}
            if (name.Equals("tstks_int", StringComparison.OrdinalIgnoreCase))
            { return "tstksb_int"; }
            return name;
        }
    }
}
