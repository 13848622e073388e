/*
 * Marks a field with the chip family it belongs to and an enabled flag, which is true unless the
 * constructor is given false.
 */
using System;

namespace Quaneno.BelnoRen.Core;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
internal class ChipInformationAttribute : Attribute
{
    internal FamilyType FamilyType { get; private set; }

    internal bool Enable { get; private set; }

    internal ChipInformationAttribute(FamilyType familyType, bool enable = true)
    {
        Enable = enable;
        FamilyType = familyType;
    }
}
