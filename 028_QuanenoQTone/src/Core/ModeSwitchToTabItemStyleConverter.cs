/*
 * Picks a tab item style from the switch type. None keeps the TabItemStyle created with the
 * converter, while any other switch type gets a new LastTabItemStyle. The wrong value type or a
 * non-Style target also returns the default.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Gui;
using System;
using System.Windows;

namespace Quaneno.QTone.Core
{
    internal class ModeSwitchToTabItemStyleConverter : IValueConverters
    {
        public ModeSwitchToTabItemStyleConverter()
            : base(new TabItemStyle()) { }

        public override Object Convert(Object value, Type targetType,
            Object parameter, System.Globalization.CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;
            if (value.GetType() != typeof(SwitchType) || targetType != typeof(Style))
                return DefaultValue;

            return (SwitchType)value == SwitchType.None ?
                DefaultValue /* 預設為正常樣式 */ : new LastTabItemStyle();
        }
    }
}
