/*
 * Sets the selected range of samples to zero after pushing an undo step for that range, then
 * refreshes the views and flags the file as changed.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Service;
using Quaneno.QSound.UndoRedo;
using System;

namespace Quaneno.QSound.Command
{
	class MenuCommand_Silence : MenuCommand
	{
		public override string Text
		{
			get
			{
				return "&Silence";
			}
		}

		public override string ShortcutKeyDisplayString => " S";

		public override bool Enable
		{
			get
			{
				// Unlike the base check, this also needs at least one sample.
				return FormSingleton.MainForm != null && FormSingleton.MainForm.OpenForm && CurrentFile.Samples.Count > 0;
			}
		}

		public void Silence(int offset,int length)
		{
			// A zero length changes nothing and leaves the file unmodified.
			if (length > 0)
			{
				for (int i = 0; i < length; i++)
				{
					CurrentFile.Samples[i + offset] = 0;
				}
				FormSingleton.WaveComponent.ModifyData();
				FormSingleton.SplitPreviewComponent.UpdateItem();
				CurrentFile.IsFileChange = true;
			}
		}

		public override void Run()
		{
			int offset = FormSingleton.WaveComponent.BaseLineStart;
			int length = FormSingleton.WaveComponent.SelectedLength;
			// A negative length means the selection runs backwards from the baseline. Start 100
			// with length -10 gives offset 91 and length 10, covering samples 91 to 100.
			if (length < 0)
			{
				offset = offset + length + 1;
				length = -length;
			}
			CurrentFile.UndoManager.Push(new UndoSilence(offset, length) { Title = this.Text.Replace("&", "") });
			Silence(offset, length);
		}
	}
}
