/*
 * A label registry by name: Add registers a label, and Exists and Get query it.
 */
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface ILabelService {
        bool Exists(string name);
        QCodeLabel Get(string name);
        void Add(QCodeLabel label);
    }
}
