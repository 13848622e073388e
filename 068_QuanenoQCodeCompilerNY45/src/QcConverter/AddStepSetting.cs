/*
 * Keeps a list of text insertions keyed by section and path name. AddInsert fills the list and
 * CheckInsert queries it; entries are only ever appended, never removed.
 */
using Quaneno.QCode.Syntax.Transform;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class AddStepSetting : IAddStepSetting
    {
        private List<AddItem> items = new List<AddItem>();
        #region IAddStepSetting メンバー

        /// <summary>
        /// Returns this so calls can be chained. Adding the same section and path twice keeps both
        /// entries.
        /// </summary>
        public AddStepSetting AddInsert(Quaneno.QCode.SectionId section, string pathName, string content)
        {
            items.Add(new AddItem() { Section = section, PathName = pathName, Content = content });
            return this;
        }

        #endregion

        #region IAddStepSetting メンバー

        public bool CheckInsert(Quaneno.QCode.SectionId section, string pathName, out string content)
        {
            // The section must be equal and the path name matches ignoring case. When several
            // entries match, the first one added wins.
            var item = items.FirstOrDefault((o) => o.Section == section && string.Compare(o.PathName, pathName, true) == 0);
            if (item == null)
            {
                // When nothing matches, content is an empty string rather than null.
                content = String.Empty;
                return false;
            }
            content = item.Content;
            return true;
        }
        #endregion

        class AddItem
        {
            public Quaneno.QCode.SectionId Section;
            public string PathName;
            public string Content;
        }
    }
}
