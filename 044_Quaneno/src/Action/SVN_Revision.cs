/*
 * Keeps a revision number and a build date as compile-time string constants.
 */
namespace Quaneno.Action
{
    internal class SVN_Revision
    {
        public const string Revision = "32686";
        public const string BuildDate = "250905";
    }
}
