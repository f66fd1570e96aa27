/*
 * Asks for a number of templates from 1 to 5 and stores it in m_iTemplateCount when OK is pressed.
 * NumTemplates_TextChanged filters the text as it changes and beeps through user32 MessageBeep on
 * a bad character. OK_but_Click accepts only a single character and parses it with en-US number
 * rules. Captions are loaded for the chosen culture when the form loads.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;

namespace CalibrationToolbox
{
	public class TemplateCount : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox NumTemplates;
		private System.Windows.Forms.Button CancelBut;
		private System.Windows.Forms.Button OK_but;
		private System.Windows.Forms.Label label1;

		public int m_iTemplateCount;

		// for localization
		private System.Globalization.CultureInfo culture;
		ResourceManager rm = new ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);
		/// <summary>
		/// A fixed en-US number format, so parsing the count does not depend on the interface
		/// culture.
		/// </summary>
		System.Globalization.NumberFormatInfo nfi = new System.Globalization.CultureInfo("en-US", false).NumberFormat;

		[ DllImport( "user32.dll" , SetLastError=true) ]
		public static extern bool MessageBeep(MessageBeepType type);

		public enum MessageBeepType
		{
			Default    = -1,
			Ok         = 0x00000000,
			Error      = unchecked((int)0x00000010L),
			Question   = unchecked((int)0x00000020L),
			Warning    = unchecked((int)0x00000030L),
			Information= unchecked((int)0x00000040L),
		}

		public TemplateCount(System.Globalization.CultureInfo new_culture)
		{
			InitializeComponent();
			culture = new_culture;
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplateCount));
			this.NumTemplates = new System.Windows.Forms.TextBox();
			this.CancelBut = new System.Windows.Forms.Button();
			this.OK_but = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// NumTemplates
			// 
			this.NumTemplates.Location = new System.Drawing.Point(214, 26);
			this.NumTemplates.MaxLength = 1;
			this.NumTemplates.Name = "NumTemplates";
			this.NumTemplates.Size = new System.Drawing.Size(65, 20);
			this.NumTemplates.TabIndex = 0;
			this.NumTemplates.Text = "2";
			this.NumTemplates.TextChanged += new System.EventHandler(this.NumTemplates_TextChanged);
			// 
			// CancelBut
			// 
			this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBut.Location = new System.Drawing.Point(80, 66);
			this.CancelBut.Name = "CancelBut";
			this.CancelBut.Size = new System.Drawing.Size(64, 23);
			this.CancelBut.TabIndex = 8;
			this.CancelBut.Text = "Cancel";
			this.CancelBut.Click += new System.EventHandler(this.CancelBut_Click);
			// 
			// OK_but
			// 
			this.OK_but.Location = new System.Drawing.Point(4, 66);
			this.OK_but.Name = "OK_but";
			this.OK_but.Size = new System.Drawing.Size(64, 23);
			this.OK_but.TabIndex = 7;
			this.OK_but.Text = "OK";
			this.OK_but.Click += new System.EventHandler(this.OK_but_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(1, 27);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(207, 15);
			this.label1.TabIndex = 9;
			this.label1.Text = "Enter the number of templates:";
			// 
			// TemplateCount
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(289, 103);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.CancelBut);
			this.Controls.Add(this.OK_but);
			this.Controls.Add(this.NumTemplates);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TemplateCount";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Number of templates";
			this.Load += new System.EventHandler(this.TemplateCount_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public void UpdateResourceLanguage()
		{
			this.Text = rm.GetString("TemplateCountDlgTitle", culture);
			CancelBut.Text = rm.GetString("CancelButText", culture);
			label1.Text = rm.GetString("TemplateCountText", culture);
		}

		private void OK_but_Click(object sender, System.EventArgs e)
		{
			string sMsgText, sCaption;

			// Anything but one character, such as an empty box, shows an error and keeps the
			// dialog open; "3" sets m_iTemplateCount to 3.
			if (NumTemplates.Text.ToString().Length != 1)
			{
				sMsgText = rm.GetString("InvalidTemplateCount", culture);
				sCaption = rm.GetString("error_title", culture);
				MessageBox.Show(sMsgText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			m_iTemplateCount = System.Convert.ToInt32(NumTemplates.Text.ToString(), nfi);
			DialogResult = DialogResult.OK;
			Close();
		}

		private void TemplateCount_Load(object sender, System.EventArgs e)
		{
			UpdateResourceLanguage();
		}

		private void CancelBut_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modal form closes it, so no Close call is needed.
			DialogResult = DialogResult.Cancel;

		}

		private void NumTemplates_TextChanged(object sender, System.EventArgs e)
		{
			// The trimmed text is checked: a first character outside 1-9 clears the box, a second
			// character that is not a digit is cut off, and a value above 5 becomes "5", e.g. "8"
			// gives "5". Each replacement raises TextChanged again with the new text.
			string s = ((System.Windows.Forms.TextBox)sender).Text;
			s = s.Trim();	//for cut left and right empty spaces
			if (s.Length > 0)
			{ 
				if( (s[0] < '1') || (s[0] > '9') )
				{
					NumTemplates.Text = "";
					NumTemplates.Invalidate();
					TemplateCount.MessageBeep(TemplateCount.MessageBeepType.Default);
					return;
				}
				
				if (s.Length == 2)
				{
					if( (s[1] < '0') || (s[1] > '9') )
					{
						NumTemplates.Text = s.Substring(0, 1);
						NumTemplates.Invalidate();
						TemplateCount.MessageBeep(TemplateCount.MessageBeepType.Default);
						return;
					}
				}
			
				if (Convert.ToInt32(NumTemplates.Text) > 5 )
				{
					NumTemplates.Text = "5";
					return;
				}
			}
			else ((System.Windows.Forms.TextBox)sender).Text = "";
		}
	}
}
