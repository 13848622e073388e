/*
 * Prompts for a new section name. The constructor builds a label, a text box prefilled with
 * "Section", and Cancel and OK buttons. It then fixes the window style and centers the form. OK
 * and Cancel, or Enter and Esc through AcceptButton and CancelButton, set DialogResult and close
 * the form. The caller then reads SectionName.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui.SectionManager
{
	public class NewSectionDialog : Form
	{
		private Label nameLabel;
		private TextBox nameTextBox;
		private Button okButton;
		private Button cancelButton;
						
		/// <summary>
		/// Reads the text box directly, so it returns whatever is in the box when the dialog
		/// closed, including the untouched default.
		/// </summary>
		public string SectionName{ get { return this.nameTextBox.Text ; } }
		
		public NewSectionDialog()
		{
			// InitialComponent must run first, because InitialSetting assigns the buttons it
			// creates to AcceptButton and CancelButton and centers the form using the size it
			// computes.
			this.InitialComponent();
			this.InitialSetting();
		}
		
		private void InitialSetting()
		{	
			this.CenterToScreen();
			
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.Text = "New Section";
		}
		
		private void InitialComponent()
		{
			this.SuspendLayout();
			//new section name label
			int LabelY = 10;
			this.nameLabel = new Label();
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new Point(10, LabelY + 3 ); 
			this.nameLabel.Text = "Section Name:";
			this.Controls.Add( this.nameLabel );
			// section name input textbox
			this.nameTextBox = new TextBox();
			// The box starts 3 px right of the label's width at Y 10, and the label sits 3 px
			// lower at Y 13.
			this.nameTextBox.Location = new Point( this.nameLabel.Location.X + this.nameLabel.Width + 3, LabelY );
			this.nameTextBox.Width = 250;
			this.nameTextBox.Text = "Section";
			this.Controls.Add( this.nameTextBox );
			// cancel button
			this.cancelButton = new Button(); 
			this.cancelButton.AutoSize = false;
			this.cancelButton.Size = new Size( 70, 24 );
			// This first placement uses the default form width and only fixes the row's Y, which
			// the form height then depends on; X is set again once the form is sized.
			this.cancelButton.Location = new Point( this.Width - this.cancelButton.Width - 3, this.nameTextBox.Location.Y + this.nameTextBox.Height + 18 );
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new EventHandler( DoCancelClick );
			this.Controls.Add( this.cancelButton );
			LabelY += 10;
			// ok button
			this.okButton = new Button(); 
			this.okButton.AutoSize = false;
			this.okButton.Size = new Size( 70, 24 );
			this.okButton.Location = new Point( this.cancelButton.Location.X - this.cancelButton.Width - 5, this.cancelButton.Location.Y );
			this.okButton.Text = "OK";
			this.okButton.Click += new EventHandler( DoOkClick );
			this.Controls.Add( this.okButton );
						
			//this form size and location
			this.Size = new Size( this.nameTextBox.Location.X + this.nameTextBox.Width + 15, 
								  this.cancelButton.Location.Y + this.cancelButton.Height + 38 );
			// The form width is box X + 250 + 15 and the height is button Y + 24 + 38. The buttons
			// are re-anchored 15 px from the new right edge, with OK 5 px left of Cancel.
			this.cancelButton.Location = new Point( this.Width - this.cancelButton.Width - 15, this.nameTextBox.Location.Y + this.nameTextBox.Height + 18 );
			this.okButton.Location = new Point( this.cancelButton.Location.X - this.cancelButton.Width - 5, this.cancelButton.Location.Y );
			this.ShowInTaskbar = false;
			
			this.ResumeLayout( false );
		}
		
		private void DoOkClick( object sender, EventArgs e )
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		
		private void DoCancelClick( object sender, EventArgs e )
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		
		protected override void OnPaint( PaintEventArgs e )
		{
			base.OnPaint( e );
			// Draws a blue rule 10 px below the text box, between it and the button row, which
			// sits 18 px below the box.
			e.Graphics.DrawLine( new Pen( Color.Blue ), this.nameLabel.Location.X - 3,
				                 this.nameTextBox.Location.Y + this.nameTextBox.Height + 10, this.Width - 15,
				                 this.nameTextBox.Location.Y + this.nameTextBox.Height + 10 );
		}
	}
}
