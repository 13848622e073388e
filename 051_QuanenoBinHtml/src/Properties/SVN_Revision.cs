/*
 * Holds the source revision number as a constant string.
 */
namespace Quaneno.Bin.Html.Properties
{
    internal class SVN_Revision
    {
        //AUTO-UPDATE!! SVN_Revision
        public const string Revision = "32774";
    }
}
