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
        private Dictionary<OptionId, OptionAttribute> optionAttrs = new Dictionary<OptionId, OptionAttribute>();
        private Dictionary<String, List<OptionId>> optionNames = new Dictionary<string, List<OptionId>>();
        private Dictionary<OptionId, List<OptionValueAttribute>> optionValueAttrs = new Dictionary<OptionId, List<OptionValueAttribute>>();

        public OptionIdManager()
        {
            // UNKNOWN is skipped, so it never gets a name or attributes.
            foreach (var id in Enum.GetValues(typeof(OptionId)).OfType<OptionId>().Where(o => o != OptionId.UNKNOWN))
            {
                var attrs = id.GetType().GetMember(id.ToString()).First().GetCustomAttributes(false);
                var attr = attrs.OfType<OptionAttribute>().FirstOrDefault();

                // The lowercased option name is a lookup key; several ids may share one name in
                // different sections.
                if (attr != null && !string.IsNullOrEmpty(attr.Name))
                {
                    var key = attr.Name.ToLower();
                    if (!optionNames.ContainsKey(key))
                        optionNames[key] = new List<OptionId>();
                    optionNames[key].Add(id);
                }

                // Each QcTextAttribute text is added as another name under which the option can be
                // found.
                foreach (var item in attrs.OfType<Quaneno.QCode.Compiler.Util.QcTextAttribute>())
                {
                    if (!string.IsNullOrEmpty(item.Text))
                    {
                        var key2 = item.Text.ToLower();
                        if (!optionNames.ContainsKey(key2))
                            optionNames[key2] = new List<OptionId>();
                        optionNames[key2].Add(id);
                    }
                }

                // Stored even when null, so the indexers below may return null for ids with no
                // OptionAttribute.
                optionAttrs[id] = attr;

                //save option value attributes
                var valattrs = attrs.OfType<OptionValueAttribute>().ToList();
                // The comparer returns 0 for every pair, so this sort imposes no ordering.
                valattrs.Sort((p, q) =>
                {
                    return 0;
                });

                if (!optionValueAttrs.ContainsKey(id))
                    optionValueAttrs[id] = new List<OptionValueAttribute>();

                optionValueAttrs[id].AddRange(valattrs);
            }
        }

        public OptionId FindOptionId(string key, SectionId section = SectionId.OPTION)
        {
            // 特殊:兼容老文件
            if (string.Equals("ir_carrier", key, StringComparison.OrdinalIgnoreCase))
            {
                return OptionId.old_IR_CARRY;
            }

            var options = this.optionNames.Where(o => string.Equals(o.Key, key.Trim(), StringComparison.OrdinalIgnoreCase));
            if (options.Count() == 0)
                return OptionId.UNKNOWN;

            foreach (var opt in options.SelectMany(kvp => kvp.Value))
            {
                // Returns the first id whose section matches; a name known only in other sections
                // yields UNKNOWN.
                if (this.optionAttrs[opt].Section == section)
                    return opt;
            }

            return OptionId.UNKNOWN;
        }

        public OptionValueAttribute GetAccept(OptionId key, IMaskRom body)
        {
            List<OptionValueAttribute> attrs;

            if (!this.optionValueAttrs.TryGetValue(key, out attrs))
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
                foreach (var kvp in this.optionAttrs)
                {
                    if (kvp.Value != null && kvp.Value.IsMandatory)
                    {
                        yield return kvp.Key;
                    }
                }
            }
        }

        public Type GetConverterType(OptionId key)
        {
            return this.optionAttrs[key].ConverterType;
        }

        public SectionId GetAvailableSection(OptionId key)
        {
            return this.optionAttrs[key].Section;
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

        public String GetName(OptionId key)
        {
            return this.optionAttrs[key].Name;
        }

        private OptionValueAttribute GetMatchValueAttribute(OptionId id, IMaskRom body)
        {
            OptionValueAttribute default_attr = null;

            foreach (OptionValueAttribute p in this.optionValueAttrs[id])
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
