/*
 * Shows a small fixed dialog that returns the chosen language in m_iSelectLanguageIndex. English
 * starts checked and the index starts at 0. Cancel and Escape only close the dialog with
 * DialogResult.Cancel, so they leave the index at 0. OK writes the index first, then sets
 * DialogResult.OK and closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalibrationToolbox
{
	/// <summary>
	/// Asks for the interface language on the first start; m_iSelectLanguageIndex is 0 for English
	/// and 1 for Russian.
	/// </summary>
	public class SelectLanguage : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.RadioButton EnglishRadio;
		private System.Windows.Forms.RadioButton RussianRadio;
		private System.Windows.Forms.Button OK_but;
		private System.Windows.Forms.Button CancelBut;

		public int m_iSelectLanguageIndex;

		public SelectLanguage()
		{
			InitializeComponent();
			m_iSelectLanguageIndex = 0;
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
			this.EnglishRadio = new System.Windows.Forms.RadioButton();
			this.RussianRadio = new System.Windows.Forms.RadioButton();
			this.OK_but = new System.Windows.Forms.Button();
			this.CancelBut = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// EnglishRadio
			// 
			this.EnglishRadio.Checked = true;
			this.EnglishRadio.Location = new System.Drawing.Point(16, 12);
			this.EnglishRadio.Name = "EnglishRadio";
			this.EnglishRadio.Size = new System.Drawing.Size(160, 20);
			this.EnglishRadio.TabIndex = 0;
			this.EnglishRadio.TabStop = true;
			this.EnglishRadio.Text = "English";
			// 
			// RussianRadio
			// 
			this.RussianRadio.Location = new System.Drawing.Point(16, 36);
			this.RussianRadio.Name = "RussianRadio";
			this.RussianRadio.Size = new System.Drawing.Size(160, 20);
			this.RussianRadio.TabIndex = 1;
			this.RussianRadio.Text = "Русский";
			// 
			// OK_but
			// 
			this.OK_but.Location = new System.Drawing.Point(16, 68);
			this.OK_but.Name = "OK_but";
			this.OK_but.Size = new System.Drawing.Size(64, 23);
			this.OK_but.TabIndex = 2;
			this.OK_but.Text = "OK";
			this.OK_but.Click += new System.EventHandler(this.OK_but_Click);
			// 
			// CancelBut
			// 
			this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBut.Location = new System.Drawing.Point(96, 68);
			this.CancelBut.Name = "CancelBut";
			this.CancelBut.Size = new System.Drawing.Size(64, 23);
			this.CancelBut.TabIndex = 3;
			this.CancelBut.Text = "Cancel";
			// 
			// SelectLanguage
			// 
			this.AcceptButton = this.OK_but;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.CancelBut;
			this.ClientSize = new System.Drawing.Size(180, 103);
			this.Controls.Add(this.EnglishRadio);
			this.Controls.Add(this.RussianRadio);
			this.Controls.Add(this.OK_but);
			this.Controls.Add(this.CancelBut);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectLanguage";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Language / Язык";
			this.ResumeLayout(false);

		}
		#endregion

		private void OK_but_Click(object sender, System.EventArgs e)
		{
			m_iSelectLanguageIndex = RussianRadio.Checked ? 1 : 0;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
