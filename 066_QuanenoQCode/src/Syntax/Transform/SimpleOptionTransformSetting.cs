/*
 * Collects option edits for a transform pass. Additions go into one list, while changes and
 * removals share another list, where a null Value marks a removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax.Transform {
    class SimpleOptionTransformSetting : IOptionTransformSetting
    {
        readonly List<OptionItem> adds;
        readonly List<OptionItem> changes;

        public SimpleOptionTransformSetting()
        {
            this.adds = new List<OptionItem>();
            changes = new List<OptionItem>();
        }

        /// <summary>
        /// Additions are returned in the order they were registered, without merging duplicates.
        /// </summary>
        IEnumerable<OptionItem> IOptionTransformSetting.AddItems { get { return adds; } }

        bool IOptionTransformSetting.CheckChange(string key, out string replaceValue, SectionId section)
        {
            // Only the first entry that matches the key (ignoring case) and the section counts, so
            // the earliest registration for a key wins. A removal entry gives false and an empty
            // string.
            var o = changes.FirstOrDefault(i => String.Compare(key, i.Key, true) == 0 && i.Section == section);
            if (o == null || o.Value == null)
            {
                replaceValue = String.Empty;
                return false;
            }
            
            replaceValue = o.Value;
            return true;
        }

        bool IOptionTransformSetting.CheckRemove(string key, SectionId section)
        {
            var o = changes.FirstOrDefault(i => String.Compare(key, i.Key, true) == 0 && i.Section == section);
            // For example, RemoveExistOption("Speed") followed by ChangeExistOption("Speed", "1")
            // makes this return true and makes CheckChange return false.
            return o != null && o.Value == null;
        }

        public void ChangeExistOption(string key, string value, SectionId section = SectionId.OPTION)
        {
            changes.Add(new OptionItem(key, value, section));
        }

        public void RemoveExistOption(string key, SectionId section = SectionId.OPTION)
        {
            changes.Add(new OptionItem(key, null, section));
        }

        public void AddNewOption(string key, string value, SectionId section = SectionId.OPTION)
        {
            adds.Add(new OptionItem(key, value, section));
        }
    }
}
