using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace CalibrationToolbox
{
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox Logo;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.LinkLabel ALLETIX_LinkLabel;
		private System.Windows.Forms.LinkLabel ToolBoxSiteLink;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label LabName;
		private System.Windows.Forms.Label FirstAuthorName;
		private System.Windows.Forms.Label SecondAuthorName;
		private System.Windows.Forms.Label ThirdAuthorName;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Passed to every resource lookup; a null culture makes ResourceManager fall back to the
		/// current UI culture.
		/// </summary>
		private CultureInfo culture = null;
		System.Resources.ResourceManager rm;

		public About(CultureInfo new_culture)
		{
			InitializeComponent();

			culture = new_culture;

			// Built after InitializeComponent and used only by the link handlers, which cannot
			// fire before the form is shown.
			rm = new System.Resources.ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
			this.Logo = new System.Windows.Forms.PictureBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.LabName = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.FirstAuthorName = new System.Windows.Forms.Label();
			this.SecondAuthorName = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.ALLETIX_LinkLabel = new System.Windows.Forms.LinkLabel();
			this.ToolBoxSiteLink = new System.Windows.Forms.LinkLabel();
			this.label3 = new System.Windows.Forms.Label();
			this.ThirdAuthorName = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.Logo)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// Logo
			// 
			this.Logo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Logo.Image = ((System.Drawing.Image)(resources.GetObject("Logo.Image")));
			this.Logo.Location = new System.Drawing.Point(30, 16);
			this.Logo.Name = "Logo";
			this.Logo.Size = new System.Drawing.Size(100, 63);
			this.Logo.TabIndex = 0;
			this.Logo.TabStop = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.Logo);
			this.groupBox1.Controls.Add(this.LabName);
			this.groupBox1.Location = new System.Drawing.Point(8, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(160, 128);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			// 
			// LabName
			// 
			this.LabName.Location = new System.Drawing.Point(4, 80);
			this.LabName.Name = "LabName";
			this.LabName.Size = new System.Drawing.Size(148, 40);
			this.LabName.TabIndex = 0;
			this.LabName.Text = "Vision Works Group";
			this.LabName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 136);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(160, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Copyright (C) 2005 - 2011";
			// 
			// FirstAuthorName
			// 
			this.FirstAuthorName.Location = new System.Drawing.Point(177, 57);
			this.FirstAuthorName.Name = "FirstAuthorName";
			this.FirstAuthorName.Size = new System.Drawing.Size(256, 16);
			this.FirstAuthorName.TabIndex = 4;
			this.FirstAuthorName.Text = "Alex Smith <asmith@lab.example>";
			this.FirstAuthorName.Click += new System.EventHandler(this.FirstAuthorName_Click);
			// 
			// SecondAuthorName
			// 
			this.SecondAuthorName.Location = new System.Drawing.Point(177, 77);
			this.SecondAuthorName.Name = "SecondAuthorName";
			this.SecondAuthorName.Size = new System.Drawing.Size(256, 16);
			this.SecondAuthorName.TabIndex = 5;
			this.SecondAuthorName.Text = "Sam Jones    <sjones@lab.example>";
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(395, 145);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 6;
			this.button1.Text = "OK";
			// 
			// ALLETIX_LinkLabel
			// 
			this.ALLETIX_LinkLabel.Location = new System.Drawing.Point(8, 152);
			this.ALLETIX_LinkLabel.Name = "ALLETIX_LinkLabel";
			this.ALLETIX_LinkLabel.Size = new System.Drawing.Size(144, 16);
			this.ALLETIX_LinkLabel.TabIndex = 7;
			this.ALLETIX_LinkLabel.TabStop = true;
			this.ALLETIX_LinkLabel.Text = "http://lab.example";
			this.ALLETIX_LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ALLETIX_LinkLabel_LinkClicked);
			// 
			// ToolBoxSiteLink
			// 
			this.ToolBoxSiteLink.Location = new System.Drawing.Point(176, 16);
			this.ToolBoxSiteLink.Name = "ToolBoxSiteLink";
			this.ToolBoxSiteLink.Size = new System.Drawing.Size(208, 16);
			this.ToolBoxSiteLink.TabIndex = 8;
			this.ToolBoxSiteLink.TabStop = true;
			this.ToolBoxSiteLink.Text = "ALLETIX Camera Calibration Toolbox";
			this.ToolBoxSiteLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ToolBoxSiteLink_LinkClicked);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(176, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(208, 16);
			this.label3.TabIndex = 9;
			this.label3.Text = "v. 0.72 beta";
			this.label3.Click += new System.EventHandler(this.label3_Click);
			// 
			// ThirdAuthorName
			// 
			this.ThirdAuthorName.AutoSize = true;
			this.ThirdAuthorName.Location = new System.Drawing.Point(177, 97);
			this.ThirdAuthorName.Name = "ThirdAuthorName";
			this.ThirdAuthorName.Size = new System.Drawing.Size(270, 13);
			this.ThirdAuthorName.TabIndex = 10;
			this.ThirdAuthorName.Text = "Chris Brown <cbrown@lab.example>";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(177, 114);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(222, 13);
			this.label1.TabIndex = 11;
			this.label1.Text = "Pat Green <pgreen@lab.example>";
			// 
			// About
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(482, 175);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ThirdAuthorName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.ToolBoxSiteLink);
			this.Controls.Add(this.ALLETIX_LinkLabel);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.SecondAuthorName);
			this.Controls.Add(this.FirstAuthorName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.Load += new System.EventHandler(this.About_Load);
			((System.ComponentModel.ISupportInitialize)(this.Logo)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public void UpdateResourceLanguage()
		{
			// A local manager over the same base name shadows the rm field, so this method does
			// not depend on the constructor having stored one.
			System.Resources.ResourceManager rm = new System.Resources.ResourceManager("CalibrationToolbox.myRes", typeof(About).Assembly);

			this.Text = rm.GetString("AboutDlgTitle", culture);
			LabName.Text = rm.GetString("LabName", culture);
			SecondAuthorName.Text = rm.GetString("SecondAuthorName", culture);
			FirstAuthorName.Text = rm.GetString("FirstAuthorName", culture);
			ThirdAuthorName.Text = rm.GetString("ThirdAuthorName", culture);
		}
		private void About_Load(object sender, System.EventArgs e)
		{
			UpdateResourceLanguage();		
		}
		private void ALLETIX_LinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			string sErrorTitle = rm.GetString("error_title", culture);
			try
			{
				// Opens whatever address the label currently shows, so changing its Text changes
				// the target.
				System.Diagnostics.Process.Start (ALLETIX_LinkLabel.Text);			
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, 
					            sErrorTitle,
							    MessageBoxButtons.OK,
							    MessageBoxIcon.Information);
			}
		}
		private void ToolBoxSiteLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			string sErrorTitle = rm.GetString("error_title", culture);
			try
			{
				// Unlike the other link, the target here is fixed and does not follow the label's
				// text.
				System.Diagnostics.Process.Start ("http://lab.example/en/science/research/calibration/cpp");			
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, 
					sErrorTitle,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
		}
		private void FirstAuthorName_Click(object sender, System.EventArgs e)
		{
		
		}
		private void label3_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
