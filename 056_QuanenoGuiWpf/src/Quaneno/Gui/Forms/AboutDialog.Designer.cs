namespace Quaneno.Gui.Forms
{
    partial class AboutDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.productLabel = new System.Windows.Forms.Label();
            this.copyrightLabel = new System.Windows.Forms.Label();
            this.webLabel = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.supportLabel = new System.Windows.Forms.LinkLabel();
            this.closeButton = new System.Windows.Forms.Button();
            this.productNamePictureBox = new System.Windows.Forms.PictureBox();
            this.buildLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.productNamePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Base64ToImage(Helper.Replace(resources.GetString("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(10, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(183, 55);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // productLabel
            // 
            this.productLabel.AutoSize = true;
            this.productLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.productLabel.Location = new System.Drawing.Point(194, 66);
            this.productLabel.Name = "productLabel";
            this.productLabel.Size = new System.Drawing.Size(158, 15);
            this.productLabel.TabIndex = 2;
            this.productLabel.Text = "Product Name and Version";
            // 
            // copyrightLabel
            // 
            this.copyrightLabel.AutoSize = true;
            this.copyrightLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copyrightLabel.Location = new System.Drawing.Point(194, 103);
            this.copyrightLabel.Name = "copyrightLabel";
            this.copyrightLabel.Size = new System.Drawing.Size(52, 14);
            this.copyrightLabel.TabIndex = 4;
            this.copyrightLabel.Text = "copyright";
            // 
            // webLabel
            // 
            this.webLabel.AutoSize = true;
            this.webLabel.Location = new System.Drawing.Point(253, 140);
            this.webLabel.Name = "webLabel";
            this.webLabel.Size = new System.Drawing.Size(150, 15);
            this.webLabel.TabIndex = 8;
            this.webLabel.TabStop = true;
            this.webLabel.Tag = Helper.Replace("http://www.vendor.example");
            this.webLabel.Text = Helper.Replace("http://www.vendor.example");
            this.webLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(194, 140);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 15);
            this.label3.TabIndex = 6;
            this.label3.Text = Helper.Replace("Web:");
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(194, 155);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 15);
            this.label4.TabIndex = 7;
            this.label4.Text = "Support:";
            // 
            // supportLabel
            // 
            this.supportLabel.AutoSize = true;
            this.supportLabel.Location = new System.Drawing.Point(253, 155);
            this.supportLabel.Name = "supportLabel";
            this.supportLabel.Size = new System.Drawing.Size(121, 15);
            this.supportLabel.TabIndex = 9;
            this.supportLabel.TabStop = true;
            this.supportLabel.Tag = Helper.Replace("mailto:support@vendor.example");
            this.supportLabel.Text = Helper.Replace("support@vendor.example");
            this.supportLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
            // 
            // closeButton
            // 
            this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.closeButton.Location = new System.Drawing.Point(395, 182);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 5;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.OnCloseButtonClick);
            // 
            // productNamePictureBox
            // 
            this.productNamePictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.productNamePictureBox.Enabled = false;
            this.productNamePictureBox.Location = new System.Drawing.Point(41, 69);
            this.productNamePictureBox.Name = "productNamePictureBox";
            this.productNamePictureBox.Size = new System.Drawing.Size(100, 100);
            this.productNamePictureBox.TabIndex = 10;
            this.productNamePictureBox.TabStop = false;
            // 
            // buildLabel
            // 
            this.buildLabel.AutoSize = true;
            this.buildLabel.Font = new System.Drawing.Font("Arial", 9F);
            this.buildLabel.Location = new System.Drawing.Point(194, 85);
            this.buildLabel.Name = "buildLabel";
            this.buildLabel.Size = new System.Drawing.Size(35, 15);
            this.buildLabel.TabIndex = 11;
            this.buildLabel.Text = "Build";
            // 
            // AboutDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(472, 207);
            this.Controls.Add(this.buildLabel);
            this.Controls.Add(this.productNamePictureBox);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.supportLabel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.webLabel);
            this.Controls.Add(this.copyrightLabel);
            this.Controls.Add(this.productLabel);
            this.Controls.Add(this.pictureBox1);
            this.Name = "AboutDialog";
            this.Text = "About Product Name";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.productNamePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label productLabel;
        private System.Windows.Forms.Label copyrightLabel;
        private System.Windows.Forms.LinkLabel webLabel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.LinkLabel supportLabel;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.PictureBox productNamePictureBox;
        private System.Windows.Forms.Label buildLabel;
    }
}
