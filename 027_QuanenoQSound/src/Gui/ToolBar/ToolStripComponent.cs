/*
 * Builds tool bars from command names in the same way as the menu bar: each toolStripButton gets
 * its ICommand from CommandFactory, shows only the command's image and uses its text as the
 * tooltip. ToolStripComponent builds the main editing bar, and the two player subclasses override
 * InitailizeItems, which the base constructor calls, to add playback buttons instead. A button's
 * Enabled combines its own state with the command's Enable each time it is read, and a click
 * pushes the button's checked state into the command before running it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Command;

namespace Quaneno.QSound.Gui.ToolBar
{
	#region ToolStripButton.
	internal sealed class toolStripButton : ToolStripButton
	{
		#region Fields.

		private ICommand _commamd;

		#endregion Fields.

		#region Constructor

		public toolStripButton()
			: base()
		{
			this.Font = Service.PropertyService.RegularFont;
			this.DisplayStyle = ToolStripItemDisplayStyle.Image;
		}

		public toolStripButton(string command)
			: this()
		{
			Commamd = CommandFactory.GetCommand(command);
		}
		#endregion

		#region Properties.

		public ICommand Commamd
		{
			get { return _commamd; }
			set
			{
				if (_commamd != value)
				{
					_commamd = value;
					if (_commamd != null)
					{
						Image = _commamd.Image;
						// Removes access-key markers, so a command text of &Open shows as Open.
						ToolTipText = _commamd.Text.Replace("&", "");
						CheckOnClick = _commamd.CheckOnClick;
					}
				}
			}
		}

		public override bool Enabled
		{
			get
			{
				if (Commamd == null)
					return base.Enabled;
				else
					return base.Enabled && Commamd.Enable;
			}
			set
			{
				base.Enabled = value;

			}

		}
		#endregion

		#region Functions.

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (Commamd != null)
			{
				// base.OnClick has already toggled Checked for CheckOnClick buttons, so the
				// command receives the new state; menu items read Checked the other way, from the
				// command.
				Commamd.Checked = this.Checked;
				Commamd.Run();
			}
		}

		#endregion Functions.

	}
	#endregion

	#region main  

	#region ToolStrip
	internal class ToolStripComponent : ToolStrip
	{
		#region Constructor
		public ToolStripComponent()
		{
			this.SuspendLayout();
			RenderMode = ToolStripRenderMode.System;
			ImageScalingSize = new System.Drawing.Size(20, 20);
			// A virtual call from the constructor, so a subclass override runs before that
			// subclass's own constructor body; the subclasses rely on no fields of their own.
			InitailizeItems();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion Constructor

		#region Functions.

		/// <summary>
		/// Main bar: file, undo/redo, marks, zoom, wave-window and rename buttons in groups split
		/// by separators.
		/// </summary>
		protected virtual void InitailizeItems()
		{
			Items.AddRange(new ToolStripItem[] {
				new toolStripButton("MenuCommandOpen"),//open
				new toolStripButton("MenuCommandSave"),//save
				new toolStripButton("MenuCommandSaveAs"),//save as
				new ToolStripSeparatorComponent(),                
				new toolStripButton("MenuCommandUndo"),
				new toolStripButton("MenuCommandRedo"),
				new ToolStripSeparatorComponent(),  
				new toolStripButton("MenuCommandInsertMark"),
				new toolStripButton("MenucommandClearAllMark"),
				new ToolStripSeparatorComponent(),  
				new toolStripButton("MenuCommandZoomIn"),
				new toolStripButton("MenuCommandZoomOut"),
				new ToolStripSeparatorComponent(),  
				new toolStripButton("MenuCommand_WaveWindowOnly"),
				new ToolStripSeparatorComponent(),
				new toolStripButton("MenuCommandRename"),
			});
		}
		#endregion Functions.
	}
	#endregion ToolStrip.

	#region PlayerToolStrip 
	/// <summary>
	/// Playback bar with repeat, play, pause, stop and jump-to-start and end buttons.
	/// </summary>
	internal sealed class PlayerToolStrip : ToolStripComponent
	{
		protected override void InitailizeItems()
		{
			Items.AddRange(new  ToolStripItem[] { 
				new toolStripButton("MenuCommandRepeat"),
				new ToolStripSeparatorComponent(),
				new toolStripButton("MenuCommandPlay"),
				new toolStripButton("MenuCommandPause"),
				new toolStripButton("MenuCommandStop"),
				new toolStripButton("MenuCommandGoToStart"),
				new toolStripButton("MenuCommandGoToEnd"),
				});
		}
	}
	#endregion

	#region SimplePlayerToolStrip
	/// <summary>
	/// Smaller playback bar without repeat or pause, with the jump buttons placed before play and
	/// stop.
	/// </summary>
	internal sealed class SimplePlayerToolStrip : ToolStripComponent
	{
		protected override void InitailizeItems()
		{
			Items.AddRange(new ToolStripItem[] { 
		                new toolStripButton("MenuCommandGoToStart"),
						new toolStripButton("MenuCommandGoToEnd"),						
						new toolStripButton("MenuCommandPlay"),
						new toolStripButton("MenuCommandStop"),
			});
		}
	}
	#endregion SimplePlayerToolStrip

	#endregion main


}
