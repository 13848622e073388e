/*
 * Supplies the revision number and build-date stamp as string constants.
 */
namespace Quaneno.Web.Plugin
{
    internal class SVN_Revision
    {
        public const string Revision = "32670";
        public const string BuildDate = "250905";
    }
}
