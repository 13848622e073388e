/*
 * Pairs a Title string with a Value string in two mutable fields.
 */
namespace Quaneno.BelnoRen.Core
{
    internal class Config
    {
        internal string Title;
        internal string Value;
    }
}
