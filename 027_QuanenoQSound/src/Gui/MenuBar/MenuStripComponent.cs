/*
 * Builds the main menu bar from command names: each toolStripItem made with a string asks
 * CommandFactory for an ICommand and copies its text, shortcut keys and check behaviour. Top-level
 * items have no command and receive their submenu through the Items property, which appends to
 * DropDownItems. A click runs the bound command, and Enabled and Checked are read back from the
 * command each time Enabled is queried, so the menu follows command state without explicit
 * updates. RecentFileItem rebuilds its list from the saved recent-file settings each time it opens
 * and hands the clicked path to the recent-file command before running it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Command;
using Quaneno.QSound.Properties;

namespace Quaneno.QSound.Gui.MenuBar
{
	#region MainMenuBar.

	/// <summary>
	/// main menu bar.
	/// </summary>
	internal class MenuStripComponent : MenuStrip
	{
		/// <summary>
		/// When externalCall is true, batch convert, exit, their two separators and the update
		/// check are hidden; the update check is also hidden when ApplicationInfo.Engineer is true.
		/// </summary>
		public MenuStripComponent(bool externalCall)
		{
            this.SuspendLayout();
            Name = "MenuBar";
            RenderMode = ToolStripRenderMode.System;
            Dock = DockStyle.Top;
            GripStyle = ToolStripGripStyle.Visible;
            // The initializer sets Text first and then Items, so the submenu entries are added to
            // DropDownItems as the property is assigned.
            Items.Add(new toolStripItem()
            {
                Text = "&File",
                Items = new ToolStripItem[] { 
                        new toolStripItem("MenuCommandOpen"),
                        new toolStripItem("CloseCommand"),
                        new ToolStripSeparator(),
                        new toolStripItem("MenuCommandSave"),
                        new toolStripItem("MenuCommandSaveAs"),
                        new ToolStripSeparator(),
                        new RecentFileItem(),
                        new ToolStripSeparator(){Visible=!externalCall},
                        new toolStripItem("MenuCommandBatchConvert"){Visible=!externalCall},
                        new ToolStripSeparator(){Visible=!externalCall},
                        new toolStripItem("ExitCommand"){Visible=!externalCall},
                    }
            });

            //edit.
            Items.Add(new toolStripItem()
            {
                Text = "&Edit",
                Items = new ToolStripItem[]{
                    new toolStripItem("MenuCommandUndo"),
                    new toolStripItem("MenuCommandRedo"),
                    new ToolStripSeparator(),
                    new toolStripItem("MenuCommandCut"),
                    new toolStripItem("MenuCommandCopy"),
                    new toolStripItem("MenuCommandPaste"),
                    new toolStripItem("MenuCommandRemove"),
                    new ToolStripSeparator(),
                    new toolStripItem("MenuCommandInsertMark"),
                    new toolStripItem("MenucommandClearAllMark"),
                }
            });

            //view.
            Items.Add(new toolStripItem()
            {
                Text = "&View",
                Items = new ToolStripItem[]{      
                    new toolStripItem("MenuCommandZoomIn"),
                    new toolStripItem("MenuCommandZoomOut"), 
                    new ToolStripSeparator(), 
                    new toolStripItem("MenuCommand_WaveWindowOnly"),
                    new toolStripItem("MenuCommandFunctionWindow"),
                    new toolStripItem("MenuCommandSplitWindow"),
                }
            });

            //effect
            Items.Add(new toolStripItem()
            {
                Text = "&Effects",
                Items = new ToolStripItem[]{     
                    new toolStripItem("MenuCommand_Silence"),
                    new toolStripItem("MenuCommand_GenerateSilence"),
                    new ToolStripSeparator(), 
                    new toolStripItem("MenuCommand_Amplify"),
                    new toolStripItem("MenuCommand_QBass"),
                    new toolStripItem("MenuCommand_Compressor"),
                    new toolStripItem("MenuCommand_QEQ"), 
                    new toolStripItem("MenuCommand_QNoise"),
                    new toolStripItem("MenuCommand_Resample"),
                    new ToolStripSeparator(),
                    new toolStripItem("MenuCommand_AverangeFrequency"),
                }
            });

            //splitter
            Items.Add(new toolStripItem()
            {
                Text = "&Splitter",
                Items = new ToolStripItem[]{    
                      new toolStripItem("MenucommandSplit"),
                      new ToolStripSeparator(),
                      new toolStripItem("MenuCommandRename"),
                      new toolStripItem("MenuCommandRepeatFile"),
                }
            });

            //devices
            Items.Add(new toolStripItem()
            {
                Text = "&Devices",
                Items = new ToolStripItem[]{      
                       new toolStripItem("DownloadCommand"),
                }
            });

			//help
			Items.Add(new toolStripItem()
			{
				Text = "&Help",
				Items = new ToolStripItem[]{                 
                    new toolStripItem("HistoryCommand"),
					new toolStripItem("CheckUpdateCommand") { Visible=!externalCall && !ApplicationInfo.Engineer},
                    new toolStripItem("MenuCommandAbout"),
                }
			});
            this.ResumeLayout(false);
            this.PerformLayout();             
		}
	}
	#endregion

	#region toolStripItem.

	/// <summary>
	/// Menu item bound to an ICommand; the command supplies its text, image, shortcut, enabled and
	/// checked state and is run on click.
	/// </summary>
	internal class toolStripItem : ToolStripMenuItem
	{
		#region Fields.

		private ICommand _commamd;
		private ToolStripItem[] _items;

		#endregion Fields.

		#region Constructor.

		public toolStripItem()
			: base()
		{
			this.Font = Service.PropertyService.RegularFont;
		}

		/// <summary>
		/// Display settings are copied only if the factory returns a non-null command; otherwise
		/// the item keeps default text.
		/// </summary>
		public toolStripItem(string command)
			: this()
		{
			Commamd = CommandFactory.GetCommand(command);
		}


		#endregion Construct.

		#region Properties.

		public ICommand Commamd
		{
			get { return _commamd; }
			set
			{
				// Assigning the same command again does nothing, so Text set later by other code
				// is not overwritten by a repeat assignment.
				if (_commamd != value)
				{
					_commamd = value;
					if (_commamd != null)
					{
						Text = _commamd.Text;
						ShortcutKeys = _commamd.ShortKeys;
						CheckOnClick = _commamd.CheckOnClick;
						ShortcutKeyDisplayString = _commamd.ShortcutKeyDisplayString;
					}
				}
			}
		}

		public ToolStripItem[] Items
		{
			get { return _items; }
			set
			{
				if (_items != value)
				{
					_items = value;
					// AddRange appends, so items from any earlier array stay in the dropdown
					// alongside the new ones.
					DropDownItems.AddRange(value);
				}
			}
		}
		#region Override Properties.

		public override Image Image
		{
			get
			{
				// A bound command's image always wins; an image set through the setter shows only
				// when no command is bound.
				if (Commamd != null)
					return Commamd.Image;
				else
					return base.Image;
			}
			set { base.Image = value; }
		}

		public override bool Enabled
		{
			get
			{
				if (Commamd == null)
					return base.Enabled;
				else
				{
					// Reading Enabled also refreshes Checked from the command, so each time the
					// framework asks for the enabled state the check mark is brought up to date.
					if (CheckOnClick)
						this.Checked = Commamd.Checked;
					return base.Enabled && Commamd.Enable;
				}
			}
			set
			{
				base.Enabled = value;

			}

		}

		#endregion override.

		#endregion Properties.

		#region Functions.

		protected override void OnPaint(PaintEventArgs e)
		{
			// Undo and redo have their Text re-read from the command on every paint, so the label
			// follows the command's current text.
			if (Commamd is MenuCommandRedo || Commamd is MenuCommandUndo)
			{
				Text = Commamd.Text;
			}
			base.OnPaint(e);
		}
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			// The recent-file command is skipped here because it needs a FilePath first;
			// RecentFileItem sets that and runs it when one of its entries is clicked.
			if (Commamd != null && !(Commamd is MenuCommandRecentFile))
                Commamd.Run();
		}
		/// <summary>
		/// mouse click.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnDropDownItemClicked(ToolStripItemClickedEventArgs e)
		{
			// Runs this item's own command after a child is clicked; top-level menus have no
			// command, so for them only the dropdown closes.
			base.OnDropDownItemClicked(e);
			this.DropDown.Close();
			Commamd?.Run();
		}
		#endregion Functions.
	}
	#endregion.

	#region Recent file items.

	/// <summary>
	/// File-menu entry whose dropdown lists recent file paths instead of fixed commands.
	/// </summary>
	internal class RecentFileItem : toolStripItem
	{
		public RecentFileItem()
		{
			Commamd = CommandFactory.GetCommand("MenuCommandRecentFile");
			// Fills the list once at construction so the entries exist before the first open.
			Update();
		}
		protected override void OnDropDownItemClicked(ToolStripItemClickedEventArgs e)
		{
			this.HideDropDown();
			// Also hides the parent dropdown, closing the File menu along with this submenu.
			this.Parent.Hide();
			if (Commamd is MenuCommandRecentFile)
			{
				(Commamd as MenuCommandRecentFile).FilePath = e.ClickedItem.Text;
			}
			Commamd?.Run();
		}

		protected override void OnDropDownShow(EventArgs e)
		{
			// Rebuilt before showing so files saved to the recent list since the last open appear.
			Update();
			base.OnDropDownShow(e);
		}
		private void Update()
		{
			// Cleared first so entries are not doubled; when RecentFiles is null the list stays
			// empty.
			DropDownItems.Clear();
			if (Settings.Default.RecentFiles != null)
			{
				foreach (String file in Settings.Default.RecentFiles)
				{
					DropDownItems.Add(file);
				}
			}
		}
	}
	#endregion
}
