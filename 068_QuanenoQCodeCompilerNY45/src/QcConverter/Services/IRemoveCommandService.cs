/*
 * Decides whether a step must be removed, returning a display name through an out parameter.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.QcConverter.Services
{
    interface IRemoveCommandService
    {
        bool NeedRemove(Step step, out string displayName);
    }
}
