namespace Quaneno.QCode.Syntax.Transform.details
{
    /// <summary>
    /// Bit widths of the variables that the transforms declare.
    /// </summary>
    static class VarType
    {
        /// <summary>
        /// An 8-bit register variable (VAR8), wide enough for a channel number up to 255.
        /// </summary>
        public const int RegisterInt = 8;
    }
}
