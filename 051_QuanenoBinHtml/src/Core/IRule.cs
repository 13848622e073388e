/*
 * A rule that converts an option field and can chain further rules.
 */
namespace Quaneno.Bin.Html.Core
{
    interface IRule
    {
        IOptionField Convert(IOptionField orig);
        void Append(IRule rule);
    }
}
