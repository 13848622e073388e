/*
 * Marks an enum field as available on certain chips, by family, chip group or mask ROM id, or
 * unconditionally through a fixed default.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Util
{
    [AttributeUsage(
    AttributeTargets.Field,
    AllowMultiple = true)]
    internal class SupportsAttribute:Attribute
    {
        private bool? defaultValue;

        public SupportsAttribute()
        {
        }

        public SupportsAttribute(bool defaultValue)
        {
            this.defaultValue = defaultValue;
        }

        public ChipFamily[] TargetFamilies { get; set; }
        public ChipGroup[] TargetGroups { get; set; }
        public MaskRomId[] TargetBodies { get; set; }

        public bool Supports(IMaskRom body)
        {
            // A default given to the constructor overrides every target list and also applies to a
            // null chip.
            if(defaultValue.HasValue) { return defaultValue.Value; }
            if (body == null) { return false; }
            // The lists are tried in the order family, group, then id, and any one match suffices.
            // An attribute with no lists and no default supports nothing.
            if (TargetFamilies != null && Array.Exists(TargetFamilies, o => o == body.Family)) { return true; }
            if (TargetGroups != null && Array.Exists(TargetGroups, o => o == Utility.GetChipGroup(body))) { return true; }
            if (TargetBodies != null && Array.Exists(TargetBodies, o => o == body.Id)) { return true; }
            return false;
        }
    }
}
