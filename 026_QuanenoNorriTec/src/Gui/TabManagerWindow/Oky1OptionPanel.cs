/*
 * Extends IoOptionPanel with Trigger Function (Sequential/Random) and Reset On/Off radio groups,
 * and sets which option buttons are enabled through a set of rule methods. CreateOptions builds
 * the two extra groups after the base options and moves inherited groups to make room.
 * InitializeOptionsBy later switches between a layout with the extra groups and one without them,
 * and relabels the resistor options by IC series and the current project's Vdd index. Each rule
 * method takes flags about the I/O configuration, enables or disables particular buttons and
 * sometimes forces a group's SelectedIndex. Bindings for the two extra groups are added through
 * the Add methods and cleared again by Initialize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Services.Project;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
	public class Oky1OptionPanel : IoOptionPanel
	{
		#region Option Controls
		
		/// <summary>
		/// These stay null until CreateOptions runs. The Add methods, Initialize and
		/// InitializeOptionsBy check for null, but the rule methods do not.
		/// </summary>
		protected RadioButton tfSequentialRadioButton;
		protected RadioButton tfRandomRadioButton;
		
		protected RadioButton resetOffRadioButton;
		protected RadioButton resetOnRadioButton;
		
		protected RadioGroupBox triggerFuncRadioGroupBox;
		protected RadioGroupBox resetRadioGroupBox;
		
		#endregion
		
		/// <summary>
		/// Add Communication Reset Binding.
		/// </summary>
		public void AddResetBinding(Binding binding)
		{
			// The binding is ignored if the group has not been created yet.
			if(resetRadioGroupBox != null)
				resetRadioGroupBox.DataBindings.Add(binding);
		}
		
		/// <summary>
		/// Add Trigger Function Binding.
		/// </summary>
		public void AddTriggerFunBinding(Binding binding)
		{
			if(triggerFuncRadioGroupBox != null)
				triggerFuncRadioGroupBox.DataBindings.Add(binding);
		}
		
		public void InitializeOptionsBy(IcSeries icSeries)
		{
			// The method returns without changes unless CreateOptions has created all four groups
			// checked here.
			if(triggerFuncRadioGroupBox == null || resetRadioGroupBox == null
			   || outputCurrentRadioGroupBox == null || connectedTypeRadioGroupBox == null)
				return;
			
			// A series whose name contains 03A or 03B hides the two extra groups and narrows the
			// I/O type group from 572 to 446. It also moves the output current and connected type
			// groups from x 455 to 329, into the space the Trigger Function group otherwise takes.
			if((icSeries.ToString().Contains("03A") ||
			   icSeries.ToString().Contains("03B")))
			{
				ioTypeRadioGroupBox.Size = new Size(446, 44);
				triggerFuncRadioGroupBox.Visible = false;
				resetRadioGroupBox.Visible = false;
				outputCurrentRadioGroupBox.Location = new Point(329, 53);
				connectedTypeRadioGroupBox.Location = new Point(329, 107);
			}
			else
			{
				ioTypeRadioGroupBox.Size = new Size(572, 44);
				triggerFuncRadioGroupBox.Visible = true;
				resetRadioGroupBox.Visible = true;
				outputCurrentRadioGroupBox.Location = new Point(455, 53);
				connectedTypeRadioGroupBox.Location = new Point(455, 107);
			}
			
			// For NY1C007A, a VddVoltageIndex of 0 gives the 330K labels and 1 gives the 380K
			// labels. Any other index leaves the labels as they were. Every other series shows
			// 1.5M.
			if(icSeries == IcSeries.NY1C007A)
			{
				if(ProjectServices.CurrentProject.Settings.VddVoltageIndex == 0)
				{
					cdsPlus1mRadioButton.Text = "CDS+330K";
					oneMRadioButton.Text = "330K";
				}
				else if(ProjectServices.CurrentProject.Settings.VddVoltageIndex == 1)
				{
					cdsPlus1mRadioButton.Text = "CDS+380K";
					oneMRadioButton.Text = "380K";
				}
			}
			else
			{
				cdsPlus1mRadioButton.Text = "CDS+1.5M";
				oneMRadioButton.Text = "1.5M";
			}
		}
		
		/// <summary>
		/// An output with noise trigger enables both debounce buttons and forces index 1. An input
		/// enables both and keeps the current selection. An output without noise trigger disables
		/// both.
		/// </summary>
		internal void DebounceRule(bool isInput, bool enNoiseTrigger)
		{
			if(!isInput & enNoiseTrigger)
			{
				debounceShortRadioButton.Enabled = true;
				debounceLongRadioButton.Enabled = true;
				
				debounceRadioGroupBox.SelectedIndex = 1;
			}
			else if(isInput)
			{
				debounceShortRadioButton.Enabled = true;
				debounceLongRadioButton.Enabled = true;
			}
			else
			{
				debounceShortRadioButton.Enabled = false;
				debounceLongRadioButton.Enabled = false;
			}
		}
		
		internal void HoldReule(bool enToggle, bool enEdgeLoop)
		{
			// Toggle or edge loop disables the hold and retrigger buttons and forces index 0 in
			// both groups. Otherwise the buttons follow the I/O type index.
			if(enToggle | enEdgeLoop)
			{
				unholdRadioButton.Enabled = false;
				holdRadioButton.Enabled = false;
				
				retriggerRadioButton.Enabled = false;
				iretriggerRadioButton.Enabled = false;
				
				unholdRadioGroupBox.SelectedIndex = 0;
				retriggerRadioGroupBox.SelectedIndex = 0;
			}
			else if(Convert.ToBoolean(ioTypeRadioGroupBox.SelectedIndex))
			{
				unholdRadioButton.Enabled = true;
				holdRadioButton.Enabled = true;
				
				retriggerRadioButton.Enabled = true;
				iretriggerRadioButton.Enabled = true;
			}
			else
			{
				unholdRadioButton.Enabled = false;
				holdRadioButton.Enabled = false;
				
				retriggerRadioButton.Enabled = false;
				iretriggerRadioButton.Enabled = false;
			}
		}
		
		/// <summary>
		/// An output with noise trigger selects index 1 and an input with noise trigger selects
		/// index 2. Without noise trigger the selection is left untouched.
		/// </summary>
		internal void InputTypeRule(bool isInput, bool enNoiseTrigger)
		{
			if(!isInput & enNoiseTrigger)
				inputTypeRadioGroupBox.SelectedIndex = 1;
			else if(enNoiseTrigger)
				inputTypeRadioGroupBox.SelectedIndex = 2;
		}
		
		internal void LevelRule(bool isInput, bool enNoiseTrigger, bool enEdgeLoop, bool enLevelSequential)
		{
			if(!isInput & enNoiseTrigger)
			{
				edgeRadioButton.Enabled = true;
				levelRadioButton.Enabled = true;
				
				edgeRadioGroupBox.SelectedIndex = 0;
			}
			else if(isInput)
			{
				// With level-sequential set, edge and level are usable only under edge loop.
				// Without edge loop the group is forced to index 0.
				if(enLevelSequential)
				{
					edgeRadioButton.Enabled = enEdgeLoop;
					levelRadioButton.Enabled = enEdgeLoop;
					
					if(!enEdgeLoop) edgeRadioGroupBox.SelectedIndex = 0;
				}
				else
				{
					edgeRadioButton.Enabled = true;
					levelRadioButton.Enabled = true;
				}
			}
			else
			{
				edgeRadioButton.Enabled = false;
				levelRadioButton.Enabled = false;
			}
		}
		
		/// <summary>
		/// A Random trigger function locks the reset group at index 0 with both buttons disabled.
		/// Otherwise both buttons are enabled.
		/// </summary>
		internal void ResetOnOffRule(bool enRandom)
		{
			resetOffRadioButton.Enabled = !enRandom;
			resetOnRadioButton.Enabled = !enRandom;

			if(enRandom) resetRadioGroupBox.SelectedIndex = 0;				
		}
		
		/// <summary>
		/// Edge loop locks the retrigger group at index 0 with both buttons disabled; otherwise
		/// both are enabled.
		/// </summary>
		internal void RetriggerRule(bool enEdgeLoop)
		{
			if(enEdgeLoop)
			{
				retriggerRadioButton.Enabled = false;
				iretriggerRadioButton.Enabled = false;
				
				retriggerRadioGroupBox.SelectedIndex = 0;
			}
			else
			{
				retriggerRadioButton.Enabled = true;
				iretriggerRadioButton.Enabled = true;
			}
		}
		
		/// <summary>
		/// For a nonzero I/O type index, the trigger function is free unless edge loop or
		/// level-sequential is set, which locks it at index 0. I/O type index 0 always locks it at
		/// index 0.
		/// </summary>
		internal void TriggerFunctionRule(bool enEdgeLoop, bool enLevelSequential)
		{
			if(Convert.ToBoolean(ioTypeRadioGroupBox.SelectedIndex))
			{
				if(enEdgeLoop | enLevelSequential)
				{
					tfRandomRadioButton.Enabled = false;
					tfSequentialRadioButton.Enabled = false;
					
					triggerFuncRadioGroupBox.SelectedIndex = 0;
				}
				else
				{
					tfRandomRadioButton.Enabled = true;
					tfSequentialRadioButton.Enabled = true;
				}
			}
			else
			{
				tfRandomRadioButton.Enabled = false;
				tfSequentialRadioButton.Enabled = false;
				
				triggerFuncRadioGroupBox.SelectedIndex = 0;
			}
		}
		
		/// <summary>
		/// The base class initializes first, then only the bindings of the two groups this class
		/// adds are cleared.
		/// </summary>
		protected internal override void Initialize()
		{
			base.Initialize();
			
			if(triggerFuncRadioGroupBox != null)
				triggerFuncRadioGroupBox.DataBindings.Clear();
			
			if(resetRadioGroupBox != null)
				resetRadioGroupBox.DataBindings.Clear();
		}
		
		protected internal override void IsInputOptionRules(bool isInput)
		{
			// Input enables the input-side buttons and floating, and disables sink, constant sink
			// and drive. Output reverses that.
			tfSequentialRadioButton.Enabled = isInput;
			tfRandomRadioButton.Enabled = isInput;
			
			resetOffRadioButton.Enabled = isInput;
			resetOnRadioButton.Enabled = isInput;
			
			edgeRadioButton.Enabled = isInput;
			levelRadioButton.Enabled = isInput;
			
			holdRadioButton.Enabled = isInput;
			unholdRadioButton.Enabled = isInput;
			
			retriggerRadioButton.Enabled = isInput;
			iretriggerRadioButton.Enabled = isInput;
			
			cdsPlus1mRadioButton.Enabled = isInput;
			cdsRadioButton.Enabled = isInput;
			oneMRadioButton.Enabled = isInput;
			
			floatingRadioButton.Enabled = isInput;
			sinkRadioButton.Enabled = !isInput;
			constantSinkRadioButton.Enabled = !isInput;
			driveRadioButton.Enabled = !isInput;
			
			if(isInput) outputCurrentComboBox.Enabled = false;
			else 
			{
				// For an output, sinkRadioButton was just enabled, so the combo is enabled unless
				// connected type index is 1. For example, index 0 enables it and index 1 disables
				// it.
				if(connectedTypeRadioGroupBox.SelectedIndex != 1)
					outputCurrentComboBox.Enabled = sinkRadioButton.Enabled;
				else
					outputCurrentComboBox.Enabled = false;
			}
		}
		
		protected internal override void IoTypeRule(bool isInput, bool enNoiseTrigger)
		{
			// Not neccesary.
		}
		
		protected override void CreateOptions()
		{
			base.CreateOptions();
			
			onLoading = true;
			
			// The base groups are resized and moved for the layout that includes the extra groups.
			// InitializeOptionsBy later switches the I/O type width between 572 and 446.
			ioTypeRadioGroupBox.Size = new Size(572, 44);
			triggerModeTypeRadioGroupBox.Size = new Size(183, 160);
			
			unholdRadioGroupBox.Location = new Point(6, 62);
			retriggerRadioGroupBox.Location = new Point(6, 110);
			
			inputTypeRadioGroupBox.Size = new Size(128, 107);
			
			triggerFuncRadioGroupBox = new RadioGroupBox(true);
			
			// Trigger Function spans y 53 to 133 and Reset starts at 138 below it; both are 120
			// wide starting at x 329.
			triggerFuncRadioGroupBox.Location = new Point(329, 53);
			triggerFuncRadioGroupBox.Size = new Size(120, 80);
			triggerFuncRadioGroupBox.Text = "Trigger Function";
			triggerFuncRadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
			Controls.Add(triggerFuncRadioGroupBox);
			
			tfSequentialRadioButton = new RadioButton();
			tfSequentialRadioButton.AutoSize = true;
			tfSequentialRadioButton.Location = new Point(12, 24);
			tfSequentialRadioButton.Text = "Sequential";
			
			tfRandomRadioButton = new RadioButton();
			tfRandomRadioButton.AutoSize = true;
			tfRandomRadioButton.Location = new Point(12, 51);
			tfRandomRadioButton.Text = "Random";
			
			triggerFuncRadioGroupBox.Controls.Add(tfSequentialRadioButton);
			triggerFuncRadioGroupBox.Controls.Add(tfRandomRadioButton);

			resetRadioGroupBox = new RadioGroupBox(true);
			
			resetRadioGroupBox.Location = new Point(329, 138);
			resetRadioGroupBox.Size = new Size(120, 76);
			resetRadioGroupBox.Text = "Reset On/Off";
			resetRadioGroupBox.SelectedIndexChanged += DoSelectedIndexChanged;
			Controls.Add(resetRadioGroupBox);
			
			resetOffRadioButton = new RadioButton();
			resetOffRadioButton.AutoSize = true;
			// Reset Off is added first but drawn below Reset On, at y 51 against 24.
			resetOffRadioButton.Location = new Point(12, 51);
			resetOffRadioButton.Text = "Reset Off";
			
			resetOnRadioButton = new RadioButton();
			resetOnRadioButton.AutoSize = true;
			resetOnRadioButton.Location = new Point(12, 24);
			resetOnRadioButton.Text = "Reset On";
			
			resetRadioGroupBox.Controls.Add(resetOffRadioButton);
			resetRadioGroupBox.Controls.Add(resetOnRadioButton);
			
			// Output current and connected type move to x 455, to the right of the new groups,
			// which end at x 449.
			outputCurrentRadioGroupBox.Location = new Point(455, 53);
			outputCurrentComboBox.Location = new Point(12, 18);
			connectedTypeRadioGroupBox.Location = new Point(455, 107);
			
			onLoading = false;
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			// Because OnPaintBackground draws nothing, the display rectangle is filled with the
			// system control colour here before the base paint runs.
			e.Graphics.FillRectangle(SystemBrushes.Control, DisplayRectangle);
			base.OnPaint(e);
		}
		
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			//Do not draw background.
		}
	}
}
