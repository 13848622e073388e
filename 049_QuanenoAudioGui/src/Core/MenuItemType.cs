/*
 * Menu commands, with their menu text as the Description, for two levels of the filter editor:
 * whole filter sections and the sentences inside one.
 */
using System.ComponentModel;

namespace Quaneno.Audio.Gui.Core
{
    public enum MenuItemType
    {
        [Description("New")]
        NewFilterSection,
        [Description("Open")]
        OpenFilterSection,
        [Description("Save")]
        SaveFilterSection,
        [Description("Save As")]
        SaveAsFilterSection,
        [Description("Add")]
        AddFilterSection,
        [Description("Insert")]
        InsertFilterSection,
        [Description("Remove")]
        RemoveFilterSection,

        /// <summary>
        /// Sentence commands reuse the texts "Add", "Insert" and "Remove" from the section
        /// commands, so only the member, not its text, tells them apart.
        /// </summary>
        [Description("Add")]
        AddFilterSentence,
        [Description("Insert")]
        InsertFilterSentence,
        [Description("Remove")]
        RemoveFilterSentence,
        [Description("Remove All")]
        RemoveAllFilterSentence,
        [Description("Up")]
        UpFilterSentence,
        [Description("Down")]
        DownFilterSentence,
        [Description("OK")]
        FilterOK,
        [Description("Cancel")]
        FilterCancel,
    }
}
