using Quaneno.Action.Commands.ContextMenu;
using Quaneno.Action.Commands.Menu;
using Quaneno.Action.Commands.ToolBar;
using Quaneno.Action.Core;
using Quaneno.Action.Gui.GammaAdjustComponent;
using Quaneno.Action.Gui.ItemViewComponent;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
	/// <summary>
	/// A dialog window for creating or editing gamma curves.
	/// </summary>
	public class GammaAdjustDialog : Form
	{
		#region Private Fields

		/// <summary>
		/// Defines the vertical scale object with a name and a label.
		/// </summary>
		private VerticalScale verticalScale;

		/// <summary>
		/// Defines the horizontal scale object with a name and the corresponding label.
		/// </summary>
		private HorizontalScale horizontalScale;

		/// <summary>
		/// Defines the vertical line control on the gamma curve graph.
		/// </summary>
		private RulerControl verticalRuler;

		/// <summary>
		/// Defined the horizontal line control on the gamma curve graph.
		/// </summary>
		private RulerControl horizontalRuler;

		/// <summary>
		/// Defines the graph control of gamma curves with X , Y axis, horizontal and vertical scales, 
		/// and a gamma line.
		/// </summary>
		private DrawingCurveControl drawingCurveControl;

		/// <summary>
		/// Defines the whole area on the left side of the dialog of gamma adjustment.
		/// This part will show color information about pins in detail.
		/// </summary>
		private PinsManager pinsManager;

		/// <summary>
		/// Defines a collection of colors used to specify the line color in gamma curve graph.
		/// </summary>
		private List<Color> colors;

		/// <summary>
		/// Defines the current curve object from the collection of curves. A curve contains information 
		/// about its name, text, and all the paths of dots.
		/// </summary>
		private GammaAdjustCurve currCurve;

		/// <summary>
		/// Defines the context menu for gamma adjust.
		/// </summary>
		private ContextMenuStrip gammaAdjustContextMenu;

		/// <summary>
		/// Defines the context menu for pins manager.
		/// </summary>
		private ContextMenuStrip pinsManagerContextMenu;

		/// <summary>
		/// Defines the toolbar of gamma curve dialog.
		/// </summary>
		private ToolStrip gammaAdjustToolStrip;

		/// <summary>
		/// Defines the button of confirming.
		/// </summary>
		private Button okButton;

		/// <summary>
		/// Defines the button of cancelling
		/// </summary>
		private Button cancelButton;
		private ImageList imageList;

		/// <summary>
		/// Defines the pen used to draw lines on the window (gamma adjust dialog).
		/// </summary>
		private readonly Pen linePen = new Pen(Color.Blue);

		/// <summary>
		/// Defines whether the gamma curve graph supports to select and display multiple 
		/// gamma curves.
		/// </summary>
		private bool multiple = true;

		/// <summary>
		/// Defines the container of components
		/// </summary>
		private IContainer components = null;
		#endregion

		#region Methods

		/// <summary>
		/// The constructor of <c>GammaAdjustDialog</c> class. The following components are initialized:
		/// <list type="">
		/// <listheader>
		/// <term>Component Name</term>
		/// <description>Description</description>
		/// </listheader>
		/// <item>
		/// <term>ToolBar</term>
		/// <description>A toolbar containing some buttons for several actions.</description>
		/// </item>
		/// <item>
		/// <term>PinsManager</term>
		/// <description>A manager to manage and control all gamma curves, a pin item corresponds a gamma curve.</description>
		/// </item>
		/// <item>
		/// <term>GammaAdjustRegion</term>
		/// <description>Contains some components which ara rulers and a gamma curve canvas, such as <c>DrawingCurveControl</c>.</description>
		/// </item>
		/// </list>
		/// In addition, the default settings are also initialized here.
		/// </summary>
		/// <param name="Multiple"> A value indicating whether to create a dialog that supports multiple gamma curves or not.</param>
		public GammaAdjustDialog(bool Multiple)
		{
			// The order matters. InitializeComponent creates the tool strip and the OK and Cancel
			// buttons that later steps use. InitializeSettings runs last because it moves the pin
			// list, rulers and drawing control that the steps before it create.
			this.InitializeComponent();
			this.InitializeToolBar();
			this.InitializePinsGroup();
			this.InitializeGammaAdjustRegion();
			// The Paint handler reads okButton.Location, so it is hooked only after
			// InitializeComponent has created the button.
			this.Paint += this.GammaAdjustDialog_Paint;
			this.InitializeSettings(Multiple);
		}



		/// <summary>
		/// Called when <c>GammaAdjustDialog</c> is paint, and a line is drawn within the dialog.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">An object that contains the event data.</param>
		private void GammaAdjustDialog_Paint(object sender, PaintEventArgs e)
		{
			// Draws a separator 10 pixels above the OK button, from x 10 to 20 pixels short of the
			// outer form width. With the button at y 406 the line is at y 396. Single-curve mode
			// moves the button only sideways, so the line keeps its height.
			e.Graphics.DrawLine(this.linePen, 10, this.okButton.Location.Y - 10, this.Width - 20, this.okButton.Location.Y - 10);
		}

		/// <summary>
		/// Create a toolbar containing import and export button by using toolstrip control.
		/// </summary>
		private void InitializeToolBar()
		{
			this.gammaAdjustToolStrip.GripStyle = ToolStripGripStyle.Hidden;
			List<ToolStripItem> toolStripItems = new List<ToolStripItem>();
			this.CreateToolStripItem(MenuCommandType.Import, ref toolStripItems);
			this.CreateToolStripItem(MenuCommandType.Export, ref toolStripItems);
			this.AdjustToolStripItem(toolStripItems);
			// Clearing the local list leaves the items on the tool strip, which holds its own
			// references to them.
			toolStripItems.Clear();
		}

		/// <summary>
		/// Create a toolbar containing import and export button by using toolstrip control.
		/// </summary>
		/// <param name="menuCommandType">Menu Command Type.</param>
		/// <param name="toolStripItems">A collection storing all the ToolStripItem created.</param>
		private void CreateToolStripItem(MenuCommandType menuCommandType, ref List<ToolStripItem> toolStripItems)
		{
			ToolStripItem toolStripItem = ToolBarItemFactory.Create(this, menuCommandType);
			// Each item's Name is the command's enum name, such as "Import" or "Export".
			toolStripItem.Name = menuCommandType.ToString();
			toolStripItems.Add(toolStripItem);
		}

		/// <summary>
		/// Add all toolstrip items to toolbar.
		/// </summary>
		/// <param name="toolStripItems">A collection storing all the ToolStripItem created.</param>
		private void AdjustToolStripItem(List<ToolStripItem> toolStripItems)
		{
			foreach (ToolStripItem toolStripItem in toolStripItems)
			{
				toolStripItem.ImageTransparentColor = Color.White;
				toolStripItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
				toolStripItem.Margin = new Padding(2, 1, 2, 2);
				toolStripItem.Padding = new Padding(0, 3, 0, 3);
				toolStripItem.Size = new Size(23, 27);
				this.gammaAdjustToolStrip.Items.Add(toolStripItem);
			}
		}

		/// <summary>
		/// Initialize PinsManager and add it to the GammaAdjustDialog.
		/// </summary>
		private void InitializePinsGroup()
		{
			// Initialize picks a colour by the curve's index in the settings list. This list
			// therefore fixes each curve's colour and limits the dialog to 15 curves; a sixteenth
			// index throws.
			this.colors = new List<Color>
			{
				Color.Red,
				Color.Green,
				Color.Blue,
				Color.Orange,
				Color.Purple,
				Color.YellowGreen,
				Color.Pink,
				Color.Brown,
				Color.Aqua,
				Color.DarkSeaGreen,
				Color.DarkBlue,
				Color.DarkRed,
				Color.DarkViolet,
				Color.Lime,
				Color.Violet,
			};
			// InitializeSettings shifts the other controls left by this width plus the 12 pixel
			// left margin when the pin list is hidden.
			this.pinsManager = new PinsManager
			{
				Location = new Point(12, 41),
				Size = new Size(120, 346)
			};
			this.pinsManager.SelectedItemChanged += this.pinsManager_SelectedItemChanged;
			this.pinsManagerContextMenu = ContextMenuFactory.Create(this, ContextMenuTypes.PinsManager);
			this.pinsManager.ContextMenuStrip = this.pinsManagerContextMenu;
			this.Controls.Add(this.pinsManager);
		}


		/// <summary>
		/// Called when <c>SelectedItemChanged</c> of PinsManager is changed, the gamma curve and its text of 
		/// <c>DrawingCurveControl</c> are switched and displayed as well.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The event data of PinsManager.</param>
		private void pinsManager_SelectedItemChanged(object sender, PinsManagerEventArgs e)
		{
			// A null selection is ignored and the previous curve stays current. Curves are matched
			// by Text against the pin's Name, so when two curves share a Text the first one wins.
			if (e.SelectedItem != null)
			{
				foreach (GammaAdjustCurve gammaCurve in Settings.GammaAdjustCurves)
				{
					if (gammaCurve.Text == e.SelectedItem.Name)
					{
						currCurve = gammaCurve;
						drawingCurveControl.LoadCurves(gammaCurve.Curve);
						drawingCurveControl.Paint();
						break;
					}
				}
			}
		}

		/// <summary>
		/// Create a region which contains vertical and horizontal rulers and a drawing curve control.
		/// Add all the components to <c>GammaAdjustDialog</c>.
		/// </summary>
		private void InitializeGammaAdjustRegion()
		{
			// Build a vertical ruler containing scale.
			this.verticalRuler = new RulerControl(ScaleType.Vertical)
			{
				Size = new Size(32, 320),
				Location = new Point(146, 41)
			};
			this.verticalScale = new VerticalScale
			{
				Size = this.verticalRuler.Size,
				StartOffset = 10,
				EndOffset = 10,
				ValuePerMajorScale = 10
			};
			// Spreads the major ticks over the ruler height minus both offsets. For example, a
			// Maximum of 100 gives (320 - 10 - 10) / (100 / 10) = 30 pixels per major scale.
			this.verticalScale.PixelPerMajorScale = (this.verticalRuler.Height - this.verticalScale.StartOffset - this.verticalScale.EndOffset) / (this.verticalScale.Maximum / this.verticalScale.ValuePerMajorScale);
			this.verticalRuler.ScaleProperties = this.verticalScale;
			this.verticalRuler.Paint();

			// Build a horizontal ruler containing scale.
			this.horizontalRuler = new RulerControl(ScaleType.Horizontal)
			{
				Size = new Size(320, 24),
				Location = new Point(this.verticalRuler.Location.X + this.verticalRuler.Width, this.verticalRuler.Location.Y + this.verticalRuler.Height)
			};
			this.horizontalScale = new HorizontalScale
			{
				Size = this.horizontalRuler.Size,
				StartOffset = 10,
				EndOffset = 10,
				ValuePerMajorScale = 10
			};
			this.horizontalScale.PixelPerMajorScale = (this.horizontalRuler.Width - this.horizontalScale.StartOffset - this.horizontalScale.EndOffset) / (this.horizontalScale.Maximum / this.horizontalScale.ValuePerMajorScale);
			this.horizontalRuler.ScaleProperties = this.horizontalScale;
			this.horizontalRuler.Paint();


			// Build a drawing curve control o each gamma curve, and its location and size, set by default 320 x 320
			this.drawingCurveControl = new DrawingCurveControl
			{
				Size = new Size(320, 320),
				Location = new Point(this.verticalRuler.Location.X + this.verticalRuler.Width, this.verticalRuler.Location.Y)
			};
			this.drawingCurveControl.NodeAdded += this.drawingCurveControl_NodeAdded;
			this.drawingCurveControl.NodeRemoved += this.drawingCurveControl_NodeRemoved;
			this.drawingCurveControl.NodeDraged += this.drawingCurveControl_NodeDraged;
			this.drawingCurveControl.NodeMoving += this.drawingCurveControl_NodeMoving;
			this.gammaAdjustContextMenu = ContextMenuFactory.Create(this, ContextMenuTypes.GammaAdjust);
			this.drawingCurveControl.ContextMenuStrip = this.gammaAdjustContextMenu;
			// The drawing control gets these scale objects while they still hold the
			// 10-per-major-scale ruler values.
			this.drawingCurveControl.HorizontalScale = this.horizontalScale;
			this.drawingCurveControl.VerticalScale = this.verticalScale;

			// Set the bound of each major scale segment for the cross lines.
			this.horizontalScale.ValuePerMajorScale = 5;
			// The rulers have already been painted with 10 per major scale; these values are
			// changed afterwards so the cross lines fall every 5. With a Maximum of 100 this gives
			// 300 / (100 / 5) = 15 pixels between cross lines.
			this.horizontalScale.PixelPerMajorScale = (this.horizontalRuler.Width - this.horizontalScale.StartOffset - this.horizontalScale.EndOffset) / (this.horizontalScale.Maximum / this.horizontalScale.ValuePerMajorScale);
			this.drawingCurveControl.CrossLine.Vertical.StartOffset = this.horizontalScale.StartOffset;
			this.drawingCurveControl.CrossLine.Vertical.Interval = this.horizontalScale.PixelPerMajorScale;
			this.verticalScale.ValuePerMajorScale = 5;
			this.verticalScale.PixelPerMajorScale = (this.verticalRuler.Height - this.verticalScale.StartOffset - this.verticalScale.EndOffset) / (this.verticalScale.Maximum / this.verticalScale.ValuePerMajorScale);
			this.drawingCurveControl.CrossLine.Horizontal.StartOffset = this.verticalScale.StartOffset;
			this.drawingCurveControl.CrossLine.Horizontal.Interval = this.verticalScale.PixelPerMajorScale;
			this.drawingCurveControl.Paint();

			// Adding all of the controls to GammaAdjustDialog.
			this.Controls.Add(this.verticalRuler);
			this.Controls.Add(this.horizontalRuler);
			this.Controls.Add(this.drawingCurveControl);
		}

		/// <summary>
		/// Called when node of DrawingCurveControl is moving, and this will make pins manager to paint relative item view.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">An object that contains the event data.</param>
		private void drawingCurveControl_NodeMoving(object sender, DrawingCurveEventArgs e)
		{
			// Each pin item holds the same curve object being edited, so the four node handlers
			// only need to repaint the pin list.
			this.pinsManager.PaintItemView();
		}

		/// <summary>
		/// Called when node of DrawingCurveControl is dragged, and this will make pins manager to paint relative item view.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">An object that contains the event data.</param>
		private void drawingCurveControl_NodeDraged(object sender, DrawingCurveEventArgs e)
		{
			this.pinsManager.PaintItemView();
		}

		/// <summary>
		/// Called when a node of DrawingCurveControl is removed, and this will make pins manager to paint relative item view.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">An object that contains the event data.</param>
		private void drawingCurveControl_NodeRemoved(object sender, DrawingCurveEventArgs e)
		{
			this.pinsManager.PaintItemView();
		}

		/// <summary>
		/// Called when a node of DrawingCurveControl is added, and this will make pins manager to paint relative item view.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">An object that contains the event data.</param>
		private void drawingCurveControl_NodeAdded(object sender, DrawingCurveEventArgs e)
		{
			this.pinsManager.PaintItemView();
		}

		/// <summary>
		/// Get integer value from a double value.
		/// </summary>
		/// <param name="Value">A double vlaue.</param>
		/// <returns>A new value of type int.</returns>
		private int GetInteger(double Value)
		{
			// Convert.ToInt32 rounds an exact half to the even neighbour. The check below lifts a
			// half that went down, so 2.5 becomes 3, 3.5 stays 4 and -2.5 stays -2. Values outside
			// the int range throw OverflowException.
			int temp = Convert.ToInt32(Value);
			if (Value - temp >= temp + 1 - Value)
			{
				temp = temp + 1;
			}
			return temp;
		}

		/// <summary>
		/// Set default settings of the current gamma adjustment dialog.
		/// </summary>
		/// <param name="Multiple">Specify whether the dialog allows multiple gamma curves to be edited at the same time.</param>
		private void InitializeSettings(bool Multiple)
		{
			this.multiple = Multiple;
			if (!this.multiple)
			{
				this.pinsManager.Enabled = false;
				this.pinsManager.Visible = false;
				// The pin list width plus its left margin: 120 + 12 = 132 pixels. The form and
				// every control to the right of the list move left by this amount, so the vertical
				// ruler goes from x 146 to 14.
				var widthAdjusted = this.pinsManager.Width + 12;
				this.Size = new Size(this.Width - widthAdjusted, this.Height);
				this.verticalRuler.Location = new Point(this.verticalRuler.Location.X - widthAdjusted, this.verticalRuler.Location.Y);
				this.horizontalRuler.Location = new Point(this.horizontalRuler.Location.X - widthAdjusted, this.horizontalRuler.Location.Y);
				this.drawingCurveControl.Location = new Point(this.drawingCurveControl.Location.X - widthAdjusted, this.drawingCurveControl.Location.Y);
				this.okButton.Location = new Point(this.okButton.Location.X - widthAdjusted, this.okButton.Location.Y);
				this.cancelButton.Location = new Point(this.cancelButton.Location.X - widthAdjusted, this.cancelButton.Location.Y);
			}
		}

		/// <summary>
		/// Called when OK button is clicked, and a confirmation applying the changes and closing the dialog.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">An object that contains the event data.</param>
		private void okButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Called when Cancel button is clicked, and a no confirmation applying the changes and closing the dialog.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">An object that contains the event data.</param>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Initialize gamma curves in pins manager and drawing curve control.
		/// </summary>
		/// <param name="settings">Settings which contains necessary information such as gamma curves.</param>
		public void Initialize(GammaAdjustSettings settings)
		{
			// Settings must be set here before Export runs, because Export reads
			// Settings.ProductVersion.
			this.Settings = settings;
			foreach (GammaAdjustCurve gammaCurve in this.Settings.GammaAdjustCurves)
			{
				// GammaAdjustCurve does not override Equals, so IndexOf finds this instance by
				// reference and returns its first position.
				int index = this.Settings.GammaAdjustCurves.IndexOf(gammaCurve);
				// The cast does not copy. The pin and the settings entry hold the same curve, so
				// later edits show in both. A Curve that is not a PathCurve throws
				// InvalidCastException.
				PinItem pinItem = new PinItem()
				{
					Name = gammaCurve.Text,
					LineColor = this.colors[index],
					Curve = (PathCurve)gammaCurve.Curve
				};
				// The first curve is selected and loaded into the drawing control before its pin
				// is added to the list.
				if (index == 0)
				{
					pinItem.IsSelected = true;
					this.pinsManager.SelectedItem = pinItem;
					this.currCurve = gammaCurve;
					this.drawingCurveControl.LoadCurves(this.currCurve.Curve);
					this.drawingCurveControl.Paint();
				}
				this.pinsManager.Items.Add(pinItem);
			}
			if (!this.multiple)
			{
				// In single-curve mode the title names the only curve, taken from the first entry.
				if (this.Settings != null && this.Settings.GammaAdjustCurves.Count > 0)
					this.Text = "Gamma Adjust - " + this.Settings.GammaAdjustCurves[0].Text;
			}
		}

		/// <summary>
		/// Reset current gamma curve only to the initial state.
		/// </summary>
		public void ResetCurrentAdjustCurve()
		{
			if (this.currCurve != null)
			{
				// The old dot list is emptied for any other holder before it is replaced. The new
				// list, (0, 0) and (100, 100), is a straight line from corner to corner.
				this.currCurve.Curve.PathDots.Clear();
				IDot pt1 = new Dot(0, 0);
				IDot pt2 = new Dot(100, 100);
				List<IDot> pathDots = new List<IDot>() { pt1, pt2 };
				this.currCurve.Curve.PathDots = pathDots;
				this.pinsManager.PaintItemView();
				this.drawingCurveControl.LoadCurves(this.currCurve.Curve);
				this.drawingCurveControl.Paint();
			}
		}

		/// <summary>
		/// Import a file which contains information about a gamma curve.
		/// </summary>
		public void Import()
		{
			OpenFileDialog OpenDialog = new OpenFileDialog();
			OpenDialog.Title = "Import";
			OpenDialog.Filter = string.Format("{0} Curve ({1})|{1}", "Gamma Adjust", "*.gac");
			OpenDialog.RestoreDirectory = true;
			if (OpenDialog.ShowDialog() == DialogResult.OK)
			{
				GacFile gammaFile = new GacFile();
				bool result = gammaFile.Load(OpenDialog.FileName);
				if (result)
				{
					// Every curve in the file is applied to the selected pin in turn, so when the
					// file holds several curves the last one wins. With no pin selected, nothing
					// changes and the current curve is redrawn.
					foreach (GammaAdjustCurve gammaCurve in gammaFile.Settings.GammaAdjustCurves)
					{
						foreach (PinItem pinItem in this.pinsManager.Items.OfType<PinItem>())
						{
							if (pinItem.IsSelected)
							{
								pinItem.Curve = (PathCurve)gammaCurve.Curve;
								foreach (GammaAdjustCurve settingCurve in this.Settings.GammaAdjustCurves)
								{
									if (pinItem.Name == settingCurve.Text)
									{
										// Only the Curve is replaced; the settings entry keeps its
										// own Name and Text.
										settingCurve.Curve = gammaCurve.Curve;
										break;
									}
								}
								// The current curve becomes the imported object, so its Text is
								// the one from the file, not the one from the settings entry.
								this.currCurve = gammaCurve;
								break;
							}
						}
					}
					this.pinsManager.PaintItemView();
					this.drawingCurveControl.LoadCurves(this.currCurve.Curve);
					this.drawingCurveControl.Paint();
				}
			}
		}

		/// <summary>
		/// Export gamma curve to a file with the extension of gac.
		/// </summary>
		public void Export()
		{
			SaveFileDialog SaveDialog = new SaveFileDialog();
			SaveDialog.Title = "Export";
			SaveDialog.Filter = string.Format("{0} Curve ({1})|{1}", "Gamma Adjust", "*.gac");
			SaveDialog.RestoreDirectory = true;
			if (this.currCurve != null)
				SaveDialog.FileName = this.currCurve.Text + ".gac";
			else
				SaveDialog.FileName = "GammaAdjustCurve.gac";
			if (SaveDialog.ShowDialog() == DialogResult.OK)
			{
				GacFile gammaFile = new GacFile
				{
					ProductName = Application.ProductName,
					ProductVersion = this.Settings.ProductVersion,
					FilePath = SaveDialog.FileName
				};
				// Only the current curve is written. Without a current curve, Settings is not
				// assigned on the file.
				if (this.currCurve != null)
				{
					GammaAdjustSettings adjustSetting = new GammaAdjustSettings();
					adjustSetting.GammaAdjustCurves.Add(this.currCurve);
					gammaFile.Settings = adjustSetting;
				}
				gammaFile.Save();
			}
		}

		/// <summary>
		/// Copy gamma curve data to system clipboard.
		/// </summary>
		public void Copy()
		{
			if (this.currCurve?.Curve != null)
			{
				SeriableDotList dotList = new SeriableDotList();
				foreach (IDot dot in this.currCurve.Curve.PathDots)
				{
					dotList.Add(dot);
				}
				DataFormats.Format format = DataFormats.GetFormat(
					typeof(SeriableDotList).FullName
				);

				IDataObject dataObj = new DataObject();
				// The format name is the type's full name, and Paste must query the same string.
				// Passing false turns off automatic conversion to other formats.
				dataObj.SetData(format.Name, false, dotList);
				// With this overload the data is not kept on the clipboard after the application
				// exits.
				Clipboard.SetDataObject(dataObj);
			}
		}


		/// <summary>
		/// Paste gamma curve data from system clipboard to current gamma curve.
		/// </summary>
		public void Paste()
		{
			if (this.currCurve?.Curve != null)
			{
				IDataObject data = Clipboard.GetDataObject();
				var format = typeof(SeriableDotList).FullName;
				// Data of any other format is ignored and the curve is left unchanged.
				if (data.GetDataPresent(typeof(SeriableDotList).FullName))
				{
					var dotList = new SeriableDotList();
					dotList = data.GetData(format) as SeriableDotList;
					// The dots are copied into a new list, so the curve does not hold the list
					// object that came from the clipboard.
					List<IDot> pathDots = new List<IDot>();
					for (int i = 0; i < dotList.Count; i++)
					{
						pathDots.Add(dotList[i]);
					}
					this.currCurve.Curve.PathDots = pathDots;
					this.pinsManager.PaintItemView();
					this.drawingCurveControl.LoadCurves(this.currCurve.Curve);
					this.drawingCurveControl.Paint();
				}
				else
				{
					return;
				}
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Get major properties of gamma adjustment, such as all of the curves.
		/// </summary>
		public GammaAdjustSettings Settings { get; private set; }


		/// <summary>
		/// Clean the use resources.
		/// </summary>
		/// <param name="disposing">Specify whether the unmanaged resources are discarded.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Initialize all the components.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(GammaAdjustDialog));
			this.gammaAdjustToolStrip = new ToolStrip();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.imageList = new ImageList(this.components);
			this.SuspendLayout();
			// 
			// gammaAdjustToolStrip
			// 
			this.gammaAdjustToolStrip.Location = new Point(0, 0);
			this.gammaAdjustToolStrip.Name = "gammaAdjustToolStrip";
			this.gammaAdjustToolStrip.Size = new Size(514, 25);
			this.gammaAdjustToolStrip.TabIndex = 0;
			this.gammaAdjustToolStrip.Text = "toolStrip1";
			// 
			// okButton
			// 
			this.okButton.Font = new Font("Arial", 9F);
			this.okButton.Location = new Point(343, 406);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 4;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += this.okButton_Click;
			// 
			// cancelButton
			// 
			this.cancelButton.Font = new Font("Arial", 9F);
			this.cancelButton.Location = new Point(427, 406);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += this.cancelButton_Click;
			// 
			// imageList
			// 
			this.imageList.ImageStream = (ImageListStreamer)(resources.GetObject("imageList.ImageStream"));
			this.imageList.TransparentColor = Color.Transparent;
			this.imageList.Images.SetKeyName(0, "Eye.png");
			// 
			// GammaAdjustDialog
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(514, 434);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.gammaAdjustToolStrip);
			this.DoubleBuffered = true;
			this.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GammaAdjustDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Gamma Adjust";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
