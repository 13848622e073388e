/*
 * Shows the open project's client, project number and description in three text boxes, each inside
 * its own group box, stacked down the page. Static ProjectServices events drive the page. Loading
 * a project or changing its IC series enables the boxes, fills them from e.Project.Informations
 * and keeps that object as the target for edits. Closing a project clears and disables the boxes.
 * Edits flow back through DoTextChanged, which writes the changed field into the shared object and
 * raises ContentChanged. OnResize places the group boxes, and each group box's SizeChanged handler
 * then fits its text box inside it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.NorriTec.Services.Project;
using Quaneno.NorriTec.Core;

namespace Quaneno.NorriTec.Gui.TabManagerWindow
{
	public class InformationTabPage : TabPage
	{
		/// <summary>
		/// Raised only after an edit has been written into the project information; the sender is
		/// the edited text box.
		/// </summary>
		public event EventHandler ContentChanged;
		
		private GroupBox clientGroupBox;
		private GroupBox projectNoGroupBox;
		private GroupBox descriptionGroupBox;
		
		private TextBox clientTextBox;
		private TextBox projectNoTextBox;
		private TextBox descriptionTextBox;
		
		/// <summary>
		/// DoTextChanged compares these names, ignoring case, to work out which project field a
		/// text box edits.
		/// </summary>
		const string clientName = "clientTextBox";
		const string projectNoName = "projectNoTextBox";
		const string descriptionName = "descriptionTextBox";
		
		/// <summary>
		/// The loaded project's information object, which DoTextChanged writes into directly; it is
		/// null after a project closes.
		/// </summary>
		private ProjectInformation informations;
		
		public InformationTabPage()
			: base()
		{
			InitialComponent();
			// An IC series change reuses the load handler, so all three boxes are refilled from
			// the project.
			ProjectServices.IcSeriesChanged += DoProjectLoaded;
			ProjectServices.ProjectLoaded += DoProjectLoaded;
			ProjectServices.ProjectClosed += DoProjectClosed;
		}
		
		/// <summary>
		/// Inital Components
		/// </summary>
		private void InitialComponent()
		{
			// ResumeLayout(false) below does not force a layout pass, so the real placement of the
			// controls comes from OnResize.
			SuspendLayout();
			
			//Client Name
			clientGroupBox = new GroupBox();
			clientGroupBox.Font = new Font("Arial", 10F, FontStyle.Bold);
			clientGroupBox.ForeColor = Color.DarkBlue;
			clientGroupBox.Text = "Client";
			clientGroupBox.SizeChanged += DoClientGroupBoxSizeChanged;
			
			clientTextBox = new TextBox();
			// The boxes stay disabled until a project is loaded.
			clientTextBox.Enabled = false;
			clientTextBox.Name = clientName;
			// All three boxes share one handler, which tells them apart by their Name.
			clientTextBox.TextChanged += DoTextChanged;
			clientGroupBox.Controls.Add(clientTextBox);
			Controls.Add(clientGroupBox);
			
			//Project No.
			projectNoGroupBox = new GroupBox();
			projectNoGroupBox.Font = new Font("Arial", 10F, FontStyle.Bold);
			projectNoGroupBox.ForeColor = Color.DarkBlue;
			projectNoGroupBox.Text = "Project No.";
			projectNoGroupBox.SizeChanged += DoProjectNoGroupBoxSizeChanged;
			
			projectNoTextBox = new TextBox();
			projectNoTextBox.Enabled = false;
			projectNoTextBox.Name = projectNoName;
			projectNoTextBox.TextChanged += DoTextChanged;
			projectNoGroupBox.Controls.Add(projectNoTextBox);
			Controls.Add(projectNoGroupBox);
			
			//Description
			descriptionGroupBox = new GroupBox();
			descriptionGroupBox.Font = new Font("Arial", 10F, FontStyle.Bold);
			descriptionGroupBox.ForeColor = Color.DarkBlue;
			descriptionGroupBox.Text = "Description";
			descriptionGroupBox.SizeChanged += DoDescriptionGroupBoxSizeChanged;
			
			descriptionTextBox = new TextBox();
			descriptionTextBox.Enabled = false;
			descriptionTextBox.Multiline = true;
			descriptionTextBox.Name = descriptionName;
			descriptionTextBox.TextChanged += DoTextChanged;
			descriptionGroupBox.Controls.Add(descriptionTextBox);
			Controls.Add(descriptionGroupBox);
			
			ResumeLayout(false);
			
			//MyInit
			Text = "Information";
		}
		
		private void DoProjectLoaded(Object sender, ProjectEventArgs e)
		{
			// This is stored before any Text is set, because setting Text raises TextChanged and
			// DoTextChanged reads informations. Each filled value equals the stored value, so that
			// handler returns without raising ContentChanged.
			informations = e.Project.Informations;	
			
			if(clientTextBox != null)
			{
				clientTextBox.Enabled = true;
				clientTextBox.Text = e.Project.Informations.Client;
			}	
			
			if(projectNoTextBox != null)
			{
				projectNoTextBox.Enabled = true;
				projectNoTextBox.Text = e.Project.Informations.ProjectNo;
			}
			
			if(descriptionTextBox != null)
			{
				descriptionTextBox.Enabled = true;
				descriptionTextBox.Text = e.Project.Informations.Description;
			}
		}
		
		private void DoProjectClosed(Object sender, ProjectEventArgs e)
		{
			if(clientTextBox != null)
			{
				clientTextBox.Text = string.Empty;
				clientTextBox.Enabled = false;
			}	
			
			if(projectNoTextBox != null)
			{
				projectNoTextBox.Text = string.Empty;
				projectNoTextBox.Enabled = false;
			}
			
			if(descriptionTextBox != null)
			{
				descriptionTextBox.Text = string.Empty;
				descriptionTextBox.Enabled = false;
			}
			
			informations = null;
		}
		
		private void DoDescriptionGroupBoxSizeChanged(Object sender, EventArgs e)
		{
			if(descriptionTextBox != null)
			{
				// The text box is inset 10 px on each side and sits 5 px below the top of the
				// display area. For example, a client width of 500 gives a box 480 wide, and its
				// height is the display height minus 10.
				descriptionTextBox.Location = new Point(10 , descriptionGroupBox.DisplayRectangle.Location.Y + 5);
            	descriptionTextBox.Size = new Size(descriptionGroupBox.ClientSize.Width - 20, descriptionGroupBox.DisplayRectangle.Height - 10);
         	}
		}
		
		private void DoProjectNoGroupBoxSizeChanged(Object sender, EventArgs e)
		{
			if(projectNoTextBox != null)
			{
				projectNoTextBox.Location = new Point(10 , projectNoGroupBox.DisplayRectangle.Location.Y + 5);
            	projectNoTextBox.Size = new Size(projectNoGroupBox.ClientSize.Width - 20, projectNoGroupBox.DisplayRectangle.Height - 10);
         	}
		}
		
		private void DoClientGroupBoxSizeChanged(Object sender, EventArgs e)
		{
			if(clientTextBox != null)
			{
				clientTextBox.Location = new Point(10 , clientGroupBox.DisplayRectangle.Location.Y + 5);
            	clientTextBox.Size = new Size(clientGroupBox.ClientSize.Width - 20, clientGroupBox.DisplayRectangle.Height - 10);
         	}
		}
		
		void DoTextChanged(Object sender, EventArgs e)
		{
			if(sender is TextBox)
			{
				TextBox tb = sender as TextBox;
			
				// The comparisons ignore case. A text equal to the stored value, or one that
				// differs only in letter case (for example "abc" becoming "ABC"), is not written
				// back and returns before ContentChanged is raised.
				if(string.Compare(tb.Name, clientName, true) == 0 && string.Compare(tb.Text, informations.Client, true) != 0)
					informations.Client = tb.Text;
				else if(string.Compare(tb.Name, projectNoName, true) ==0 && string.Compare(tb.Text, informations.ProjectNo, true) != 0)
					informations.ProjectNo = tb.Text;
				else if(string.Compare(tb.Name, descriptionName, true) == 0 && string.Compare(tb.Text, informations.Description, true) != 0)
					informations.Description = tb.Text;
				else
					return;
			}
			
			// This is reached after a field was updated, or when the sender is not a TextBox.
			if(ContentChanged != null) ContentChanged(sender, new EventArgs());
		}
		
		/// <summary>
		/// Do form resizing.
		/// </summary>
		protected override void OnResize(EventArgs eventargs)
		{
			// Each group box starts 50 px from the left and is as wide as the page minus 50 px on
			// each side.
			Point curPos = new Point(50, 30);
			
			if(clientGroupBox != null)
			{
				clientGroupBox.Location	= curPos;
				clientGroupBox.Size = new Size(this.Width - curPos.X * 2, 60);
				
				// The next group box goes 10 px lower. With the first box at Y=30 and a height of
				// 60, the project number box lands at 100 and the description box at 170.
				curPos.Y += clientGroupBox.Size.Height + 10;
			}
			
			if(projectNoGroupBox != null)
			{
				projectNoGroupBox.Location = curPos;
				projectNoGroupBox.Size = new Size(this.Width - curPos.X * 2, 60);
				
				curPos.Y += projectNoGroupBox.Size.Height + 10;
			}
			
			if(descriptionGroupBox != null)
			{
				descriptionGroupBox.Location = curPos;
				// The description box fills the remaining height and leaves 20 px at the bottom. A
				// client height of 400 gives 400 - 170 - 20 = 210.
				descriptionGroupBox.Size = new Size(this.Width - curPos.X * 2, this.ClientSize.Height - descriptionGroupBox.Location.Y - 20);
			}
			
			base.OnResize(eventargs);
		}
	}
}
