/*
 * Build-stamp string constants holding a revision and a build date.
 */
namespace Quaneno.QFile
{
    internal class SVN_Revision
    {
        public const string Revision = "32862";
        public const string BuildDate = "250819";

    }
}
