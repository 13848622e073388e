using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Options
{
    class OptionIdManager
    {
        // The tables are read from the attributes once and shared by every manager; nothing changes
        // them afterwards.
        private static readonly Dictionary<OptionId, List<OptionAttribute>> optionAttrs = new Dictionary<OptionId, List<OptionAttribute>>();
        private static readonly Dictionary<String, List<OptionId>> optionNames = new Dictionary<string, List<OptionId>>();
        private static readonly Dictionary<OptionId, List<OptionValueAttribute>> optionValueAttrs = new Dictionary<OptionId, List<OptionValueAttribute>>();

        static OptionIdManager()
        {
            // Each name of an option (the member and the other names of its value) is read, so the
            // attributes count whichever name carries them. UNKNOWN is skipped, so it never gets a
            // name or attributes.
            foreach (var field in EnumFields.All(typeof(OptionId)))
            {
                var id = (OptionId)field.GetValue(null);
                if (id == OptionId.UNKNOWN)
                {
                    continue;
                }
                var attrs = field.GetCustomAttributes(false);

                if (!optionAttrs.ContainsKey(id))
                    optionAttrs[id] = new List<OptionAttribute>();
                if (!optionValueAttrs.ContainsKey(id))
                    optionValueAttrs[id] = new List<OptionValueAttribute>();

                // One OptionAttribute per section that takes the option. The lowercased option name
                // is a lookup key; several ids may share one name in different sections.
                foreach (var attr in attrs.OfType<OptionAttribute>())
                {
                    optionAttrs[id].Add(attr);
                    addName(attr.Name, id);
                }

                // Each QcTextAttribute text is added as another name under which the option can be
                // found.
                foreach (var item in attrs.OfType<Quaneno.QCode.Compiler.Util.QcTextAttribute>())
                {
                    addName(item.Text, id);
                }

                // The value attributes are taken from the first name that carries any, so a copy
                // on another name is not counted twice.
                var valattrs = attrs.OfType<OptionValueAttribute>().ToList();
                if (optionValueAttrs[id].Count == 0)
                {
                    optionValueAttrs[id].AddRange(valattrs);
                }
            }
        }

        private static void addName(string name, OptionId id)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            var key = name.ToLower();
            if (!optionNames.ContainsKey(key))
                optionNames[key] = new List<OptionId>();
            if (!optionNames[key].Contains(id))
                optionNames[key].Add(id);
        }

        public OptionId FindOptionId(string key, SectionId section = SectionId.OPTION)
        {
            // 特殊:兼容老文件
            if (string.Equals("ir_carrier", key, StringComparison.OrdinalIgnoreCase))
            {
                return OptionId.old_IR_CARRY;
            }

            List<OptionId> options;
            if (key == null || !optionNames.TryGetValue(key.Trim().ToLower(), out options))
                return OptionId.UNKNOWN;

            foreach (var opt in options)
            {
                // Returns the first id taken by the section; a name known only in other sections
                // yields UNKNOWN.
                if (optionAttrs[opt].Any(o => o.Section == section))
                    return opt;
            }

            return OptionId.UNKNOWN;
        }

        public OptionValueAttribute GetAccept(OptionId key, IMaskRom body)
        {
            List<OptionValueAttribute> attrs;

            if (!optionValueAttrs.TryGetValue(key, out attrs))
                return null;

            // Zero or one match returns directly, possibly null.
            var accepts = attrs.Where(o => o.Match(body));
            if (accepts.Count() <= 1)
                return accepts.FirstOrDefault();

            //matching order:
            //targetBody
            //targetGroup
            //targetFamily
            //supports:all
            OptionValueAttribute ret = null;

            // Most specific wins: body id, then group, then family.
            ret = accepts.FirstOrDefault(o => o.TargetBody != MaskRomId.NIL);
            if (ret != null)
                return ret;

            ret = accepts.FirstOrDefault(o => o.TargetGroup != ChipGroup.NIL);
            if (ret != null)
                return ret;

            ret = accepts.FirstOrDefault(o => o.TargetFamily != ChipFamily.NIL);
            if (ret != null)
                return ret;

            // Reached when several match and all are supportAll ones with NIL targets.
            throw new ArgumentException("should not reach here!");
        }

        /// <summary>
        /// Lazily enumerated; ids with no OptionAttribute are never mandatory.
        /// </summary>
        public IEnumerable<OptionId> Mandatory
        {
            get
            {
                foreach (var kvp in optionAttrs)
                {
                    if (kvp.Value.Any(o => o.IsMandatory))
                    {
                        yield return kvp.Key;
                    }
                }
            }
        }

        /// <summary>
        /// Null for an option without a converter.
        /// </summary>
        public Type GetConverterType(OptionId key)
        {
            List<OptionAttribute> attrs;
            if (!optionAttrs.TryGetValue(key, out attrs))
                return null;
            return attrs.Select(o => o.ConverterType).FirstOrDefault(o => o != null);
        }

        /// <summary>
        /// The first section that takes the option; UNKNOWN for an option without a section.
        /// </summary>
        public SectionId GetAvailableSection(OptionId key)
        {
            List<OptionAttribute> attrs;
            if (!optionAttrs.TryGetValue(key, out attrs) || attrs.Count == 0)
                return SectionId.UNKNOWN;
            return attrs[0].Section;
        }

        /// <summary>
        /// Null when no value attribute matches the body.
        /// </summary>
        public object GetDefaultValue(OptionId id, IMaskRom body)
        {
            var optionValueAttr = this.GetAccept(id, body);

            if (optionValueAttr == null)
                return null;

            return optionValueAttr.DefaultValue;
        }

        /// <summary>
        /// The script name of the option; its text when it has none.
        /// </summary>
        public String GetName(OptionId key)
        {
            List<OptionAttribute> attrs;
            if (optionAttrs.TryGetValue(key, out attrs))
            {
                var named = attrs.FirstOrDefault(o => !string.IsNullOrEmpty(o.Name));
                if (named != null)
                    return named.Name;
            }
            return key.QcText();
        }

        private OptionValueAttribute GetMatchValueAttribute(OptionId id, IMaskRom body)
        {
            OptionValueAttribute default_attr = null;

            foreach (OptionValueAttribute p in optionValueAttrs[id])
            {
                // An attribute with no targets is kept as the fallback and returned only if
                // nothing else matches.
                if (p.TargetFamily == ChipFamily.NIL
                    && p.TargetGroup == ChipGroup.NIL
                    && p.TargetBody == MaskRomId.NIL)
                {
                    default_attr = p;
                    continue;
                }

                if (p.TargetBody == body.Id)
                    return p;

                if (p.TargetGroup == body.GetChipGroup())
                    return p;

                if (p.TargetFamily == body.Family)
                    return p;
            }

            return default_attr;
        }
    }
}
