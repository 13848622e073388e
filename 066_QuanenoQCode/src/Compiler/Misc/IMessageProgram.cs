/*
 * QCode program that also carries collected messages and a CanCodeGen flag for code generation.
 */
namespace Quaneno.QCode.Compiler
{
    internal interface IMessageProgram : IQCodeProgram
    {
        bool CanCodeGen { get; }

        MessageCollector Messages { get; }
    }
}
