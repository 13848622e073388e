/*
 * A dialog that collects either one MD2 file or a list of MIDI files plus an IDB file, together
 * with an output folder and options. It then runs Convert.ToM5XFile and logs each reported error
 * and warning with a final count. Two radio buttons pick the input mode. Their handlers enable one
 * group of controls, disable the other, and recompute whether Convert and the Make button may be
 * pressed. The output folder box and the Listing and Check boxes are bound to one shared options
 * object, which every conversion receives. The Make button instead writes the MIDI and IDB inputs
 * into a new MD2 file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Quaneno.Audio.Md2;

namespace Quaneno.Md2FileConverter.Gui {
	public class MidiFileConverterDialog : Form {
		private IContainer components;
		/// <summary>
		/// This is the shared options object: the constructor binds three controls to it, and both
		/// conversion paths are passed it.
		/// </summary>
		Md2FileConverterOptions options = new Md2FileConverterOptions();
		private Button convertButton;
		private Button addFileButton;
		private Button removeFileButton;
		private MidiFileListView midiFileListView;
		private TextBox messageBox;
		private TextBox idbFilePathName;
		private Label idbFileLabel;
		private Button idbFileBrowseButton;
		private Button outputFolderBrowseButton;
		private Label outputFolderLabel;
		private TextBox outputFolder;
		private RadioButton midiIdbGroupRadio;
		private RadioButton md2GroupRadio;
		private Label md2FileLabel;
		private TextBox md2FileName;
		private Button md2BrowseButton;
		private SplitLine splitLine1;
		private SplitLine splitLine2;
		private SplitLine splitLine3;
		private CheckBox listingCheckBox;
		private Button makeMd2FileButton;
		private CheckBox checkCheckBox;
		private CheckBox tempoMessageCheckBox;
		private CheckBox instMessageCheckBox;
		private ComboBox timeBaseComboBox;

		public MidiFileConverterDialog() {
			InitializeComponent();
			// This must run after InitializeComponent because it wires handlers on controls that
			// must already exist. It also leaves Convert disabled until the inputs are checked.
			MyInitializeComponent();

			Text = string.Format("Md2 File Converter v{0}", "1.01.0.8139");

			// OnPropertyChanged pushes each change of outputFolder.Text into options.OutputPath
			// immediately, including the changes the browse handlers make.
			this.outputFolder.DataBindings.Add(new System.Windows.Forms.Binding("Text", options, "OutputPath", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.listingCheckBox.DataBindings.Add("Checked", options, "Listing");
			this.checkCheckBox.DataBindings.Add("Checked", options, "Check");
			MyTimeBase selectedItem = null;
			// Adds one MyTimeBase wrapper per TimeBase value, so the list shows text such as
			// "1.024" instead of the enum name.
			foreach (Audio.Md2.TimeBase timebase in Enum.GetValues(typeof(Audio.Md2.TimeBase))) {
				MyTimeBase item = new MyTimeBase(timebase);
				timeBaseComboBox.Items.Add(item);
			}
			if (timeBaseComboBox.Items.Count > 0) {
				if (selectedItem != null) {
					timeBaseComboBox.SelectedItem = selectedItem;
				} else {
					timeBaseComboBox.SelectedIndex = 0;
				}
			}
			// The handler is attached only after the initial selection, so setting that selection
			// does not raise it.
			timeBaseComboBox.SelectedIndexChanged += new EventHandler(timeBaseComboBox_SelectedIndexChanged);
		}

		void timeBaseComboBox_SelectedIndexChanged(object sender, EventArgs e) {
		}

		protected void MyInitializeComponent() {
			addFileButton.Click += new EventHandler(addFileButton_Click);
			removeFileButton.Click += new EventHandler(removeFileButton_Click);
			convertButton.Click += new EventHandler(OnConvertButtonClick);
			convertButton.Enabled = false;

			EnableUseMd2(md2GroupRadio.Checked);
			EnableUseMidi(!md2GroupRadio.Checked);
		}

		void OnConvertButtonClick(object sender, EventArgs e) {
			messageBox.Clear();
			messageBox.AppendText(string.Format("------ Convert started ------\r\n"));
			messageBox.AppendText(string.Format("Converting.....\r\n"));

			IMd2FileConvertToM5XFileResult result;
			// MIDI mode converts every listed file against the IDB path. Otherwise the single MD2
			// path is used.
			if ( midiIdbGroupRadio.Checked ) {
				result = Convert.ToM5XFile(
					midiFileListView.FileNames
					, idbFilePathName.Text
					, options
				);
			} else
			{
				result = Convert.ToM5XFile(md2FileName.Text, options);
			}

			int count_error = 0;
			int count_warning = 0;

			// Each entry counts as a warning when IsWarning is set and as an error otherwise. For
			// example, two warnings and one error end the log with "2 warnings, 1 errors".
			foreach (Md2ConverterError error in result.Errors) {
				messageBox.AppendText(error.FullDescription + "\r\n");
				if (error.IsWarning) {
					count_warning++;
				} else {
					count_error++;
				}
			}

			messageBox.AppendText(string.Format("------ Convert completed -- {0} warnings, {1} errors ------\r\n", count_warning, count_error));
		}

		void removeFileButton_Click(object sender, EventArgs e) {
			midiFileListView.RemoveFile();

			// Both buttons are re-evaluated because removing entries may leave the list empty.
			EnableConvertState();
			EnableMakeMd2State();
		}

		void addFileButton_Click(object sender, EventArgs e) {
			using (OpenFileDialog db_ = new OpenFileDialog()) {
				db_.Filter = "MIDI File (*.mid)|*.mid";
				db_.Multiselect = true;

				if (db_.ShowDialog() == DialogResult.OK ) {
					midiFileListView.AddFiles(db_.FileNames);
				}
				// Button states are refreshed whether or not the user picked files.
				EnableConvertState();
				EnableMakeMd2State();
			}
		}

		void browseButton_Click(object sender, EventArgs e) {
			using (OpenFileDialog db_ = new OpenFileDialog()) {
				db_.Filter = "IDB File (*.idb)|*.idb";
				db_.Multiselect = false;

				if (db_.ShowDialog() == DialogResult.OK) {
					idbFilePathName.Text = db_.FileName;
				}
				EnableConvertState();
				EnableMakeMd2State();
			}
		}

		void browseButton2_Click(object sender, EventArgs e) {
			using (FolderBrowserDialog db_ = new FolderBrowserDialog()) {
				if ( Directory.Exists(outputFolder.Text) ) {
					db_.SelectedPath = outputFolder.Text;
				}
				db_.ShowNewFolderButton = true;

				if (db_.ShowDialog() == DialogResult.OK) {
					outputFolder.Text = db_.SelectedPath;
					options.OutputPath = db_.SelectedPath;
				}
				EnableConvertState();
			}
		}

		/// <summary>
		/// Convert is enabled only when the active mode's inputs are present. MIDI mode needs at
		/// least one listed file and an existing IDB file; MD2 mode needs an existing MD2 file. The
		/// first failing check disables the button and returns.
		/// </summary>
		void EnableConvertState() {
			if (this.midiIdbGroupRadio.Checked) {
				if (this.midiFileListView.FileNames.Length == 0) {
					convertButton.Enabled = false;
					return;
				}
				if ( ! File.Exists(idbFilePathName.Text)) {
					convertButton.Enabled = false;
					return;
				}
			} else {
				if (!File.Exists(md2FileName.Text)) {
					convertButton.Enabled = false;
					return;
				}
			}
			convertButton.Enabled = true;
		}

		void EnableMakeMd2State() {
			// Outside MIDI mode the button keeps the state EnableUseMidi gave it.
			if (midiIdbGroupRadio.Checked == false) {
				return;
			}
			if (this.midiFileListView.FileNames.Length == 0) {
				makeMd2FileButton.Enabled = false;
				return;
			}
			if (!File.Exists(idbFilePathName.Text)) {
				makeMd2FileButton.Enabled = false;
				return;
			}
			makeMd2FileButton.Enabled = true;
		}

		private void md2GroupRadio_CheckedChanged(object sender, EventArgs e) {
			EnableUseMd2(md2GroupRadio.Checked);
			EnableUseMidi(! md2GroupRadio.Checked);
			EnableConvertState();
		}

		private void EnableUseMd2( bool en ) {
			md2FileLabel.Enabled = en;
			md2FileName.Enabled = en;
			md2BrowseButton.Enabled = en;
		}

		private void midiIdbGroupRadio_CheckedChanged(object sender, EventArgs e) {
			EnableUseMidi(midiIdbGroupRadio.Checked);
			EnableUseMd2(!midiIdbGroupRadio.Checked);
			EnableConvertState();
		}

		/// <summary>
		/// The Make button follows the group's state first. EnableMakeMd2State then disables it
		/// again in MIDI mode when files or the IDB file are missing.
		/// </summary>
		private void EnableUseMidi(bool en) {
			addFileButton.Enabled = en;
			removeFileButton.Enabled = en;
			midiFileListView.Enabled = en;
			idbFilePathName.Enabled = en;
			idbFileLabel.Enabled = en;
			idbFileBrowseButton.Enabled = en;
			makeMd2FileButton.Enabled = en;
			EnableMakeMd2State();
		}

		void md2BrowseButton_Click(object sender, EventArgs e) {
			using (OpenFileDialog db_ = new OpenFileDialog()) {
				db_.Filter = "MD2 File (*.md2)|*.md2";
				db_.Multiselect = false;

				if (db_.ShowDialog() == DialogResult.OK) {
					md2FileName.Text = db_.FileName;
					// Defaults the output folder to an "output" subfolder beside the chosen MD2
					// file, and the binding copies that path into the options.
					outputFolder.Text = Path.GetDirectoryName(db_.FileName) + "\\output";
				}
				EnableConvertState();
			}
		}

		void makeMd2FileButton_Click(object sender, EventArgs e) {
			using (SaveFileDialog db_ = new SaveFileDialog()) {
				db_.Filter = "Md2 File (*.md2)|*.md2";
				db_.OverwritePrompt = true;

				if (db_.ShowDialog() == DialogResult.OK) {
					// Writes the listed MIDI files and the IDB path into the file chosen in the
					// save dialog, which has already confirmed any overwrite.
					Audio.Md2.Md2FileWriter.CreateFile(
						db_.FileName
						, midiFileListView.FileNames
						, idbFilePathName.Text
					);
				}
			}
		}

		/// <summary>
		/// The components container also holds midiFileListView, because that control was
		/// constructed with it.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			this.convertButton = new System.Windows.Forms.Button();
			this.addFileButton = new System.Windows.Forms.Button();
			this.removeFileButton = new System.Windows.Forms.Button();
			this.messageBox = new System.Windows.Forms.TextBox();
			this.idbFilePathName = new System.Windows.Forms.TextBox();
			this.idbFileLabel = new System.Windows.Forms.Label();
			this.idbFileBrowseButton = new System.Windows.Forms.Button();
			this.outputFolderBrowseButton = new System.Windows.Forms.Button();
			this.outputFolderLabel = new System.Windows.Forms.Label();
			this.outputFolder = new System.Windows.Forms.TextBox();
			this.midiIdbGroupRadio = new System.Windows.Forms.RadioButton();
			this.md2GroupRadio = new System.Windows.Forms.RadioButton();
			this.md2FileLabel = new System.Windows.Forms.Label();
			this.md2FileName = new System.Windows.Forms.TextBox();
			this.md2BrowseButton = new System.Windows.Forms.Button();
			this.listingCheckBox = new System.Windows.Forms.CheckBox();
			this.makeMd2FileButton = new System.Windows.Forms.Button();
			this.checkCheckBox = new System.Windows.Forms.CheckBox();
			this.tempoMessageCheckBox = new System.Windows.Forms.CheckBox();
			this.instMessageCheckBox = new System.Windows.Forms.CheckBox();
			this.splitLine3 = new Quaneno.Md2FileConverter.Gui.SplitLine();
			this.splitLine2 = new Quaneno.Md2FileConverter.Gui.SplitLine();
			this.splitLine1 = new Quaneno.Md2FileConverter.Gui.SplitLine();
			this.midiFileListView = new Quaneno.Md2FileConverter.Gui.MidiFileListView(this.components);
			this.timeBaseComboBox = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// convertButton
			// 
			this.convertButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.convertButton.Location = new System.Drawing.Point(436, 364);
			this.convertButton.Name = "convertButton";
			this.convertButton.Size = new System.Drawing.Size(75, 23);
			this.convertButton.TabIndex = 1;
			this.convertButton.Text = "Convert";
			this.convertButton.UseVisualStyleBackColor = true;
			// 
			// addFileButton
			// 
			this.addFileButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.addFileButton.Location = new System.Drawing.Point(12, 102);
			this.addFileButton.Name = "addFileButton";
			this.addFileButton.Size = new System.Drawing.Size(75, 23);
			this.addFileButton.TabIndex = 3;
			this.addFileButton.Text = "Add";
			this.addFileButton.UseVisualStyleBackColor = true;
			// 
			// removeFileButton
			// 
			this.removeFileButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.removeFileButton.Location = new System.Drawing.Point(12, 131);
			this.removeFileButton.Name = "removeFileButton";
			this.removeFileButton.Size = new System.Drawing.Size(75, 23);
			this.removeFileButton.TabIndex = 4;
			this.removeFileButton.Text = "Remove";
			this.removeFileButton.UseVisualStyleBackColor = true;
			// 
			// messageBox
			// 
			this.messageBox.Location = new System.Drawing.Point(12, 393);
			this.messageBox.Multiline = true;
			this.messageBox.Name = "messageBox";
			this.messageBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.messageBox.Size = new System.Drawing.Size(500, 86);
			this.messageBox.TabIndex = 5;
			// 
			// idbFilePathName
			// 
			this.idbFilePathName.Location = new System.Drawing.Point(93, 200);
			this.idbFilePathName.Name = "idbFilePathName";
			this.idbFilePathName.ReadOnly = true;
			this.idbFilePathName.Size = new System.Drawing.Size(336, 22);
			this.idbFilePathName.TabIndex = 6;
			// 
			// idbFileLabel
			// 
			this.idbFileLabel.AutoSize = true;
			this.idbFileLabel.Location = new System.Drawing.Point(39, 203);
			this.idbFileLabel.Name = "idbFileLabel";
			this.idbFileLabel.Size = new System.Drawing.Size(48, 12);
			this.idbFileLabel.TabIndex = 7;
			this.idbFileLabel.Text = "IDB File:";
			// 
			// idbFileBrowseButton
			// 
			this.idbFileBrowseButton.Location = new System.Drawing.Point(435, 198);
			this.idbFileBrowseButton.Name = "idbFileBrowseButton";
			this.idbFileBrowseButton.Size = new System.Drawing.Size(75, 23);
			this.idbFileBrowseButton.TabIndex = 8;
			this.idbFileBrowseButton.Text = "...";
			this.idbFileBrowseButton.UseVisualStyleBackColor = true;
			this.idbFileBrowseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// outputFolderBrowseButton
			// 
			this.outputFolderBrowseButton.Location = new System.Drawing.Point(435, 272);
			this.outputFolderBrowseButton.Name = "outputFolderBrowseButton";
			this.outputFolderBrowseButton.Size = new System.Drawing.Size(75, 23);
			this.outputFolderBrowseButton.TabIndex = 11;
			this.outputFolderBrowseButton.Text = "...";
			this.outputFolderBrowseButton.UseVisualStyleBackColor = true;
			this.outputFolderBrowseButton.Click += new System.EventHandler(this.browseButton2_Click);
			// 
			// outputFolderLabel
			// 
			this.outputFolderLabel.AutoSize = true;
			this.outputFolderLabel.Location = new System.Drawing.Point(14, 278);
			this.outputFolderLabel.Name = "outputFolderLabel";
			this.outputFolderLabel.Size = new System.Drawing.Size(73, 12);
			this.outputFolderLabel.TabIndex = 10;
			this.outputFolderLabel.Text = "Output Folder:";
			// 
			// outputFolder
			// 
			this.outputFolder.Location = new System.Drawing.Point(93, 274);
			this.outputFolder.Name = "outputFolder";
			this.outputFolder.ReadOnly = true;
			this.outputFolder.Size = new System.Drawing.Size(336, 22);
			this.outputFolder.TabIndex = 9;
			// 
			// midiIdbGroupRadio
			// 
			this.midiIdbGroupRadio.AutoSize = true;
			this.midiIdbGroupRadio.Location = new System.Drawing.Point(12, 80);
			this.midiIdbGroupRadio.Name = "midiIdbGroupRadio";
			this.midiIdbGroupRadio.Size = new System.Drawing.Size(116, 16);
			this.midiIdbGroupRadio.TabIndex = 12;
			this.midiIdbGroupRadio.Text = "Use Midi && Idb File";
			this.midiIdbGroupRadio.UseVisualStyleBackColor = true;
			this.midiIdbGroupRadio.CheckedChanged += new System.EventHandler(this.midiIdbGroupRadio_CheckedChanged);
			// 
			// md2GroupRadio
			// 
			this.md2GroupRadio.AutoSize = true;
			this.md2GroupRadio.Checked = true;
			this.md2GroupRadio.Location = new System.Drawing.Point(12, 13);
			this.md2GroupRadio.Name = "md2GroupRadio";
			this.md2GroupRadio.Size = new System.Drawing.Size(85, 16);
			this.md2GroupRadio.TabIndex = 13;
			this.md2GroupRadio.TabStop = true;
			this.md2GroupRadio.Text = "Use Md2 File";
			this.md2GroupRadio.UseVisualStyleBackColor = true;
			this.md2GroupRadio.CheckedChanged += new System.EventHandler(this.md2GroupRadio_CheckedChanged);
			// 
			// md2FileLabel
			// 
			this.md2FileLabel.AutoSize = true;
			this.md2FileLabel.Location = new System.Drawing.Point(33, 38);
			this.md2FileLabel.Name = "md2FileLabel";
			this.md2FileLabel.Size = new System.Drawing.Size(52, 12);
			this.md2FileLabel.TabIndex = 15;
			this.md2FileLabel.Text = "MD2 File:";
			// 
			// md2FileName
			// 
			this.md2FileName.AcceptsReturn = true;
			this.md2FileName.Location = new System.Drawing.Point(93, 35);
			this.md2FileName.Name = "md2FileName";
			this.md2FileName.ReadOnly = true;
			this.md2FileName.Size = new System.Drawing.Size(337, 22);
			this.md2FileName.TabIndex = 14;
			// 
			// md2BrowseButton
			// 
			this.md2BrowseButton.Location = new System.Drawing.Point(436, 35);
			this.md2BrowseButton.Name = "md2BrowseButton";
			this.md2BrowseButton.Size = new System.Drawing.Size(75, 23);
			this.md2BrowseButton.TabIndex = 16;
			this.md2BrowseButton.Text = "...";
			this.md2BrowseButton.UseVisualStyleBackColor = true;
			this.md2BrowseButton.Click += new System.EventHandler(this.md2BrowseButton_Click);
			// 
			// listingCheckBox
			// 
			this.listingCheckBox.AutoSize = true;
			this.listingCheckBox.Location = new System.Drawing.Point(16, 326);
			this.listingCheckBox.Name = "listingCheckBox";
			this.listingCheckBox.Size = new System.Drawing.Size(56, 16);
			this.listingCheckBox.TabIndex = 20;
			this.listingCheckBox.Text = "Listing";
			this.listingCheckBox.UseVisualStyleBackColor = true;
			// 
			// makeMd2FileButton
			// 
			this.makeMd2FileButton.Location = new System.Drawing.Point(93, 228);
			this.makeMd2FileButton.Name = "makeMd2FileButton";
			this.makeMd2FileButton.Size = new System.Drawing.Size(417, 23);
			this.makeMd2FileButton.TabIndex = 21;
			this.makeMd2FileButton.Text = "Make Mdb File";
			this.makeMd2FileButton.UseVisualStyleBackColor = true;
			this.makeMd2FileButton.Click += new System.EventHandler(this.makeMd2FileButton_Click);
			// 
			// checkCheckBox
			// 
			this.checkCheckBox.AutoSize = true;
			this.checkCheckBox.Location = new System.Drawing.Point(93, 326);
			this.checkCheckBox.Name = "checkCheckBox";
			this.checkCheckBox.Size = new System.Drawing.Size(54, 16);
			this.checkCheckBox.TabIndex = 22;
			this.checkCheckBox.Text = "Check";
			this.checkCheckBox.UseVisualStyleBackColor = true;
			// 
			// tempoMessageCheckBox
			// 
			this.tempoMessageCheckBox.AutoSize = true;
			this.tempoMessageCheckBox.Location = new System.Drawing.Point(170, 326);
			this.tempoMessageCheckBox.Name = "tempoMessageCheckBox";
			this.tempoMessageCheckBox.Size = new System.Drawing.Size(99, 16);
			this.tempoMessageCheckBox.TabIndex = 23;
			this.tempoMessageCheckBox.Text = "Tempo Message";
			this.tempoMessageCheckBox.UseVisualStyleBackColor = true;
			// 
			// instMessageCheckBox
			// 
			this.instMessageCheckBox.AutoSize = true;
			this.instMessageCheckBox.Checked = true;
			this.instMessageCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.instMessageCheckBox.Location = new System.Drawing.Point(275, 326);
			this.instMessageCheckBox.Name = "instMessageCheckBox";
			this.instMessageCheckBox.Size = new System.Drawing.Size(86, 16);
			this.instMessageCheckBox.TabIndex = 24;
			this.instMessageCheckBox.Text = "Inst. Message";
			this.instMessageCheckBox.UseVisualStyleBackColor = true;
			// 
			// splitLine3
			// 
			this.splitLine3.Location = new System.Drawing.Point(11, 348);
			this.splitLine3.Name = "splitLine3";
			this.splitLine3.Size = new System.Drawing.Size(499, 10);
			this.splitLine3.TabIndex = 19;
			this.splitLine3.Text = "splitLine3";
			// 
			// splitLine2
			// 
			this.splitLine2.Location = new System.Drawing.Point(12, 257);
			this.splitLine2.Name = "splitLine2";
			this.splitLine2.Size = new System.Drawing.Size(498, 10);
			this.splitLine2.TabIndex = 18;
			this.splitLine2.Text = "splitLine2";
			// 
			// splitLine1
			// 
			this.splitLine1.Location = new System.Drawing.Point(12, 64);
			this.splitLine1.Name = "splitLine1";
			this.splitLine1.Size = new System.Drawing.Size(499, 10);
			this.splitLine1.TabIndex = 17;
			this.splitLine1.Text = "splitLine1";
			// 
			// midiFileListView
			// 
			this.midiFileListView.FullRowSelect = true;
			this.midiFileListView.GridLines = true;
			this.midiFileListView.Location = new System.Drawing.Point(93, 102);
			this.midiFileListView.Name = "midiFileListView";
			this.midiFileListView.Size = new System.Drawing.Size(418, 92);
			this.midiFileListView.TabIndex = 2;
			this.midiFileListView.UseCompatibleStateImageBehavior = false;
			this.midiFileListView.View = System.Windows.Forms.View.Details;
			// 
			// timeBaseComboBox
			// 
			this.timeBaseComboBox.FormattingEnabled = true;
			this.timeBaseComboBox.Location = new System.Drawing.Point(391, 322);
			this.timeBaseComboBox.Name = "timeBaseComboBox";
			this.timeBaseComboBox.Size = new System.Drawing.Size(121, 20);
			this.timeBaseComboBox.TabIndex = 25;
			// 
			// MidiFileConverterDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(524, 488);
			this.Controls.Add(this.timeBaseComboBox);
			this.Controls.Add(this.instMessageCheckBox);
			this.Controls.Add(this.tempoMessageCheckBox);
			this.Controls.Add(this.checkCheckBox);
			this.Controls.Add(this.makeMd2FileButton);
			this.Controls.Add(this.listingCheckBox);
			this.Controls.Add(this.splitLine3);
			this.Controls.Add(this.splitLine2);
			this.Controls.Add(this.splitLine1);
			this.Controls.Add(this.md2BrowseButton);
			this.Controls.Add(this.md2FileLabel);
			this.Controls.Add(this.md2FileName);
			this.Controls.Add(this.md2GroupRadio);
			this.Controls.Add(this.midiIdbGroupRadio);
			this.Controls.Add(this.outputFolderBrowseButton);
			this.Controls.Add(this.outputFolderLabel);
			this.Controls.Add(this.outputFolder);
			this.Controls.Add(this.idbFileBrowseButton);
			this.Controls.Add(this.idbFileLabel);
			this.Controls.Add(this.idbFilePathName);
			this.Controls.Add(this.messageBox);
			this.Controls.Add(this.removeFileButton);
			this.Controls.Add(this.addFileButton);
			this.Controls.Add(this.midiFileListView);
			this.Controls.Add(this.convertButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "MidiFileConverterDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Md2 File Converter";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		/// <summary>
		/// Wraps a TimeBase so the combo box displays ToString's text. The constructor throws
		/// InvalidEnumArgumentException for values the enum does not define.
		/// </summary>
		private class MyTimeBase {
			private Audio.Md2.TimeBase value;
			public MyTimeBase(Audio.Md2.TimeBase value) {
				if (!Enum.IsDefined(typeof(Audio.Md2.TimeBase), value)) {
					throw new InvalidEnumArgumentException();
				}
				this.value = value;
			}
			public Audio.Md2.TimeBase Value {
				get {
					return value;
				}
			}
			public override string ToString() {
				switch (Value) {
					case Audio.Md2.TimeBase.Ct1Dot024: return "1.024";
					case Audio.Md2.TimeBase.Ct2Dot048: return "2.048";
					case Audio.Md2.TimeBase.Ct4Dot096: return "4.096";
					default: return string.Empty;
				}
			}
		}
	}
}
