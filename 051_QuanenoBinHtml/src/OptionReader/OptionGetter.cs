using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Html.OptionReader
{
    /// <summary>
    /// オプションクラス取得クラス
    /// IOptionMap から 値を取得し、 ルール変換を行ってIOptionFieldを返す
    /// </summary>
    class OptionGetter : IOptionGetter
    {
        /// <summary> DP から OptionFieldへのマップ </summary>
        private readonly IOptionMap _optionMap;

        /// <summary> ルール </summary>
        private readonly IRuleMap _ruleMap;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="optionMap">XMLオプション</param>
        /// <param name="ruleMap">ルール</param>
        public OptionGetter(IOptionMap optionMap, IRuleMap ruleMap)
        {
            this._optionMap = optionMap;
            this._ruleMap = ruleMap;
        }

        /// <summary>
        /// オプション一覧を返す
        /// </summary>
        public IList<IOptionField> Get(IList<DP> displayItem)
        {
            // There is one field for each DP, in the same order, and a field can be null if the
            // map gives null.
            return displayItem.Select(dp => this.Get(dp)).ToList();
        }

        /// <summary>
        /// オプションクラスを返す
        /// </summary>
        public IOptionField Get(DP dp)
        {
            // The value from the option map is replaced by its rule conversion when a rule exists
            // for the DP.
            var f = _optionMap.GetValue(dp);

            if (_ruleMap.ContainsKey(dp))
            {
                f = _ruleMap[dp].Convert(f);
            }

            return f;
        }

        /// <summary>
        /// オプションがあるか調べる
        /// </summary>
        public bool Contains(DP displayItem)
        {
            // Only the option map is checked; a rule on its own does not count.
            return _optionMap.ContainsKey(displayItem);
        }
    }
}
