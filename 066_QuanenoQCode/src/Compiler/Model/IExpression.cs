namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// Expression of the program model.
    /// </summary>
    internal interface IExpression
    {
    }
}
