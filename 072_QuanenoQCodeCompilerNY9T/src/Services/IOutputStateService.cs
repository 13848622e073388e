/*
 * Declares output state lookup by name with name-keyed reference counting.
 */
namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface IOutputStateService
    {
        void AddRefCount(string name);

        bool Contains(string name);

        IQCodeOutputState GetOutputState(string name);
    }
}
