/*
 * Holds constant revision and build-date strings and contains no logic.
 */
namespace Quaneno.Assembly
{
    class SVN_Revision
    {
        public const string Revision = "32970";
        public const string BuildDate = "250909";
    }
}
