/*
 * Set up with Init from a ConfigData, then looked up by DP key.
 */
namespace Quaneno.Bin.Html
{
    interface IOptionMap
    {
        void Init(ConfigData htmlConfig);
        bool TryGetValue(DP dp, out IOptionField field);
        IOptionField GetValue(DP dp);
        bool ContainsKey(DP dp);
    }
}
