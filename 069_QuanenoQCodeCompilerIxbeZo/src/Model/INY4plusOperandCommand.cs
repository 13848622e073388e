namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    /// <summary>
    /// Marks an operand command whose generated code can also be built for NY4plus.
    /// </summary>
    internal interface INY4plusOperandCommand
    {
    }
}
