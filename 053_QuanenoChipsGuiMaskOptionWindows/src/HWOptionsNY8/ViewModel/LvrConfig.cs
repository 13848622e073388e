using System;
using Quaneno.Core;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    /// <summary>
    /// LVR config data type
    /// </summary>
    public struct LvrConfig
    {
        /// <summary>
        /// LVR voltage table, ascending order
        /// </summary>
        static readonly LvrVoltage[] voltageTable = new[]
        {
            LvrVoltage.Lvr_No_Limit,
            LvrVoltage.Lvr_2_2V,
            LvrVoltage.Lvr_D2_4V,
            LvrVoltage.Lvr_D2_5V,
            LvrVoltage.Lvr_D2_6V,
            LvrVoltage.Lvr_D2_7V,
            LvrVoltage.Lvr_D2_8V,
            LvrVoltage.Lvr_D2_9V,
            LvrVoltage.Lvr_D3_3V,
            LvrVoltage.Lvr_D3_5V,
            LvrVoltage.Lvr_D4_2V
        };

        /// <summary>
        /// create a lvr config class instance
        /// </summary>
        /// <param name="defaultLvr">default lvr value</param>
        /// <param name="table">enable table</param>
        /// <param name="lowestWarning">the lowest lvr or highest(true:the lowest)</param>
        public LvrConfig(LvrVoltage defaultLvr, bool[] table, bool lowestWarning = true)
        {
            // The table is stored by reference, so later edits to the caller's array show up here.
            DefaultLvr = defaultLvr;
            EnableTable = table;
            #region 实例化WarningLvr
            // A null table means no warning voltage at all.
            if (table == null)
            {
                WarningLvr = LvrVoltage.NA;
                return;
            }
            // find the first enabled option
            var index = -1;
            // Index i of the table lines up with voltageTable[i], so the table must follow the
            // same ascending order.
            for (int i = 0; i < table.Length; i++)
            {
                if (table[i])
                {
                    index = i;
                    break;
                }
            }
            //table is nothing enable
            if (index == -1 || index >= voltageTable.Length)
            {
                // No enabled option, or one past the end of voltageTable, gives no warning
                // voltage.
                WarningLvr = LvrVoltage.NA;
                return;
            }
            //get lvr value by option
            if (lowestWarning)
            {
                // The first enabled option is the lowest allowed voltage; for example, enabling
                // only index 2 and up gives Lvr_D2_4V.
                WarningLvr = voltageTable[index];
                //ignore same value
                if (WarningLvr == DefaultLvr)
                    WarningLvr = LvrVoltage.NA;
            }
            else
            {
                // Returns -1 when DefaultLvr is not in voltageTable, for example NA.
                var defaultIndex = Array.IndexOf(voltageTable, DefaultLvr);
                //the highest option is default
                if (index == defaultIndex || defaultIndex <= 0)
                {
                    // The first enabled option is the default itself, or no voltage lies below the
                    // default, so there is nothing to warn about.
                    WarningLvr = LvrVoltage.NA;
                }
                else
                {
                    //获取比默认配置小一个的电压
                    WarningLvr = voltageTable[defaultIndex - 1];
                }
            }
            #endregion
        }


        /// <summary>
        /// 获取默认的Lvr配置
        /// </summary>
        public LvrVoltage DefaultLvr;

        /// <summary>
        /// 获取Lvr报警电压
        /// 与默认配置一致的情况下会被处理为NA
        /// </summary>
        public LvrVoltage WarningLvr;

        /// <summary>
        /// Lvr选项enable列表
        /// </summary>
        public bool[] EnableTable;
    }
}
