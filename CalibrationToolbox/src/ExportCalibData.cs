/*
 * Dialog that collects an export directory and a base file suffix for calibration data. The caller
 * fills the public fields before showing it. On Load they are copied into the text boxes and the
 * captions are relocalized for the culture passed to the constructor. OK stays enabled only while
 * the directory text passes VerifyDirectory. Clicking OK copies both texts back into the fields,
 * normalizes and rechecks the directory, checks the suffix, and closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Resources;

namespace CalibrationToolbox
{
	public class ExportCalibData : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;

		public string m_sExportDirectory;
		public string m_sBaseFileSuffix;
		/// <summary>
		/// When true, OK accepts an empty suffix; otherwise an empty suffix shows a message and
		/// keeps the dialog open.
		/// </summary>
		public bool m_bEmptySuffix;
		private System.Windows.Forms.TextBox ExpSuffix;
		private System.Windows.Forms.TextBox ExpDir;
		private System.Windows.Forms.Button ChangeDirBut;
		private System.Windows.Forms.Button CancelBut;
		private System.Windows.Forms.Label ExportDirText;
		private System.Windows.Forms.Label BaseFileSuffixText;

		
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Culture used for every resource string lookup in the dialog.
		/// </summary>
		private System.Globalization.CultureInfo  culture;

		public ExportCalibData( System.Globalization.CultureInfo new_culture)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			culture = new_culture;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( ExportCalibData ) );
			this.BaseFileSuffixText = new System.Windows.Forms.Label();
			this.ExpSuffix = new System.Windows.Forms.TextBox();
			this.ExportDirText = new System.Windows.Forms.Label();
			this.ExpDir = new System.Windows.Forms.TextBox();
			this.ChangeDirBut = new System.Windows.Forms.Button();
			this.CancelBut = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// BaseFileSuffixText
			// 
			this.BaseFileSuffixText.Location = new System.Drawing.Point(8, 56);
			this.BaseFileSuffixText.Name = "BaseFileSuffixText";
			this.BaseFileSuffixText.Size = new System.Drawing.Size(264, 16);
			this.BaseFileSuffixText.TabIndex = 0;
			this.BaseFileSuffixText.Text = "Base file suffix";
			// 
			// ExpSuffix
			// 
			this.ExpSuffix.Location = new System.Drawing.Point(8, 72);
			this.ExpSuffix.Name = "ExpSuffix";
			this.ExpSuffix.Size = new System.Drawing.Size(120, 20);
			this.ExpSuffix.TabIndex = 1;
			this.ExpSuffix.Text = "CalibData";
			// 
			// ExportDirText
			// 
			this.ExportDirText.Location = new System.Drawing.Point(8, 8);
			this.ExportDirText.Name = "ExportDirText";
			this.ExportDirText.Size = new System.Drawing.Size(280, 16);
			this.ExportDirText.TabIndex = 2;
			this.ExportDirText.Text = "Export directory";
			// 
			// ExpDir
			// 
			this.ExpDir.Location = new System.Drawing.Point(8, 24);
			this.ExpDir.Name = "ExpDir";
			this.ExpDir.Size = new System.Drawing.Size(272, 20);
			this.ExpDir.TabIndex = 3;
			this.ExpDir.Text = "textBox2";
			this.ExpDir.TextChanged += new System.EventHandler(this.ExpDir_TextChanged);
			// 
			// ChangeDirBut
			// 
			this.ChangeDirBut.Location = new System.Drawing.Point(288, 24);
			this.ChangeDirBut.Name = "ChangeDirBut";
			this.ChangeDirBut.TabIndex = 4;
			this.ChangeDirBut.Text = "Browse";
			this.ChangeDirBut.Click += new System.EventHandler(this.ChangeDirBut_Click);
			// 
			// CancelBut
			// 
			this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBut.Location = new System.Drawing.Point(280, 104);
			this.CancelBut.Name = "CancelBut";
			this.CancelBut.TabIndex = 5;
			this.CancelBut.Text = "Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(192, 104);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 6;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// ExportCalibData
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 133);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.CancelBut);
			this.Controls.Add(this.ChangeDirBut);
			this.Controls.Add(this.ExpDir);
			this.Controls.Add(this.ExpSuffix);
			this.Controls.Add(this.ExportDirText);
			this.Controls.Add(this.BaseFileSuffixText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "ExportCalibData";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export settings";
			this.Load += new System.EventHandler(this.ExportCalibData_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void ExportCalibData_Load(object sender, System.EventArgs e)
		{
			// Setting the text raises TextChanged, so OK's initial enabled state follows the
			// supplied directory.
			ExpDir.Text = m_sExportDirectory;
			ExpSuffix.Text = m_sBaseFileSuffix;
			UpdateResourceLanguage();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			ResourceManager rm = new ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);
			String sErrorTitle = rm.GetString("error_title", culture);

			// The fields are overwritten before any check, so if a check rejects the input and the
			// user then cancels, they still hold the edited values.
			m_sExportDirectory = ExpDir.Text;
			m_sBaseFileSuffix = ExpSuffix.Text;

			// Adding a trailing backslash and then taking the directory name strips any trailing
			// separator, so "C:\Data" and "C:\Data\" both become "C:\Data". A drive root such as
			// "C:\" has no directory name and stays as it is.
			if(m_sExportDirectory.Substring(m_sExportDirectory.Length - 1, 1) != "\\")
			{
				m_sExportDirectory += "\\";
			}
			m_sExportDirectory = System.IO.Path.GetDirectoryName(m_sExportDirectory) ?? m_sExportDirectory;


			if(!VerifyDirectory(m_sExportDirectory))
			{
				return;
			}
			if ( m_sExportDirectory ==  "")
			{		
				MessageBox.Show(	rm.GetString("BadExpDir", culture), 
					sErrorTitle, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Information);
				return;
			}
			
			// The suffix is checked only after the directory has passed, so at most one message
			// appears per click.
			if(m_sBaseFileSuffix == "" && !m_bEmptySuffix)
			{
				MessageBox.Show(rm.GetString("BadFileSuffix", culture));
				return;
			}
			this.DialogResult = DialogResult.OK;
			Close();
		}

		private void ChangeDirBut_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.FolderBrowserDialog FolderDlg = new System.Windows.Forms.FolderBrowserDialog();
			// The browser opens at the directory currently held in the field.
			FolderDlg.SelectedPath = m_sExportDirectory;
						
			if(FolderDlg.ShowDialog() == DialogResult.OK)
			{
				m_sExportDirectory = FolderDlg.SelectedPath;
				ExpDir.Text = FolderDlg.SelectedPath;
			}
		}
		/// <summary>
		/// Replaces the designer captions with strings from CalibrationToolbox.myRes for the stored
		/// culture; the OK button and both text boxes keep their text.
		/// </summary>
		public void UpdateResourceLanguage()
		{
			ResourceManager rm = new ResourceManager("CalibrationToolbox.myRes", typeof(ExportCalibData).Assembly);
			this.Text = rm.GetString("ExportSettingsDglTitle", culture);
			this.CancelBut.Text = rm.GetString("CancelButText", culture);
			this.ExportDirText.Text = rm.GetString("ExportDirText", culture);
			this.ChangeDirBut.Text = rm.GetString("ChangeDirBut", culture);
			this.BaseFileSuffixText.Text = rm.GetString("BaseFileSuffixText", culture);
		}


		
		/// <summary>
		/// A path passes only if it contains a colon and is rooted: "C:\Data" passes, while "\Data"
		/// (rooted, no colon) and "Data" fail.
		/// </summary>
		public bool VerifyDirectory(string in_sDirName)
		{
			if(in_sDirName.IndexOf(":") == -1)
			{
				return false;
			}
			if(!System.IO.Path.IsPathRooted(in_sDirName))
			{
				return false;
			}
			return true;
		}

		private void ExpDir_TextChanged(object sender, System.EventArgs e)
		{
			// Runs on every edit, including the one made in Load, so OK cannot be clicked while
			// the directory fails VerifyDirectory.
			if(VerifyDirectory(ExpDir.Text))
			{
				buttonOK.Enabled = true;
				return;
			}
			buttonOK.Enabled = false;
		}
	}
}
