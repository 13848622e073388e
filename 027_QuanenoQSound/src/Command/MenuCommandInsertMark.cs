/*
 * Inserts cue-point marks at the wave view's selection: one at the baseline start, and a second at
 * the baseline end when the selection is non-empty. All the marks go into one undo step and are
 * added to the file. The wave marks and split preview are then refreshed.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Service;
using Quaneno.QSound.UndoRedo;
using System;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.Command
{
    /// <summary>
    /// 插入标记命令
    /// </summary>
    class MenuCommandInsertMark : MenuCommand
    {
        /// <summary>
        /// 获取菜单命令显示文本
        /// </summary>
        public override string Text
        {
            get
            {
                return "&Insert Mark";
            }
        }


        /// <summary>
        /// 获取菜单显示图标
        /// </summary>
        public override System.Drawing.Image Image
        {
            get
            {
                return Properties.Resources.InsertMark;
            }
        }

        public override string ShortcutKeyDisplayString => " M";

        /// <summary>
        /// 运行
        /// </summary>
        public override void Run()
        {
            WaveCuePoint[] cues = new WaveCuePoint[1];
            // Any non-zero length, positive or negative, adds the end mark as well. The end mark
            // enters the file's list before the start mark.
            if (FormSingleton.WaveComponent.SelectedLength != 0)
            {
                cues = new WaveCuePoint[2];
                cues[1] = new WaveCuePoint(FormSingleton.WaveComponent.BaseLineEnd, FormSingleton.WaveComponent.BaseLineEnd);
                CurrentFile.CuePoints.Add(cues[1]);
            }
            cues[0] = new WaveCuePoint(FormSingleton.WaveComponent.BaseLineStart, FormSingleton.WaveComponent.BaseLineStart);
            // One undo entry covers both marks. The ampersand is stripped from the title, so
            // "&Insert Mark" becomes "Insert Mark".
            CurrentFile.UndoManager.Push(new UndoInsertMark(cues) { Title = this.Text.Replace("&", "") });
            CurrentFile.CuePoints.Add(cues[0]);
            // Redraws the marks and preview, then flags the file as modified.
            FormSingleton.WaveComponent.ModifyMarks();
            FormSingleton.SplitPreviewComponent.UpdateItem();
            CurrentFile.IsFileChange = true;
        }
    }
}
