/*
 * Provides setting panels for effect dialogs and an algorithm selector. Panel_AlgorithmType wraps
 * a combo of ImproveSoundService.Algorithms display names; a selection change runs a configure
 * command and updates a description label, and Algorithm maps the chosen name back to its key. The
 * compressor, Q-bass and noise panels each edit the Default item of a static preset collection
 * shared by every instance: control events write straight into that item, and Dispose unhooks the
 * handlers and saves the collection. Panel_InputText is a labelled text box whose Value is its
 * text, and every panel's Excute returns true.
 */
using System;
using System.Collections.Generic;
using Quaneno.QSound.Core;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using Quaneno.QSound.Service;
using Quaneno.QSound.Util;
using Quaneno.QSound.Command;
using Quaneno.Core;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Collection;
using Quaneno.Audio.Encode;

namespace Quaneno.QSound.Gui.PanelComponent
{
	internal class Panel_AlgorithmType : Component.ContextPanel
	{
		#region Fields

		/// <summary>
		/// Placed at (2, 12) inside the panel.
		/// </summary>
		private AlgorithmTypeComponent AlgorithmType { get; } = new AlgorithmTypeComponent(2, 12);

		#endregion Fields

		#region Constructor

		public Panel_AlgorithmType()
		{
			SuspendLayout();
			this.Controls.AddRange(new Control[] { AlgorithmType });
			this.Text = "Speaker Type";
			this.Size = new Size(140, 127);
			ResumeLayout();
		}

		#endregion Constructor

		#region Properties

		public Int32 SelectedIndex
		{
			get { return AlgorithmType.SelectedIndex; }
			set
			{
				AlgorithmType.SelectedIndex = value;
			}
		}

		public VoiceEncodingAlgorithm Algorithm
		{
			// Reverse lookup from the selected display name to its key; with no match
			// FirstOrDefault yields a default pair, so Key is the default of the key type.
			get { return ImproveSoundService.Algorithms.FirstOrDefault(x => x.Value.Equals(AlgorithmType.SelectedItem)).Key; }
		}

		#endregion Properties

		#region Componoents

		private class AlgorithmTypeComponent : UserControl
		{
			#region Fields

			private Component.Component_Combox cmb { get; } = new Component.Component_Combox();

			/// <summary>
			/// One description per combo entry, matched by position to the order of
			/// Algorithms.Values; the second text breaks onto two lines.
			/// </summary>
			private IList<string> Describes { get; } = new List<string> { "NX1 Series", "NY2/3/4/5/5+/6/7\r\nSeries" };

			private ICommand com { get; } = CommandFactory.GetCommand("ConfigureCommand_AlgorithmType");

			#endregion Fields

			#region Constructor

			public AlgorithmTypeComponent(int locX, int locY)
			{
				SuspendLayout();

				cmb.DropDownStyle = ComboBoxStyle.DropDownList;
				cmb.Items.AddRange(ImproveSoundService.Algorithms.Values.ToArray());
				// Starts on the current project's algorithm and is set before the handler is
				// attached, so this initial selection does not run the configure command.
				cmb.SelectedItem = ImproveSoundService.Algorithms[ImproveSoundService.CurrentItem.Algorithm];
				cmb.Width = 90;
				cmb.SelectedIndexChanged += cmb_SelectedIndexChanged;

				// Text is read through SelectedIndex, so this relies on the selection set above
				// being an entry in the list.
				describe = new Component.Component_Label(String.Empty)
				{
					Font = PropertyService.BoldFont,
					ForeColor = Color.Blue,
					Text = Describes[SelectedIndex]
				};

				this.Controls.AddRange(new Control[] { cmb, describe });
				this.Location = new Point(locX, locY);
				this.Size = new Size(127, 116);
				this.ResumeLayout();
			}

			#endregion Constructor

			#region Properties

			private Component.Component_Label describe { get; }

			public int SelectedIndex
			{
				get { return cmb.SelectedIndex; }
				set { cmb.SelectedIndex = value; }
			}

			public object SelectedItem
			{
				get { return cmb.SelectedItem; }
				set { cmb.SelectedItem = value; }
			}

			#endregion Properties

			#region Events

			void cmb_SelectedIndexChanged(object sender, EventArgs e)
			{
				// The command runs before the label changes, so the description is updated even
				// after the command has acted on the new choice.
				com.Run();
				describe.Text = Describes[this.SelectedIndex];
			}

