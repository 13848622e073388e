/*
 * Plain mutable holder for an operation window's state with no behaviour of its own. Nothing ties
 * HasSelectedRange to SelectedRange, so callers keep the two consistent.
 */
using System.Collections.Generic;

/// <summary>
/// ActionWindowStatus
/// 這個類是用來存取操作畫面的狀態
/// Create Date : 2011.12.05
/// </summary>
namespace Quaneno.NorriTec.Gui.SectionEditor
{
    // 操作畫面狀態類
    public class ActionWindowStatus
    {
        public string Name { get; set; } = string.Empty;
        public double CursorLineOffset { get; set; }
        public bool HasSelectedRange { get; set; }
        public Quaneno.Action.Gui.ActionComponent.Range SelectedRange { get; set; }

        public List<string> SelectedPinNames { get; set; } = new List<string>();
    }
}
