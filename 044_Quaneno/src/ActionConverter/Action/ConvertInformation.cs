/*
 * Holds the state of converting an Action into another control file. That state is a target file
 * type, which defaults to vix, and seven integer counters that start at zero. Every property is a
 * plain getter and setter over its field, so nothing in the class changes the counters on its own;
 * callers must set them.
 */
using System;

namespace Quaneno.ActionConverter.Action
{
    /// <summary>
    /// Action转换为其他控制文件时的状态信息
    /// </summary>
    public class ConvertInformation
    {
        /// <summary>
        /// Target type used when the parameterless constructor is called.
        /// </summary>
        ConvertFileType type = ConvertFileType.vix;
        /// <summary>
        /// All seven counters start at zero and change only through their property setters.
        /// </summary>
        int portStateCount = 0;
        int dutyOnCount = 0;
        int dutyOffCount = 0;
        int outputTimeCount = 0;
        int actionMarkCount = 0;
        int specialCount = 0;
        int periodCount = 0;

        public ConvertInformation()
        {
        }

        /// <summary>
        /// Sets only the target type; the counters keep their zero defaults.
        /// </summary>
        public ConvertInformation(ConvertFileType Type)
        {
            type = Type;
        }

        #region 属性方法
        public ConvertFileType Type
        {
            set { type = value; }
            get { return type; }
        }

        public int PortStateCount
        {
            get { return portStateCount; }
            set { portStateCount = value; }
        }

        public int DutyOnCount
        {
            get { return dutyOnCount; }
            set { dutyOnCount = value; }
        }


        public int DutyOffCount
        {
            get { return dutyOffCount; }
            set { dutyOffCount = value; }
        }

        public int OutputTimeCount
        {
            get { return outputTimeCount; }
            set { outputTimeCount = value; }
        }

        public int ActionMarkCount
        {
            get { return actionMarkCount; }
            set { actionMarkCount = value; }
        }

        public int SpecialCount
        {
            get { return specialCount; }
            set { specialCount = value; }
        }

        public int PeriodCount
        {
            get { return periodCount; }
            set { periodCount = value; }
        }

        #endregion

    }

}
