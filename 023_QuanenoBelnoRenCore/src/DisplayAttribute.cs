/*
 * Two attribute kinds tag code elements with display text for one or more chip bodies.
 * AllowMultiple lets one element carry several instances, for example one per body group.
 */
using System;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Display属性
    /// 重载可以包含多个Body,以逗号隔开
    /// displayValues标记可以不连续
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    internal class ParsKeyAttribute : DisplayAttribute
    {
        internal ParsKeyAttribute(string displayValue, params object[] icBodys) : base(displayValue, icBodys)
        {
        }

        /// <summary>
        /// This array overload passes several display values, with the same body list, straight to
        /// the base. NameDisplayAttribute offers only the single-string form.
        /// </summary>
        internal ParsKeyAttribute(string[] displayValues, params object[] icBodys) : base(displayValues, icBodys)
        {
        }
    }

    /// <summary>
    /// Display属性
    /// 重载可以包含多个Body,以逗号隔开
    /// displayValues标记可以不连续
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    internal class NameDisplayAttribute : DisplayAttribute
    {
        internal NameDisplayAttribute(string displayValue, params object[] icBodys) : base(displayValue, icBodys)
        {
        }
    }
}
