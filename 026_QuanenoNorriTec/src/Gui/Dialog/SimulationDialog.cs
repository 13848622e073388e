/*
 * Plays back a section's channel levels as colored boxes on a timer. InitializeSimulation must run
 * before the dialog is shown. It stores the section, the pin settings and the gamma curves, lays
 * out one SimulationRgbGroupBox per group, and colors each box from the first node of its
 * channels. When the dialog is shown, a Windows Forms timer starts. Each tick looks up every
 * channel's level at currentTime through GetSimulationNode, maps it through the channel's gamma
 * curve to a percentage, and repaints the boxes. It then advances currentTime, wrapping when Loop
 * is set or closing the dialog at the end of the section.
 */
namespace Quaneno.NorriTec.Gui.Dialog
{
	using Quaneno.Action.Core;
	using Quaneno.Action.Gui.ActionComponent.Dialog;
	using Quaneno.NorriTec.Gui.SettingsGridViewControl;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Defines an instance of the SimulationDialog class.
	/// </summary>
	public class SimulationDialog : Form
	{
		#region private members

		/// <summary>
		/// Specifies whether simulation loops.
		/// </summary>
		private bool loop;

		/// <summary>
		/// Specifies the source section.
		/// </summary>
		private ISection section;

		/// <summary>
		/// Specifies the source simulationSettings.
		/// </summary>
		private SimulationSettings simulationSettings;

		/// <summary>
		/// Specifies the source GammaAdjustSettings.
		/// </summary>
		private GammaAdjustSettings gammaAdjustSettings;

		/// <summary>
		/// Specifies the simulation interval.
		/// </summary>
		private Timer simualationTimer;

		/// <summary>
		/// Specifies the current simulation time.
		/// </summary>
		private double currentTime;
		#endregion

		#region constructors and destructor

		/// <summary>
		/// Initializes a new instance of SimulationDialog.
		/// </summary>
		public SimulationDialog()
		{
			// The dialog has no section after construction, so showing it before
			// InitializeSimulation starts no playback.
			this.InitialComponent();
		}
		#endregion

		#region private methods

		/// <summary>
		/// Intializes components of the SimulationDialog object.
		/// </summary>
		private void InitialComponent()
		{
			// Double buffering keeps the repeated Refresh calls from each tick from flickering.
			this.DoubleBuffered = true;
			this.Font = new Font("Arial", (float)9, FontStyle.Regular);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Simulation";
			// Only the height is fixed here; InitializeSimulation later replaces the width with
			// the total width of the laid-out boxes.
			this.Size = new Size(this.Width, 176);

			//When Shown, start the timer
			this.simualationTimer = new Timer();
			// Besides setting the tick rate, this value is the amount currentTime advances per
			// tick, so node times and section length are read in milliseconds.
			this.simualationTimer.Interval = 30;
			//When tick, update this component
			this.simualationTimer.Tick += new EventHandler(this.simualationTimer_Tick);

			// Playback starts only on Shown and stops on FormClosing, so the timer never runs
			// while the form is hidden.
			this.Shown += new EventHandler(this.SimulationDialog_Shown);
			this.FormClosing += new FormClosingEventHandler(this.SimulationDialog_FormClosing);
		}

		/// <summary>
		/// Ocuurs when the form is closing.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A FormClosingEventArgs that contains the event data.</param>
		private void SimulationDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			//Stop timer
			if (this.simualationTimer.Enabled)
			{
				// The timer is stopped only if it is still running. The tick handler may already
				// have stopped it before calling Close.
				this.simualationTimer.Stop();
				this.simualationTimer.Enabled = false;
				this.currentTime = 0d;
			}
		}

