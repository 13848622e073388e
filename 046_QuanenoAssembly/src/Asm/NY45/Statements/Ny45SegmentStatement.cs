/*
 * Segment directive for this dialect. The base does the work and consults IsReserved for the
 * segment name, and the constructor always passes true as the last base argument.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Util;

    internal class Ny45SegmentStatement : SegmentStatement
    {
        #region Constructors

        public Ny45SegmentStatement(ISrcLoc location, IExpression name_expr, IExpression addr_expr)
            : base(location, name_expr, addr_expr, true)
        {
        }

        #endregion Constructors

        #region ProtectedMethods

        /// <summary>
        /// Only cb_section is reserved, compared ignoring case, so CB_Section also matches.
        /// </summary>
        protected override bool IsReserved(string segmentName)
        {
            if (segmentName.Equals("cb_section", System.StringComparison.OrdinalIgnoreCase)) return true;

            return false;
        }

        #endregion
    }
}
