/*
 * Describes, per field, which chip bodies an option value applies to, and the default, converter
 * and accepted values that go with it. A target is a family, a group or a single body id. Setting
 * supportAll makes the attribute match every body and freezes the targets at NIL. Match decides
 * whether a body is covered, and Accepts checks a value against the allowed list.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Options.Converters;

namespace Quaneno.QCode.Compiler.Options
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    internal class OptionValueAttribute : Attribute
    {
        private ChipFamily family = ChipFamily.NIL;
        /// <summary>
        /// series holds the group target, which is exposed as TargetGroup.
        /// </summary>
        private ChipGroup series = ChipGroup.NIL;
        private MaskRomId id = MaskRomId.NIL;
        private IOptionValueConverter converter;
        private object[] accepts;
        private object defaultValue;

        /// <summary>
        /// Set only through the bool constructor. When true, the three Target setters ignore
        /// assignments.
        /// </summary>
        private bool supportAll = false;

        public OptionValueAttribute() { }

        public OptionValueAttribute(ChipFamily family, object default_value)
        {
            this.family = family;
            this.defaultValue = default_value;
        }

        public OptionValueAttribute(ChipGroup group, object default_value)
        {
            this.series = group;
            this.defaultValue = default_value;
        }


        public OptionValueAttribute(bool overrideSupports)
        {
            this.supportAll = overrideSupports;
        }

        public ChipFamily TargetFamily
        {
            get { return family; }
            // Named arguments on an attribute are applied after the constructor runs. So when
            // supportAll is set, TargetFamily = x is dropped without notice.
            set
            {
                if (supportAll)
                {
                    return;
                }
                else
                {
                    family = value;
                }
            }
        }

        public ChipGroup TargetGroup
        {
            get { return series; }
            set
            {
                if (supportAll)
                {
                    return;
                }
                else
                {
                    series = value;
                }
            }
        }

        public MaskRomId TargetBody
        {
            get { return id; }
            set
            {
                if (supportAll)
                {
                    return;
                }
                else
                {
                    id = value;
                }
            }
        }

        public IOptionValueConverter Converter
        {
            get { return converter; }
            set { converter = value; }
        }

        public object[] AcceptsValues
        {
            get { return accepts; }
            set { accepts = value; }
        }

        public object DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        public bool Match(IMaskRom body)
        {
            if (supportAll)
                return true;

            // A null body matches only a supportAll attribute.
            if (body == null)
                return false;

            // Checked in the order family, group, body; the first target that is set and equals
            // the body's gives true. An attribute with all three targets NIL and supportAll false
            // matches nothing.
            if (family != ChipFamily.NIL && body.Family == family)
            {
                return true;
            }
            else if (series != ChipGroup.NIL && body.GetChipGroup() == series)
            {
                return true;
            }
            else if (this.TargetBody != MaskRomId.NIL && body.Id == TargetBody)
            {
                return true;
            }

            return false;
        }

        public bool Accepts(Object value)
        {
            // A null list accepts any value. Contains compares the boxed objects with Equals.
            if (accepts == null)
                return true;

            if ( accepts.Contains(value))
                return true;

            return false;
        }
    }
}
