/*
 * Abstract base for menu commands that act on the open file. It supplies ICommand defaults, the
 * current project file and a clamp for sample offsets. Subclasses provide Run and override what
 * they need.
 */
using Quaneno.QSound.Core;
using Quaneno.QSound.Properties;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
	abstract class MenuCommand : ICommand
	{
		public abstract void Run();
		protected MenuCommand()
		{
			this.Text = String.Empty;
			this.Checked = false;
		}

		/// <summary>
		/// Clamps offset into 0..Count-1. With 100 samples, 150 becomes 99 and -5 becomes 0. With
		/// no samples the first check gives -1 and the second turns it into 0.
		/// </summary>
		protected int GetOffset(int offset)
		{
			if (offset >= this.CurrentFile.Samples.Count)
			{
				offset = CurrentFile.Samples.Count - 1;
			}
			if (offset < 0)
			{
				offset = 0;
			}
			return offset;
		}


		public virtual bool CheckOnClick
		{
			get
			{
				return false;
			}
		}

		public virtual bool Checked
		{
			get;set;
		}

		public virtual bool Enable
		{
			// Enabled when there is no main form yet, or when the main form reports OpenForm.
			get { return FormSingleton.MainForm == null || FormSingleton.MainForm.OpenForm; }
		}

		public virtual string Text
		{
			get;set;
		}

		public virtual System.Drawing.Image Image
		{
			get;
		}

		public virtual Keys ShortKeys
		{
			get
			{
				return Keys.None;
			}
		}

		public virtual bool Visible
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Read from ProjectService on each access rather than stored, so it always reflects the
		/// file open at that moment.
		/// </summary>
		public QSoundFile CurrentFile
		{
			get
			{
				return Service.ProjectService.CurrentItem;
			}
		}

        public virtual string ShortcutKeyDisplayString =>null;
    }
}
