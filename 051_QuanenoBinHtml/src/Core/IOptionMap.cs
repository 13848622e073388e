/*
 * Lookup from a DP key to its option field, prepared by Init from a configuration.
 */
namespace Quaneno.Bin.Html.Core
{
    interface IOptionMap
    {
        void Init(IConfigImp htmlConfig);
        bool TryGetValue(DP dp, out IOptionField field);
        IOptionField GetValue(DP dp);
        bool ContainsKey(DP dp);
    }
}
