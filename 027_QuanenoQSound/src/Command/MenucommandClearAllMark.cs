/*
 * Clears every mark in the wave view, bound to Ctrl+D. It pushes an undo step first, then
 * refreshes the split preview and flags the file as changed.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.UndoRedo;
using System;

namespace Quaneno.QSound.Command
{
    class MenucommandClearAllMark : MenuCommand
    {
        public override string Text
        {
            get
            {
                return "Clear &All Mark";
            }
        }

        public override System.Windows.Forms.Keys ShortKeys
        {
            get
            {
                return System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D;
            }
        }

        public override System.Drawing.Image Image
        {
            get
            {
                return Quaneno.QSound.Properties.Resources.delete_all;
            }
        }

        /// <summary>
        /// Performs the clear without an undo entry; Run adds the entry before calling it.
        /// </summary>
        public void ClearAllCuePoints()
        {
            FormSingleton.WaveComponent.ClearAllMark();
            FormSingleton.SplitPreviewComponent.UpdateItem();
            CurrentFile.IsFileChange = true;
        }

        public override void Run()
        {
            
            UndoRedo.UndoClearAllMark undo_mark = new UndoRedo.UndoClearAllMark();
            undo_mark.Title = this.Text.Replace("&", "");
            // The entry is pushed before the marks are cleared, and its title drops the ampersand,
            // giving "Clear All Mark".
            CurrentFile.UndoManager.Push(undo_mark);
            ClearAllCuePoints();
        }

        
    }


}
