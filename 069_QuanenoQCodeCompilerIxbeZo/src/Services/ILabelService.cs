/*
 * Stores QCodeLabel entries with Add and looks them up by name.
 */
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface ILabelService
    {
        bool Exists(string name);
        QCodeLabel Get(string name);

        void Add(QCodeLabel label);
    }
}
