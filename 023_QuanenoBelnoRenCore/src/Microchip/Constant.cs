/*
 * Renders a Microchip enum value as its first description, with null giving empty text.
 */
using System;
using Quaneno.Tools;
namespace Quaneno.BelnoRen.Core.Microchip
{
    internal class Constant : IConstant
    {
        internal static string GetValueString(object data)
        {
            return data == null ? string.Empty : IConstant.ToFirstString((Enum)data);
        }
    }
}