			/// <summary>
			/// Child positions are applied on load rather than in the constructor.
			/// </summary>
			protected override void OnLoad(EventArgs e)
			{
				SuspendLayout();

				cmb.Location = new Point(11, 2);
				describe.Location = new Point(9, 35);

				this.ResumeLayout();
				base.OnLoad(e);
			}
			#endregion Events
		}

		#endregion Components
	}

	#region compressor.

	internal class Panel_QComp : Component.AbstractSettingPanel
	{
		#region Fields.

		/// <summary>
		/// Static, so every compressor panel edits the same preset object and values carry over
		/// between panels within one run.
		/// </summary>
		private static readonly CompressorCollection presetCollection = new CompressorCollection();
		private Component.Component_Label mode_Label;
		private Component.Component_Combox mode;
		private Component.TrackComponent compress;

		#endregion Fields.

		#region Constructor.

		public Panel_QComp()
		{
			// A new CompressorItem is used only when the collection has no default yet.
			if (presetCollection.Default == null)
				presetCollection.Default = new CompressorItem();
			Initialize();
		}

		#endregion Constructor.

		#region Properties.

		public override bool Excute()
		{
			return true;
		}
		public CompressorItem Value
		{
			get { return presetCollection.Default; }
		}

		#endregion Properties.

		#region Functions.

		protected override void Dispose(bool disposing)
		{
			mode.SelectedIndexChanged -= new EventHandler(mode_SelectedIndexChanged);
			compress.ValueChanged -= new EventHandler(compress_ValueChanged);
			// Saves whatever the controls wrote into the preset when the panel is disposed,
			// independent of Excute.
			presetCollection.Save();
			base.Dispose(disposing);
		}

		private void Initialize()
		{
			this.SuspendLayout();

			mode_Label = new Component.Component_Label("Mode") { Location = new Point(10, 10) };
			this.Controls.Add(mode_Label);

			mode = new Component.Component_Combox
			{
				DropDownStyle = ComboBoxStyle.DropDownList
			};
			mode.Items.AddRange(new object[] { "Vocal", "Elec Guitar", "Drums" });
			// The CompressType value is used directly as the combo index, so its numbering must
			// match the order Vocal, Elec Guitar, Drums.
			mode.SelectedIndex = (int)Value.Mode;
			mode.SelectedIndexChanged += new EventHandler(mode_SelectedIndexChanged);
			mode.Location = new Point(50, 5);
			this.Controls.Add(mode);

			compress = new Component.TrackComponent(10, 1, Value.Compress, "10", "1", "");
			compress.TrackBar.TickFrequency = 2;
			compress.Location = new Point(50, 40);
			compress.ValueChanged += new EventHandler(compress_ValueChanged);
			compress.Text = "Compress";
			this.Controls.Add(compress);

			this.Size = new Size(185, 230);
			this.ResumeLayout();
		}

		private void mode_SelectedIndexChanged(object sender, EventArgs e)
		{
			Value.Mode = (CompressType)mode.SelectedIndex;
			// Switching mode loads that mode's default compression into the track bar.
			compress.Value = presetCollection.GetCompressDefaultValue(Value.Mode);
		}

		private void compress_ValueChanged(object sender, EventArgs e)
		{
			// Converts the track position back by dividing by ValueScale and truncating to an
			// integer.
			Value.Compress = (int)(compress.Value / compress.ValueScale);
		}
		#endregion Functions.
	}
	#endregion compressor.

	#region InputText.
	internal class Panel_InputText : Component.AbstractSettingPanel
	{
		#region Fields.

		private readonly Component.Component_CharTextBox input;

		#endregion Fields.

		#region Constructor.

		public Panel_InputText(string text)
		{
			this.SuspendLayout();

			Component.Component_Label l = new Component.Component_Label(text);
			this.Controls.Add(l);

			input = new Component.Component_CharTextBox()
			{
				Location = new Point(5, 25),
				Width = 225
			};
			input.Focus();
			this.Controls.Add(input);

			this.Size = new Size(240, 50);
			this.ResumeLayout();
		}
		#endregion Constructor.

		#region Properties 
		public string Value
		{
			get { return input.Text; }
			set { input.Text = value; }
		}
		#endregion Properties

	 
		#region Functions.

		public override bool Excute()
		{
			return true;
		}
		#endregion Functions.
	}
	#endregion InputText.

	#region Qbass.

	internal class Panel_QBass : Component.AbstractSettingPanel
	{
		#region Fields.

		private Component.TrackComponent bass;
		private Component.TrackComponent centerFrequency;
		private Component.Component_Label zero;
		private static readonly QBassCollection presetCollection = new QBassCollection();

