/*
 * Records elements with Add and answers IsReentrant for a given element.
 */
using Quaneno.QCode.Compiler.NY6.Model;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IElementReentrantGuardianService {
        bool IsReentrant(QCodeElement element);
        void Add(QCodeElement element);
    }
}
