using System;
/// <summary>
/// SectionEditorEventArgs
/// 這個類是用來傳遞 SectionEditor 的事件相關參數
/// Create Date : 2011.12.05
/// </summary>
namespace Quaneno.NorriTec.Gui.SectionEditor
{
    // SectionEditor的 EventHandlingArgument
    public class SectionEditorEventArgs : EventArgs
    {

        // 用來判斷Simulation的游標位置
        public double CursorLineOffset { get; set; }

        // 用來判斷Simulation的範圍
        public Quaneno.Action.Gui.ActionComponent.Range SelectedRange { get; set; }

        // 用來判斷Unit目前位置
        // 判讀播放進度
        public Quaneno.Action.Gui.ActionComponent.Coordinates CurrentLocation { get; set; }
    }
}
