/*
 * Names a point in QCode source as a program element. The name starts empty and the location
 * starts as NullLocation.Instance until they are assigned.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Model {
    class QCodeLabel : IQCodeElement {
        private string name = "";

        public ITextLocation Location { get; set; } = NullLocation.Instance;

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
    }
}
