/*
 * Stores QCodeLabel objects through Add and finds them by name with Contains and GetLabel.
 */
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface ILabelService
    {
        bool Contains( string name );
        QCodeLabel GetLabel( string name );
        void Add(QCodeLabel label);
    }
}
