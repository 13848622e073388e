/*
 * Looks up a Register by its name.
 */
using Quaneno.QCode.Compiler.NY6.Registers;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IRegisterService {

        Register GetRegisterByName(string name);
    }
}
