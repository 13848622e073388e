namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// Accepted form of one parameter of a command.
    /// </summary>
    interface IParameterPattern
    {
    }
}
