/*
 * Holds a gain or envelope curve as an observable list of CurveNode points, together with a
 * PatchSetting option that decides the default point count. The list object is created once and
 * then only cleared and refilled by Initialization, Load and Sort, so anything bound to
 * Items.Value stays attached.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Gain (NY2A)/Patch & Env (NY2B)
    /// </summary>
    public class Patch : NotifyData
    {
        /// <summary>
        /// Gain/Env Items
        /// </summary>
        public BaseOption<ObservableCollection<CurveNode>> Items { get; }

        /// <summary>
        /// Range
        /// </summary>
        public ListRuleOption<PatchSettingType> PatchSetting { get; }

        public Patch(ChipSeries series, RulesTable ruleTable, bool ruleEnable = true)
        {
            PatchSetting = new ListRuleOption<PatchSettingType>(PatchSettingType.Dual8, true, series, ItemType.PatchSetting, ruleTable, ruleEnable);

            Items = new BaseOption<ObservableCollection<CurveNode>>(new ObservableCollection<CurveNode>(), true, series);

            Initialization();
        }

        /// <summary>
        /// 重置Patch的值
        /// </summary>
        public void Reset()
        {
            // Re-reads PatchSetting.Value, so changing the setting before calling Reset changes
            // the point count.
            Initialization();
        }

        private void Initialization()
        {
            Items.Value.Clear();

            // Signle16 gives 16 points and any other setting gives 8. With the Dual8 starting
            // value, this builds abscissas 0 to 7, each at ordinate 100.
            int total = PatchSetting.Value == PatchSettingType.Signle16 ? 16 : 8;
            for (int i = 0; i < total; i++)
            {
                Items.Value.Add(new CurveNode(i, 100, Items.Value));
            }
        }

        /// <summary>
        /// 加载曲线节点
        /// </summary>
        /// <param name="nodes"></param>
        public void Load(ObservableCollection<CurveNode> nodes)
        {
            Items.Value.Clear();
            foreach (var item in nodes)
            {
                // New nodes are built so each one refers to this list rather than to the source
                // collection. The passed-in node objects themselves are never added.
                Items.Value.Add(new CurveNode(item.Abscissa, item.Ordinate, Items.Value));
            }
        }

        public void Add(int abscissa, int ordinate)
        {
            Items.Value.Add(new CurveNode(abscissa, ordinate, Items.Value));
        }

        public void Sort(Comparison<CurveNode> comparison)
        {
            if (Items.Value.Count > 0)
            {
                // ObservableCollection has no in-place sort, so the nodes are sorted in an array
                // and then re-added. Unlike Load, the same node objects are kept.
                CurveNode[] sortedNodes = Items.Value.ToArray();
                Array.Sort(sortedNodes, comparison);

                Items.Value.Clear();
                foreach (var item in sortedNodes)
                {
                    Items.Value.Add(item);
                }
            }
        }
    }
}
