/*
 * Declares an existence check and retrieval of labels by name.
 */
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    interface ILabelService
    {
        bool Contains(string name);

        QCodeLabel GetLabel(string name);

    }
}
