/*
 * Holds a revision number that forms the last part of the assembly's full and NuGet version
 * strings.
 */
namespace Quaneno.QCode.Compiler.Interfaces.Properties
{
    class SVN_Revision
    {
        public const string Revision = "31991";
    }
}
