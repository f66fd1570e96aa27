/*
 * Shows one name and value in a fixed dialog. SetData puts the name in both the title and the
 * label, and the value in a read-only multiline box with a vertical scroll bar. OK is both the
 * accept and the cancel button, so Enter and Escape both close it with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalibrationToolbox
{
	/// <summary>
	/// Shows one row of the results list: the parameter name and its whole value, which can be
	/// selected and copied.
	/// </summary>
	public class ShowTreeViewItem : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label NameLabel;
		private System.Windows.Forms.TextBox ValueText;
		private System.Windows.Forms.Button OK_but;

		public ShowTreeViewItem()
		{
			InitializeComponent();
		}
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
		private void InitializeComponent()
		{
			this.NameLabel = new System.Windows.Forms.Label();
			this.ValueText = new System.Windows.Forms.TextBox();
			this.OK_but = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// NameLabel
			// 
			this.NameLabel.Location = new System.Drawing.Point(8, 8);
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Size = new System.Drawing.Size(376, 20);
			this.NameLabel.TabIndex = 0;
			// 
			// ValueText
			// 
			this.ValueText.Location = new System.Drawing.Point(8, 32);
			this.ValueText.Multiline = true;
			this.ValueText.Name = "ValueText";
			this.ValueText.ReadOnly = true;
			this.ValueText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.ValueText.Size = new System.Drawing.Size(376, 96);
			this.ValueText.TabIndex = 1;
			// 
			// OK_but
			// 
			this.OK_but.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK_but.Location = new System.Drawing.Point(160, 136);
			this.OK_but.Name = "OK_but";
			this.OK_but.Size = new System.Drawing.Size(64, 23);
			this.OK_but.TabIndex = 2;
			this.OK_but.Text = "OK";
			// 
			// ShowTreeViewItem
			// 
			this.AcceptButton = this.OK_but;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.OK_but;
			this.ClientSize = new System.Drawing.Size(392, 167);
			this.Controls.Add(this.NameLabel);
			this.Controls.Add(this.ValueText);
			this.Controls.Add(this.OK_but);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShowTreeViewItem";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public void SetData(string in_sName, string in_sValue)
		{
			this.Text = in_sName;
			NameLabel.Text = in_sName;
			ValueText.Text = in_sValue;
		}
	}
}
