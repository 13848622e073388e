/*
 * Revision string that QuanenoAssemblyInfo concatenates into its version constants.
 */
namespace Quaneno.Resources
{
    internal class SVN_Revision
    {
        public const string Revision = "31991";
    }
}