		/// <summary>
		/// Occurs after dialog is shown.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An EventArgs that contains the event data.</param>
		private void SimulationDialog_Shown(object sender, EventArgs e)
		{
			// Both values come from InitializeSimulation; if it was not called, the dialog opens
			// without starting the timer.
			if (this.section != null && this.gammaAdjustSettings != null)
			{
				// A section shorter than one 30 ms step shrinks the interval to the section length
				// so at least one tick falls inside it; a section length below 1 is held at an
				// interval of 1, since Timer rejects 0.
				if (this.section.Length < this.simualationTimer.Interval)
				{
					this.simualationTimer.Interval = Math.Max(1, (int)this.section.Length);
				}
				// Every showing plays from the start of the section.
				this.currentTime = 0d;
				this.simualationTimer.Start();
			}
		}

		/// <summary>
		/// Occurs after simulation interval.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An EventArgs that contains the event data.</param>
		private void simualationTimer_Tick(object sender, EventArgs e)
		{
			// Each control is cast to SimulationRgbGroupBox, which holds because
			// InitializeSimulation adds only such boxes; any other control added to the form would
			// make this cast throw.
			foreach (SimulationRgbGroupBox control in this.Controls)
			{
				if (control.Settings != null)
				{
					// A one-pin group drives a single color component of its box; groups of other
					// sizes besides one and three are skipped.
					if (control.Settings.Pins.Count == 1)
					{
						PinSimulationSetting pinSettings = control.Settings.Pins[0];

						INode simulationNode = null;
						foreach (IChannel channel in this.section.Channels)
						{
							if (channel.Name == pinSettings.Name)
							{
								// A null node means the time lies outside the channel's nodes or
								// the channel has fewer than two nodes. In that case the box keeps
								// its last color and, unlike the three-pin case, playback
								// continues.
								simulationNode = this.GetSimulationNode(channel.Nodes, this.currentTime);
								break;
							}
						}

						if (simulationNode != null)
						{
							foreach (GammaAdjustCurve gammaAdjustCurve in this.gammaAdjustSettings.GammaAdjustCurves)
							{
								if (gammaAdjustCurve.Name == pinSettings.Name)
								{
									// The gamma curve turns the raw level into a percentage, which
									// is also written back to the pin setting.
									double value = gammaAdjustCurve.Curve.GetOrdinate(simulationNode.Level);
									pinSettings.Percentage = value;

									SimulationColor color = (SimulationColor)pinSettings.Color;
									switch (color)
									{
										case SimulationColor.Red:
											// The percentage scales full intensity. For example,
											// 40 gives 255 * 0.4 + 0.5 = 102.5, truncated to 102;
											// results outside 0..255 are clamped.
											int r = (int)(Color.Red.R * (value / 100d) + 0.5);
											if (r < 0) r = 0;
											else if (r > 255) r = 255;
											// Only the box's own component is compared, and the
											// box repaints only when it changes, so steady levels
											// cost no redraw.
											if (control.Color.R != r)
											{
												control.Color = Color.FromArgb(r, 0, 0);
												control.Refresh();
											}
											break;
										case SimulationColor.Green:
											//rgb grid distinguish by color
											int g = (int)(Color.Lime.G * (value / 100d) + 0.5);
											if (g < 0) g = 0;
											else if (g > 255) g = 255;
											if (control.Color.G != g)
											{
												control.Color = Color.FromArgb(0, g, 0);
												control.Refresh();
											}
											break;
										case SimulationColor.Blue:
											int b = (int)(Color.Blue.B * (value / 100d) + 0.5);
											if (b < 0) b = 0;
											else if (b > 255) b = 255;
											if (control.Color.B != b)
											{
												control.Color = Color.FromArgb(0, 0, b);
												control.Refresh();
											}
											break;
									}
									break;
								}
							}
						}
					}
					else if (control.Settings.Pins.Count == 3)
					{
						//Compose RGB color
						PinSimulationSetting rChannelSetting = null;
						PinSimulationSetting gChannelSetting = null;
						PinSimulationSetting bChannelSetting = null;
						// The three pins are collected from the whole settings list by matching
						// group name, not from the box's own pin list; if two pins share a color,
						// the later one wins.
						foreach (PinSimulationSetting pinSetting in this.simulationSettings.Pins)
						{
							if (pinSetting.RGBGroup == control.Settings.Name)
							{
								if (pinSetting.Color == SimulationColor.Red)
								{
									rChannelSetting = pinSetting;
								}
								else if (pinSetting.Color == SimulationColor.Green)
								{
									gChannelSetting = pinSetting;
								}
								else if (pinSetting.Color == SimulationColor.Blue)
								{
									bChannelSetting = pinSetting;
								}
							}
						}

						// Each component starts at full intensity and is scaled by its curve
						// percentage, so a channel that is absent from the section leaves its
						// component at 255. For example, 50 percent gives 127.5, rounded below to
						// 128.
						double rChannelValue = 255d;
						double gChannelValue = 255d;
						double bChannelValue = 255d;
						bool stop = false;
						// Each channel is tested against the red, green and blue pin names in that
						// order, so a channel whose name matches more than one pin feeds only the
						// first.
						foreach (IChannel channel in this.section.Channels)
						{
							if (channel.Name == rChannelSetting.Name)
							{
								INode simulationNode = this.GetSimulationNode(channel.Nodes, this.currentTime);

								if (simulationNode != null)
								{
									foreach (GammaAdjustCurve gammaAdjustCurve in this.gammaAdjustSettings.GammaAdjustCurves)
									{
										if (gammaAdjustCurve.Name == channel.Name)
										{
											double value = gammaAdjustCurve.Curve.GetOrdinate(simulationNode.Level);
											rChannelSetting.Percentage = value;
											rChannelValue = rChannelValue * (value / 100d);
											break;
										}
									}
								}
								else
								{
									// If any of the three channels has no node at the current
									// time, playback stops, time resets, and the channel loop is
									// left.
									this.simualationTimer.Stop();
									this.simualationTimer.Enabled = false;
									this.currentTime = 0d;
									stop = true;
									break;
								}
							}
							else if (channel.Name == gChannelSetting.Name)
							{
								INode simulationNode = this.GetSimulationNode(channel.Nodes, this.currentTime);

								if (simulationNode != null)
								{
									foreach (GammaAdjustCurve gammaAdjustCurve in this.gammaAdjustSettings.GammaAdjustCurves)
									{
										if (gammaAdjustCurve.Name == channel.Name)
										{
											double value = gammaAdjustCurve.Curve.GetOrdinate(simulationNode.Level);
											gChannelSetting.Percentage = value;
											gChannelValue = gChannelValue * (value / 100d);
											break;
										}
									}
								}
								else
								{
									this.simualationTimer.Stop();
									this.simualationTimer.Enabled = false;
									this.currentTime = 0d;
									stop = true;
									break;
								}
							}
							else if (channel.Name == bChannelSetting.Name)
							{
								INode simulationNode = this.GetSimulationNode(channel.Nodes, this.currentTime);

								if (simulationNode != null)
								{
									foreach (GammaAdjustCurve gammaAdjustCurve in this.gammaAdjustSettings.GammaAdjustCurves)
									{
										if (gammaAdjustCurve.Name == channel.Name)
										{
											double value = gammaAdjustCurve.Curve.GetOrdinate(simulationNode.Level);
											bChannelSetting.Percentage = value;
											bChannelValue = bChannelValue * (value / 100d);
											break;
										}
									}
								}
								else
								{
									this.simualationTimer.Stop();
									this.simualationTimer.Enabled = false;
									this.currentTime = 0d;
									stop = true;
									break;
								}
							}
						}

						// Close raises FormClosing, which finds the timer already disabled and
						// leaves it alone.
						if (stop)
						{
							this.Close();
						}

						// Adding 0.5 before the int cast rounds non-negative values to nearest,
						// and the clamps keep FromArgb within its 0..255 range.
						int r = (int)(rChannelValue + 0.5);
						int g = (int)(gChannelValue + 0.5);
						int b = (int)(bChannelValue + 0.5);
						if (r > 255) r = 255;
						else if (r < 0) r = 0;
						if (g > 255) g = 255;
						else if (g < 0) g = 0;
						if (b > 255) b = 255;
						else if (b < 0) b = 0;
						// The box repaints only if at least one of the three components changed.
						if (control.Color.R != r || control.Color.G != g || control.Color.B != b)
						{
							control.Color = Color.FromArgb(r, g, b);
							control.Refresh();
						}
					}
				}
			}

			//refresh currentTime
			this.currentTime += this.simualationTimer.Interval;
			// Time advances by the nominal interval, not by measured elapsed time. With a length
			// of 100 and an interval of 30, frames are drawn at 0, 30, 60 and 90, and the step to
			// 120 ends the pass.
			if (this.loop)
			{
				if (this.currentTime >= this.section.Length)
				{
					this.currentTime = 0;
				}
			}
			else
			{
				// Without looping, reaching the section length stops playback, resets time and
				// closes the dialog.
				if (this.currentTime >= this.section.Length)
				{
					this.simualationTimer.Stop();
					this.simualationTimer.Enabled = false;
					this.currentTime = 0d;
					this.Close();
				}
			}
		}

