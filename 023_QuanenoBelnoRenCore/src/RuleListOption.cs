/*
 * An option that runs its changes through rules and also carries its allowed choices. The
 * constructor asks OptionFactory for the choices of the option type and wraps each one in an
 * enabled OptionBase keyed by the choice itself, ready for selection controls to bind to.
 */
using Quaneno.BelnoRen.Core.Factory;
using Quaneno.BelnoRen.Core.Rules;
using Quaneno.Util;
namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// –D™ÌøÔ∂µ™¯æ‹¶Ê°BÆıÙ•Øh∆„ßP■Ç
    /// </summary>
    /// <typeparam name="T">–D™ÌøÔ∂µ°A[¥cl§l°B√Ë-µ£ø˝]°C</typeparam>
    internal class RuleListOption<T> : RuleOption<T>
    {



        #region internal Properties

        /// <summary>
        /// ¶C©Ò¶W°C
        /// </summary>
        public ObservableDictionary<T, OptionBase<T>> List { get; internal set; }
        #endregion

        /// <summary>
        /// Ω—« RuleListOption °C
        /// </summary>
        /// <param name="value">–D™ÌÀøÔ∂µÆ»≠»°C</param>
        /// <param name="enabled">–D™ÌÀøÔ∂µÆ»à Ø§_°C</param>
        /// <param name="optionType">–D™ÌøÔ∂µ™¯æ‹°C</param>
        /// <param name="rulesTable">–D™Ìê˛•b Ø°F−h Ø∏m¨Ã◊∏°C</param>
        /// <param name="allowChange">§_Øı¥ˆ≠»</param>
        internal RuleListOption(T value, bool enabled, ItemType optionType, RulesTable rulesTable, bool allowChange = false) : base(value, enabled, optionType, rulesTable, allowChange)
        {

            // The list is fetched only once, at construction, so choices added to the factory
            // afterwards do not appear.
            var list = OptionFactory.GetList<T>(optionType);
            List = new ObservableDictionary<T, OptionBase<T>>();
            // A null list leaves List empty but never null, so bindings can always enumerate it.
            if (list == null)
            {
                return;
            }
            foreach (var item in list)
            {
                // Indexer assignment means a repeated item overwrites the earlier entry instead of
                // throwing. Each wrapper takes its text from OptionFactory.GetOptionText for that
                // item.
                List[item] = new OptionBase<T>(item, true);
            }
        }
    }
}