		#endregion Fields.

		#region Constructor.

		public Panel_QBass()
		{
			if (presetCollection.Default == null)
				presetCollection.Default = new QBassItem();
			Initialize();
		}
		#endregion Constructor.

		#region Properties.

		public override bool Excute()
		{
			return true;
		}

		public QBassItem Value
		{
			get { return presetCollection.Default; }
		}
		#endregion Properties.

		#region Functions.

		protected override void Dispose(bool disposing)
		{
			centerFrequency.ValueChanged -= new EventHandler(centerFrequency_ValueChanged);
			bass.ValueChanged -= new EventHandler(bass_ValueChanged);
			presetCollection.Save();
			base.Dispose(disposing);
		}
		private void Initialize()
		{
			this.SuspendLayout();

			zero = new Component.Component_Label("0") { Location = new Point(190, 100) };
			this.Controls.Add(zero);

			// Gain is shown in tenths of a dB: a Bass of 2.5 becomes position 25, within -150 to
			// 100 as labelled -15 dB to 10 dB.
			bass = new Component.TrackComponent(100, -150, (int)(Value.Bass * 10), "10 dB", "-15 dB", "");
			bass.TrackBar.TickFrequency = 40;
			// Matches the ×10 above so bass_ValueChanged can divide back; position 25 / 10 gives
			// 2.5.
			bass.ValueScale = 10;
			bass.Location = new Point(127, 5);
			bass.ValueChanged += new EventHandler(bass_ValueChanged);
			bass.Text = "Gain";
			this.Controls.Add(bass);

			// Frequency is shown in tens of Hz: 120 Hz becomes position 12, within 7 to 40 as
			// labelled 70 Hz to 400 Hz.
			centerFrequency = new Component.TrackComponent(40, 7, Value.CenterFrequency / 10, "400 Hz", "70 Hz", "");
			centerFrequency.TrackBar.TickFrequency = 10;
			centerFrequency.ValueScale = 0.1f;
			centerFrequency.Location = new Point(5, 5);
			centerFrequency.ValueChanged += new EventHandler(centerFrequency_ValueChanged);
			centerFrequency.Text = "Center Frequency";
			centerFrequency.Width = 200;
			this.Controls.Add(centerFrequency);

			this.Size = new Size(240, 200);
			this.ResumeLayout();
		}
		private void bass_ValueChanged(object sender, EventArgs e)
		{
			Value.Bass = bass.Value / bass.ValueScale;
		}
		private void centerFrequency_ValueChanged(object sender, EventArgs e)
		{
			// Multiplies by 10 directly rather than through ValueScale; position 12 stores 120.
			Value.CenterFrequency = centerFrequency.Value * 10;
		}
		#endregion Functions.
	}
	#endregion Qbass.

	#region QNoise.

	internal class Panel_QNoise : Component.AbstractSettingPanel
	{
		#region Fields.

		private Component.TrackComponent ratio;
		private static readonly QNoiseCollection presetCollection = new QNoiseCollection();

		#endregion Fields.

		#region Constructor.

		public Panel_QNoise()
		{
			if (presetCollection.Default == null)
				presetCollection.Default = new QNoiseItem();
			Initialize();
		}
		#endregion Constructor.

		#region Properties.

		public override bool Excute()
		{
			return true;
		}

		public QNoiseItem Value
		{
			get { return presetCollection.Default; }
		}
		#endregion Properties.

		#region Functions.

		protected override void Dispose(bool disposing)
		{
			ratio.ValueChanged -= new EventHandler(ratio_ValueChanged);
			presetCollection.Save();
			base.Dispose(disposing);
		}
		private void Initialize()
		{
			this.SuspendLayout();

			// Ratio maps one-to-one onto positions -10 to 10, with no scaling.
			ratio = new Component.TrackComponent(10, -10, Value.Ratio, "10", "-10", "0");
			ratio.TrackBar.TickFrequency = 4;
			ratio.ValueScale = 1;
			ratio.Location = new Point(40, 0);
			ratio.ValueChanged += new EventHandler(ratio_ValueChanged);
			ratio.Text = "Ratio";
			this.Controls.Add(ratio);

			this.Size = new Size(170, 200);
			this.ResumeLayout();
		}
		private void ratio_ValueChanged(object sender, EventArgs e)
		{
			Value.Ratio = ratio.Value;
		}
		#endregion Functions.
	}
	#endregion QNoise.
}
