/*
 * Lazily builds and caches option fields keyed by DP. TryGetValue returns a cached field when one
 * exists; otherwise it asks the subclass's CreateField, using the config stored by Init, names the
 * new field from the DP description, sets Display and caches it. Before Init runs, CreateField
 * receives a null config.
 */
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.Bin.Html.Maps
{
    internal abstract class AbstractOptionMap : IOptionMap
    {
        #region ICacheMap

        private Dictionary<DP, IOptionField> _cache;
        private ConfigData _config;
        #endregion
        #region IOptionMap

        protected AbstractOptionMap()
        {
            _cache = new Dictionary<DP, IOptionField>();
        }

        /// <summary>
        /// 判斷此dp是否已註冊
        /// </summary>
        public bool ContainsKey(DP dp)
        {
            // Has a side effect: a successful check builds and caches the field.
            IOptionField option;
            return TryGetValue(dp, out option);
        }

        /// <summary>
        /// 取得欄位項目
        /// </summary>
        public IOptionField GetValue(DP dp)
        {
            // Returns null when CreateField yields nothing for this DP.
            IOptionField field;
            TryGetValue(dp, out field);
            return field;
        }

        /// <summary>
        /// 初始化工作
        /// </summary>
        public void Init(ConfigData htmlConfig)
        {
            _config = htmlConfig;
        }

        /// <summary>
        /// 取得欄位項目
        /// </summary>
        public bool TryGetValue(DP dp, out IOptionField field)
        {
            if (_cache.TryGetValue(dp, out field))
            {
                return true;
            }
            field = CreateField(dp, _config);
            // A null result is not cached, so each later lookup for this DP calls CreateField
            // again.
            if (field == null)
            {
                return false;
            }
            field.SetName(dp.GetDescription()); // set default DP-Name
            field.Display = dp;
            _cache.Add(dp, field);
            return true;
        }
        #endregion

        #region implement

        /// <summary>
        /// 產生欄位物件
        /// </summary>
        protected abstract IOptionField CreateField(DP displayItem, ConfigData config);

        #endregion
    }
}