		/// <summary>
		/// Gets the simulation node.
		/// </summary>
		/// <param name="Nodes">The nodes.</param>
		/// <param name="Time">The time.</param>
		/// <returns>The INode.</returns>
		private INode GetSimulationNode(List<INode> Nodes, double Time)
		{
			INode node = null;

			// Interpolation needs at least two nodes and a time within the span from the first
			// node to the last; otherwise null is returned.
			if (Nodes.Count >= 2 && Nodes[0].Time <= Time && Time <= Nodes[Nodes.Count - 1].Time)
			{
				foreach (INode itemNode in Nodes)
				{
					// The list is treated as ordered by Time, and the search takes the first node
					// at or after the requested time.
					if (itemNode.Time >= Time)
					{
						//If the time matches exactly, use this node
						if (itemNode.Time == Time)
						{
							node = itemNode;
							break;
						}

						// The index is at least 1 here: the time is no earlier than the first
						// node's, so stopping at the first node means an exact match, which has
						// already returned.
						int index = Nodes.IndexOf(itemNode);
						INode tempNode1 = Nodes[index - 1];
						INode tempNode2 = Nodes[index];

						//If both are linetype
						if (tempNode1.Type == NodeType.General && tempNode2.Type == NodeType.General)
						{
							// Two General neighbors give straight-line interpolation. For example,
							// nodes (0, 10) and (100, 50) at time 30 yield 10 + 30 * 40 / 100 =
							// 22.
							double y = tempNode1.Level + (Time - tempNode1.Time) * (tempNode2.Level - tempNode1.Level) / (tempNode2.Time - tempNode1.Time);
							node = new GeneralNode(Time, y);
							break;
						}
						else
						{
							//find linetype segment
							int startLineTimeIndex = -1;
							// When either neighbor is not General, the span is widened to the
							// nearest General node on each side, and the curve is built through
							// all nodes between them.
							int endLineTimeIndex = -1;

							if (tempNode1.Type == NodeType.General)
							{
								startLineTimeIndex = index - 1;
							}
							else
							{
								// The search starts at the left neighbor itself and walks back
								// toward index 0.
								for (int j = index - 1; j >= 0; j--)
								{
									if (Nodes[j].Type == NodeType.General)
									{
										startLineTimeIndex = j;
										break;
									}
								}
							}

							if (tempNode2.Type == NodeType.General)
							{
								endLineTimeIndex = index;
							}
							else
							{
								for (int j = index; j < Nodes.Count; j++)
								{
									if (Nodes[j].Type == NodeType.General)
									{
										endLineTimeIndex = j;
										break;
									}
								}
							}

							// If no General node exists on one side, node stays null and the
							// caller treats the time as having no value.
							if (startLineTimeIndex != -1 && endLineTimeIndex != -1 && startLineTimeIndex < endLineTimeIndex)
							{
								List<INode> simulationNodes = new List<INode>();
								for (int j = startLineTimeIndex; j <= endLineTimeIndex; j++)
								{
									simulationNodes.Add(Nodes[j]);
								}
								// The curve is evaluated at the dialog's currentTime, then aligned
								// to a unit of 1 and clamped to the 0..100 percentage range.
								double simulationY = GuiHandler.GetCurve(simulationNodes).GetOrdinate(this.currentTime);
								simulationY = GuiHandler.AlignToUnit(simulationY, 1);
								if (simulationY < 0d) simulationY = 0d;
								else if (simulationY > 100d) simulationY = 100d;
								node = new GeneralNode(this.currentTime, simulationY);
							}
							break;
						}
					}
				}
			}

			return node;
		}

