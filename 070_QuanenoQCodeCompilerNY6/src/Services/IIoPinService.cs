/*
 * Exposes the NY6 pin configuration as an INY6IoInfo view.
 */
using Quaneno.QCode.Compiler.NY6.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IIoPinService {
        INY6IoInfo AsIoInfo();
    }
}
