using System;
/// <summary>
/// SectionsViewEventArgs
/// 這個類是用來做Actionable的Item管理功能，包含移除Item
/// Create Date : 2011.12.05
/// </summary>
namespace Quaneno.NorriTec.Gui.SectionEditor
{
    // SectionEditor的 EventHandlingArgument
    public class SectionsViewEventArgs : EventArgs
    {
        // Item
        public Quaneno.Action.Gui.ItemViewComponent.ItemView.IViewItem Item { get; set; }
    }
}
