/*
 * Takes a register name and returns the matching Register.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IRegisterService
    {
        Register GetRegisterByName(string name);
    }
}
