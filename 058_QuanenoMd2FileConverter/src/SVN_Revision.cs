/*
 * Holds revision and build-date identifiers as string constants.
 */
namespace Quaneno.Md2FileConverter
{
    internal class SVN_Revision
    {
        public const string Revision = "32686";
        public const string BuildDate = "250904";
    }
}
