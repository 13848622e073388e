/*
 * A details-view ListView that holds one column of file names, reads them back as an array, and
 * removes the selected entries on request or when Delete is pressed. On each resize, the column is
 * set to 80 percent of the control's width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Quaneno.Md2FileConverter.Gui {
	// 2008-04-22 ListView拡張クラス
	internal class MidiFileListView : ListView {
		private IContainer components;

		public MidiFileListView() : base() {
			this.InitializeComponent();
		}

		/// <summary>
		/// Joins the given container, so disposing the owner's container also disposes this
		/// control.
		/// </summary>
		public MidiFileListView(IContainer container) {
			container.Add(this);
			this.InitializeComponent();
		}

		private ColumnHeader fileNameColumnHeader;

		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			// For example, a width of 418 gives a column of 334 pixels after truncation.
			fileNameColumnHeader.Width = (int)(this.Width * 0.8);
		}
		/// <summary>
		/// Builds a new array in list order on each read. An empty list gives an empty array.
		/// </summary>
		public string[] FileNames {
			get {
				List<string> files = new List<string>();
				foreach (ListViewItem item in this.Items) {
					files.Add(item.Text);
				}
				return files.ToArray();
			}
		}
		public void AddFile(string fileName) {
			this.Items.Add(new ListViewItem(fileName));
		}
		public void AddFiles(string[] fileNames) {
			foreach (string fileName in fileNames) {
				this.Items.Add(new ListViewItem(fileName));
			}
		}
		public void RemoveFile() {
			foreach(ListViewItem item in SelectedItems){
				Items.Remove(item);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			Keys key = e.KeyCode;
			switch ( key ) {
				case Keys.Delete: RemoveFile(); break;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.fileNameColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// fileNameColumnHeader
			// 
			this.fileNameColumnHeader.Text = "File Name";
			this.fileNameColumnHeader.Width = 320;
			this.Columns.AddRange(new ColumnHeader[] {
            this.fileNameColumnHeader
			});
			this.FullRowSelect = true;
			this.GridLines = true;
			this.View = System.Windows.Forms.View.Details;
			this.ResumeLayout(false);

		}
	}
}
