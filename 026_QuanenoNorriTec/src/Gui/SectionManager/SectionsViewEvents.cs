/*
 * Carries event data for the section manager and the sections view: the selected or changed item,
 * section names, a length, an item index and a hotkey edit status.
 */
#region

using System;
using System.Windows.Forms;

using Quaneno.Action.Gui.ItemViewComponent.ItemView;

#endregion

namespace Quaneno.NorriTec.Gui.SectionManager
{
    public class SectionManagerEventArgs : EventArgs
    {
        public IViewItem SelectedItem { get; set; }

        public string SectionName { get; set; } = "";

        public Quaneno.Action.Core.ISection ChangedSection { get; set; }

        public double Length { get; set; }
    }

    public class SectionsViewEventArgs : EventArgs
    {
        public IViewItem Item { get; set; }

        public string OldName { get; set; } = "";

        public string NewName { get; set; } = "";

        /// <summary>
        /// The index defaults to -1 until whoever raises the event sets it, and the names default
        /// to empty strings rather than null.
        /// </summary>
        public int ItemIndex { get; set; } = -1;

        public HotkeyEdit HotkeyEditStatus { get; set; }
    }
}
