/*
 * Tells whether a label with the given name is known.
 */
namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface ILabelService
    {
        bool Contains(string name);
    }
}
