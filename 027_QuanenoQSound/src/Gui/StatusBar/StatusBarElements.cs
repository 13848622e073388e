/*
 * Status strip showing the open file's sample count, channel layout, bit depth and sample rate in
 * four fixed-width sunken labels. Reset copies these from ProjectService.CurrentItem through
 * properties whose setters format the label text, or blanks every label through Close when no file
 * is open. The strip is laid out right to left, so the first label added, the sample count, sits
 * at the right edge.
 */
using System;
using Quaneno.QSound.Core;
using System.Windows.Forms;
using Quaneno.QSound.Service;
using System.Drawing;
using Quaneno.QSound.Util;


namespace Quaneno.QSound.Gui.StatusBar
{
	/// <summary>
	/// 状态列小部件
	/// </summary>
	internal sealed class StatusBarComponent : StatusStrip
	{
		#region Fields.

		private readonly toolStripLabel LabelSampleCount;
		private readonly toolStripLabel LabelChannel;
		private readonly toolStripLabel LabelBitPerSample;
		private readonly toolStripLabel LabelSampleRate;
		private QSoundFile currentFile;
		private int _BitPerSample;
		private int _Channel;
		private int _SampleRate;
		private int _SampleCount;

		#endregion Fields.

		#region Properties.

		public int BitPerSample
		{
			get { return _BitPerSample; }
			set
			{
				_BitPerSample = value;
				LabelBitPerSample.Text = _BitPerSample.ToString() + "-bit";
			}
		}
		public int Channel
		{
			get { return _Channel; }
			set
			{
				_Channel = value;
				// Only 1 and 2 channels have a name; any other count leaves the label's previous
				// text in place.
				switch (_Channel)
				{
					case 1:
						LabelChannel.Text = "Mono";
						break;
					case 2:
						LabelChannel.Text = "Stereo";
						break;
				}
			}
		}
		public int SampleRate
		{
			get { return _SampleRate; }
			set
			{
				_SampleRate = value;
				// N0 adds digit grouping in the current culture with no decimals: 44100 shows as
				// 44,100Hz in English settings.
				LabelSampleRate.Text = String.Format("{0:N0}", _SampleRate) + "Hz";
			}
		}
		public int SampleCount
		{
			get { return _SampleCount; }
			set
			{
				_SampleCount = value;
				// Formatting of the count is left to RulerSystemConverter.
				LabelSampleCount.Text = RulerSystemConverter.GetString(_SampleCount);
			}
		}
		#endregion Properties.

		#region Construct.
		public StatusBarComponent()
		{
			this.RightToLeft = RightToLeft.Yes;
			SizingGrip = false;
			this.TabStop = false;
			LabelSampleCount = new toolStripLabel(80);
			LabelChannel = new toolStripLabel(50);
			LabelBitPerSample = new toolStripLabel(50);
			LabelSampleRate = new toolStripLabel(80);
			Items.AddRange(new ToolStripItem[] {   
				LabelSampleCount,
				LabelChannel,
				LabelBitPerSample,
				LabelSampleRate,});
		}
		#endregion Construct.

		#region Functions.
		public void Close()
		{
			LabelBitPerSample.Text = string.Empty;
			LabelChannel.Text = string.Empty;
			LabelSampleRate.Text = string.Empty;
			LabelSampleCount.Text = string.Empty;
		}
		public void Reset()
		{
			// The file is cached in currentFile only when one is open; with none, the labels are
			// cleared and the cache is left as it was.
			if (ProjectService.CurrentItem != null)
			{
				currentFile = ProjectService.CurrentItem;
				BitPerSample = currentFile.Format.BitsPerSample;
				Channel = currentFile.Format.Channels;
				SampleRate = currentFile.Format.SampleRate;
				SampleCount = currentFile.Samples.Count;
			}
			else
				Close();
		}
		#endregion Functions.
	}
	#region toolStripLabel.
	/// <summary>
	/// 状态列文字
	/// </summary>
	internal sealed class toolStripLabel : ToolStripStatusLabel
	{
		public toolStripLabel(int width)
		{
			this.AutoSize = false;
            // Each label switches back to left-to-right so its text reads normally inside the
            // right-to-left strip.
            RightToLeft = RightToLeft.No;
			BorderSides = ToolStripStatusLabelBorderSides.All;
			BorderStyle = Border3DStyle.SunkenInner;
			this.Font = PropertyService.RegularFont;
			// AutoSize is off, so this width stays fixed whatever the text length.
			this.Size = new System.Drawing.Size(width, 17);
		}
	}
	#endregion
}
