/*
 * Declares lookup of a Register object by its register name.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface IRegisterService
    {
        Register GetRegisterByName(string registerName);
    }
}
