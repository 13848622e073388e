/*
 * Exposes one compile-time string constant, Revision, on an otherwise empty class.
 */
namespace Quaneno.QCode.Compiler.NY45.Properties {
    internal class SVN_Revision {
        public const string Revision = "32323";

        public SVN_Revision() {
        }
    }
}