		/// <summary>
		/// Refreshes the Text.
		/// </summary>
		private void RefreshText()
		{
			// The title shows the Loop mode and is updated whenever the Loop setter runs.
			if (!this.loop)
			{
				this.Text = "Simulation";
			}
			else
			{
				this.Text = "Loop Simulation";
			}
		}

		/// <summary>
		/// Compares RGB group number.
		/// </summary>
		/// <param name="group1">The SimulationRgbGroup.</param>
		/// <param name="group2">The SimulationRgbGroup.</param>
		/// <returns>A int value.</returns>
		private static int CompareGroupNumber(SimulationRgbGroup group1, SimulationRgbGroup group2)
		{
			// Names containing "#" count as numbered groups. Two numbered names compare by number,
			// so "#2" sorts before "#10", which plain string order would reverse.
			bool isnum1 = group1.Name.Contains("#");
			bool isnum2 = group2.Name.Contains("#");
			if (isnum1 && isnum2)
			{
				// Everything after the first character is parsed. Convert.ToInt32 throws
				// FormatException if that text is not an integer.
				int n1 = Convert.ToInt32(group1.Name.Substring(1));
				int n2 = Convert.ToInt32(group2.Name.Substring(1));
				if (n1 > n2)
				{
					return 1;
				}
				else if (n1 < n2)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
			else if (isnum1 && !isnum2)
			{
				// Numbered groups sort ahead of unnumbered ones.
				return -1;
			}
			else if (!isnum1 && isnum2)
			{
				return 1;
			}
			else
			{
				// Two unnumbered groups compare equal, and List.Sort is not stable, so their
				// relative order is not guaranteed.
				return 0;
			}
		}

		/// <summary>
		/// Analyzes the group.
		/// </summary>
		/// <param name="SimulationSettings">The SimulationSettings.</param>
		/// <returns>The list of SimulationRgbGroup.</returns>
		private List<SimulationRgbGroup> AnalyzeGroup(SimulationSettings SimulationSettings)
		{
			// Builds RGB groups from the pin settings in the order the pins first appear.
			List<SimulationRgbGroup> rgbGroups = new List<SimulationRgbGroup>();

			//First loop, fill pin settings in rgb groups
			foreach (PinSimulationSetting pinSetting in SimulationSettings.Pins)
			{
				// Pins whose group name contains "#" are merged with earlier pins of the same name
				// into one group.
				if (pinSetting.RGBGroup.Contains("#"))
				{
					//group exist
					bool groupExist = false;
					foreach (SimulationRgbGroup group in rgbGroups)
					{
						if (group.Name == pinSetting.RGBGroup)
						{
							groupExist = true;
							group.Pins.Add(pinSetting);
							break;
						}
					}

					//create a new group
					if (!groupExist)
					{
						SimulationRgbGroup group = new SimulationRgbGroup();
						group.Name = pinSetting.RGBGroup;
						group.Pins.Add(pinSetting);
						rgbGroups.Add(group);
					}
				}
				else
				{
					// A pin whose group name has no "#" always gets a group of its own, even if
					// another pin uses the same name.
					SimulationRgbGroup group = new SimulationRgbGroup();
					group.Name = pinSetting.RGBGroup;
					group.Pins.Add(pinSetting);
					rgbGroups.Add(group);
				}
			}

			bool isnum = false;
			foreach (SimulationRgbGroup group in rgbGroups)
			{
				if (group.Name.Contains("#"))
				{
					isnum = true;
					break;
				}
			}
			// Sorting runs only when at least one group is numbered; otherwise the order of first
			// appearance is kept.
			if (isnum)
			{
				rgbGroups.Sort(CompareGroupNumber);
			}

			return rgbGroups;
		}
		#endregion

		#region public methods

		/// <summary>
		/// Initializes the simulation.
		/// </summary>
		/// <param name="Section">The source section.</param>
		/// <param name="SimulationSettings">The SimulationSettings.</param>
		/// <param name="GammaAdjustSettings">The GammaAdjustSettings.</param>
		/// <param name="SimulationRgbGroups">The SimulationRgbGroup list.</param>
		public void InitializeSimulation(ISection Section, SimulationSettings SimulationSettings, GammaAdjustSettings GammaAdjustSettings, List<SimulationRgbGroup> SimulationRgbGroups)
		{
			//Initialize
			this.section = Section;
			// These references are what Shown checks and what every tick reads, so this call must
			// come before the dialog is shown.
			this.simulationSettings = SimulationSettings;
			this.gammaAdjustSettings = GammaAdjustSettings;

			//initialize left,top,hspacing
			int left = 12;
			// Boxes are placed in one row, starting 12 pixels in from the top-left, with 16 pixels
			// between them.
			int top = 12;
			int hspacing = 16;
			foreach (SimulationRgbGroup group in SimulationRgbGroups)
			{
				SimulationRgbGroupBox box = new SimulationRgbGroupBox();
				box.Settings = group;
				//init size
				if (group.Pins.Count == 3)
				{
					// A three-pin group gets a 200-pixel-wide box and a one-pin group a
					// 92-pixel-wide box; other counts keep the box's default size.
					box.Size = new Size(200, 122);
				}
				else if (group.Pins.Count == 1)
				{
					box.Size = new Size(92, 122);
				}

				box.Location = new Point(left, top);
				// For example, a three-pin box then a one-pin box sit at 12 and 228, leaving left
				// at 336. That value becomes the form width at the end.
				left = left + box.Width + hspacing;

				//Refresh color
				if (group.Pins.Count == 1)
				{
					// The starting color uses the channel's first node level directly, without
					// interpolation. A channel with no nodes leaves the box's default color.
					PinSimulationSetting pin = group.Pins[0];
					foreach (IChannel channel in this.section.Channels)
					{
						if (channel.Name == pin.Name && channel.Nodes.Count > 0)
						{
							INode firstNode = channel.Nodes[0];
							foreach (GammaAdjustCurve gammaAdjustCurve in this.gammaAdjustSettings.GammaAdjustCurves)
							{
								if (gammaAdjustCurve.Name == channel.Name)
								{
									double value = gammaAdjustCurve.Curve.GetOrdinate(firstNode.Level);
									pin.Percentage = value;

									SimulationColor color = (SimulationColor)pin.Color;
									switch (color)
									{
										case SimulationColor.Red:
											int r = (int)(Color.Red.R * (value / 100d) + 0.5);
											if (r < 0) r = 0;
											else if (r > 255) r = 255;
											box.Color = Color.FromArgb(r, 0, 0);
											break;
										case SimulationColor.Green:
											//rgb grid distinguish by color
											int g = (int)(Color.Lime.G * (value / 100d) + 0.5);
											if (g < 0) g = 0;
											else if (g > 255) g = 255;
											box.Color = Color.FromArgb(0, g, 0);
											break;
										case SimulationColor.Blue:
											int b = (int)(Color.Blue.B * (value / 100d) + 0.5);
											if (b < 0) b = 0;
											else if (b > 255) b = 255;
											box.Color = Color.FromArgb(0, 0, b);
											break;
									}
									break;
								}
							}
							break;
						}
					}
				}
				else if (group.Pins.Count == 3)
				{
					//Compose RGB color
					PinSimulationSetting rChannelSetting = null;
					PinSimulationSetting gChannelSetting = null;
					PinSimulationSetting bChannelSetting = null;
					// As in the tick handler, the pins are found by group name in the full
					// settings list.
					foreach (PinSimulationSetting pinSetting in this.simulationSettings.Pins)
					{
						if (pinSetting.RGBGroup == group.Name)
						{
							if (pinSetting.Color == SimulationColor.Red)
							{
								rChannelSetting = pinSetting;
							}
							else if (pinSetting.Color == SimulationColor.Green)
							{
								gChannelSetting = pinSetting;
							}
							else if (pinSetting.Color == SimulationColor.Blue)
							{
								bChannelSetting = pinSetting;
							}
						}
					}

					// Components whose channel is missing or has no nodes stay at 255.
					double rChannelValue = 255d;
					double gChannelValue = 255d;
					double bChannelValue = 255d;

					foreach (IChannel channel in this.section.Channels)
					{
						if (channel.Nodes.Count > 0)
						{
							INode firstNode = channel.Nodes[0];
							if (channel.Name == rChannelSetting.Name)
							{
								foreach (GammaAdjustCurve gammaAdjustCurve in this.gammaAdjustSettings.GammaAdjustCurves)
								{
									if (gammaAdjustCurve.Name == channel.Name)
									{
										double value = gammaAdjustCurve.Curve.GetOrdinate(firstNode.Level);
										rChannelSetting.Percentage = value;
										rChannelValue = rChannelValue * (value / 100d);
										break;
									}
								}
							}
							else if (channel.Name == gChannelSetting.Name)
							{
								foreach (GammaAdjustCurve gammaAdjustCurve in this.gammaAdjustSettings.GammaAdjustCurves)
								{
									if (gammaAdjustCurve.Name == channel.Name)
									{
										double value = gammaAdjustCurve.Curve.GetOrdinate(firstNode.Level);
										gChannelSetting.Percentage = value;
										gChannelValue = gChannelValue * (value / 100d);
										break;
									}
								}
							}
							else if (channel.Name == bChannelSetting.Name)
							{
								foreach (GammaAdjustCurve gammaAdjustCurve in this.gammaAdjustSettings.GammaAdjustCurves)
								{
									if (gammaAdjustCurve.Name == channel.Name)
									{
										double value = gammaAdjustCurve.Curve.GetOrdinate(firstNode.Level);
										bChannelSetting.Percentage = value;
										bChannelValue = bChannelValue * (value / 100d);
										break;
									}
								}
							}
						}
					}

					// Same rounding and clamping as each tick, so the first tick repaints only if
					// the color actually changed.
					int r = (int)(rChannelValue + 0.5);
					int g = (int)(gChannelValue + 0.5);
					int b = (int)(bChannelValue + 0.5);
					if (r > 255) r = 255;
					else if (r < 0) r = 0;
					if (g > 255) g = 255;
					else if (g < 0) g = 0;
					if (b > 255) b = 255;
					else if (b < 0) b = 0;
					box.Color = Color.FromArgb(r, g, b);
				}

				//Add controls
				this.Controls.Add(box);
			}

			//fit width to the boxes
			this.Size = new Size(left, this.Height);
		}

		/// <summary>
		/// Gets or sets a value indicating whether simulation loops.
		/// </summary>
		public bool Loop
		{
			get
			{
				return this.loop;
			}
			set
			{
				// Setting Loop also retitles the dialog. Each tick reads the value, so changing it
				// during playback takes effect at the end of the current pass.
				this.loop = value;
				this.RefreshText();
			}
		}
		#endregion
	}
}
