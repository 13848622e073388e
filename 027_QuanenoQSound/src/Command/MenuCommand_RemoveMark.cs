/*
 * Removes the selected mark through the wave component. Only if a mark was removed does it record
 * an undo step, refresh the split preview and flag the file as changed.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Properties;
using Quaneno.QSound.UndoRedo;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
    /// <summary>
    /// 删除标记命令
    /// </summary>
    class MenuCommand_RemoveMark : MenuCommand
    {
        /// <summary>
        /// 获取菜单命令显示文本
        /// </summary>
        public override string Text
        {
            get
            {
                return "Remove Mark";
            }
        }


        /// <summary>
        /// 运行
        /// </summary>
        public override void Run()
        {
            Quaneno.Audio.Wave.WaveCue.WaveCuePoint cue =  FormSingleton.WaveComponent.RemoveMark();
            // A null result means nothing was removed, so no undo entry is added and the file
            // stays unmodified.
            if (cue != null)
            {
                CurrentFile.UndoManager.Push(new UndoRemoveMark(cue) { Title = this.Text });
                FormSingleton.SplitPreviewComponent.UpdateItem();
                CurrentFile.IsFileChange = true;
            }
        }
    }
}
