/*
 * Holds a fixed revision string as a compile-time constant.
 */
namespace Quaneno.QCode.Compiler.NY6.Properties {
    class SVN_Revision {
        public const string Revision = "32323";
    }
}
