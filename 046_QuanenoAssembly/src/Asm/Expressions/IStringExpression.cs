namespace Quaneno.Assembly.Asm.Expressions
{
    /// <summary>
    /// Marks an expression whose value is a string (a literal, a string symbol or a joined
    /// string), so that operators and data directives treat it as text.
    /// </summary>
    internal interface IStringExpression : IExpression
    {
    }
}
