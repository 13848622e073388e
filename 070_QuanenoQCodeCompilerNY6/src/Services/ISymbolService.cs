/*
 * Name-keyed lookup of QCodeSymbol entries through Exists and Get.
 */
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.NY6.Services {
    interface ISymbolService {
        bool Exists(string name);
        QCodeSymbol Get(string name);
    }
}
