/*
 * Lets the user pick one of several results and an output path for undistorting an input file. The
 * caller passes the input path, a proposed output path and the result names through SetOptions
 * before showing the form. Load lists the names and preselects the last one, or closes with Cancel
 * when there are none. OK stores the chosen index and path, refusing an output equal to the input,
 * and GetUndistortFileInfo returns them afterwards.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.IO;

namespace CalibrationToolbox
{
	public class UndistortFileForm : System.Windows.Forms.Form
	{

		// the interface language
		private System.Globalization.CultureInfo culture;
		/// <summary>
		/// Created in Load and used by buttonOK_Click, so OK depends on Load having run.
		/// </summary>
		private ResourceManager rm;
	
		//the result to converse
		int m_iResId;

		// converted file name
		string m_sOutputFile;

		// source file name
		string m_sInputFile;

		// the list of results
		ArrayList m_vResults;

		//Controls
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button CancelBut;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox ResComboBox;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button ChangeFileBut;
		private System.Windows.Forms.Label OutFileText;
		private System.Windows.Forms.TextBox OutFileTextBox;
		private System.ComponentModel.Container components;

		public UndistortFileForm(System.Globalization.CultureInfo new_culture)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UndistortFileForm));
			this.buttonOK = new System.Windows.Forms.Button();
			this.CancelBut = new System.Windows.Forms.Button();
			this.ChangeFileBut = new System.Windows.Forms.Button();
			this.OutFileTextBox = new System.Windows.Forms.TextBox();
			this.OutFileText = new System.Windows.Forms.Label();
			this.ResComboBox = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Enabled = true;
			this.buttonOK.Location = new System.Drawing.Point(176, 136);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 13;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// CancelBut
			// 
			this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBut.Location = new System.Drawing.Point(264, 136);
			this.CancelBut.Name = "CancelBut";
			this.CancelBut.TabIndex = 12;
			this.CancelBut.Text = "Cancel";
			// 
			// ChangeFileBut
			// 
			this.ChangeFileBut.Location = new System.Drawing.Point(248, 79);
			this.ChangeFileBut.Name = "ChangeFileBut";
			this.ChangeFileBut.TabIndex = 11;
			this.ChangeFileBut.Text = "Change";
			this.ChangeFileBut.Click += new System.EventHandler(this.ChangeFileBut_Click);
			// 
			// OutFileTextBox
			// 
			this.OutFileTextBox.Location = new System.Drawing.Point(8, 80);
			this.OutFileTextBox.Name = "OutFileTextBox";
			this.OutFileTextBox.Size = new System.Drawing.Size(232, 20);
			this.OutFileTextBox.TabIndex = 10;
			this.OutFileTextBox.Text = "";
			// 
			// OutFileText
			// 
			this.OutFileText.Location = new System.Drawing.Point(8, 64);
			this.OutFileText.Name = "OutFileText";
			this.OutFileText.Size = new System.Drawing.Size(312, 13);
			this.OutFileText.TabIndex = 9;
			this.OutFileText.Text = "Output file";
			// 
			// ResComboBox
			// 
			this.ResComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ResComboBox.Location = new System.Drawing.Point(8, 32);
			this.ResComboBox.Name = "ResComboBox";
			this.ResComboBox.Size = new System.Drawing.Size(312, 21);
			this.ResComboBox.TabIndex = 18;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(312, 16);
			this.label3.TabIndex = 17;
			this.label3.Text = "Select result";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.OutFileTextBox);
			this.groupBox1.Controls.Add(this.OutFileText);
			this.groupBox1.Controls.Add(this.ResComboBox);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.ChangeFileBut);
			this.groupBox1.Location = new System.Drawing.Point(9, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(328, 112);
			this.groupBox1.TabIndex = 19;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "SettingsGroupBox";
			// 
			// UndistortFileForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(346, 167);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.CancelBut);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "UndistortFileForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Undistort file";
			this.Load += new System.EventHandler(this.UndistortFileForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void UndistortFileForm_Load(object sender, System.EventArgs e)
		{
		
			rm = new ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);
			string sCaption = rm.GetString("error_title", culture);		

			// at least 1 result is required
			if (m_vResults.Count == 0) 
			{
				MessageBox.Show(rm.GetString("NoResultsToUndistort", culture), sCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				DialogResult = DialogResult.Cancel;
				Close();
			}else
			{
				for (int i = 0; i < m_vResults.Count; i++ )
					ResComboBox.Items.Add((string)m_vResults[i]); 

				// The last result is preselected; m_iResId is later this index, which matches the
				// list order because items are added as listed.
				ResComboBox.SelectedIndex = ResComboBox.Items.Count - 1;
			}
			
			OutFileTextBox.Text = m_sOutputFile;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			string sMsgText;
			string sCaption = rm.GetString("error_title", culture);		
			m_iResId = ResComboBox.SelectedIndex;
			m_sOutputFile = OutFileTextBox.Text;

			// Paths are compared as plain strings, so "a.bmp" and "A.bmp", or relative and
			// absolute forms of one file, count as different.
			if (m_sOutputFile == m_sInputFile)
			{
				sMsgText = rm.GetString("BadOutUndistortFile", culture);
				MessageBox.Show(sMsgText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Returns the values stored by OK; if OK was never accepted, these are the path from
		/// SetOptions and index 0.
		/// </summary>
		public void GetUndistortFileInfo(out string out_sOutFile, out int out_iResId)
		{
			out_sOutFile = m_sOutputFile;
			out_iResId = m_iResId;
		}

		private void ChangeFileBut_Click(object sender, System.EventArgs e)
		{
			string sFile = OutFileTextBox.Text;

			SaveFileDialog ChangeOutFileDialog = new SaveFileDialog();
			// The filter offers only the current extension, e.g. "out.bmp" gives "Image file
			// (*.bmp)|*.bmp". An empty or illegal path throws, and the dialog opens without the rest.
			try
			{
				string sFileExt = Path.GetExtension(sFile);
				ChangeOutFileDialog.Filter = "Image file (*" + sFileExt + ")|*" + sFileExt;
				ChangeOutFileDialog.FilterIndex = 1;
				ChangeOutFileDialog.FileName = Path.GetFileName(sFile);
				ChangeOutFileDialog.InitialDirectory = Path.GetDirectoryName(sFile);
			}
			catch (ArgumentException)
			{
			}

			DialogResult OpenResult;

			OpenResult = ChangeOutFileDialog.ShowDialog();
			ChangeOutFileDialog.Dispose();

			// If the save dialog is cancelled, the box keeps its previous path.
			if (OpenResult != DialogResult.OK)
				return;

			OutFileTextBox.Text = ChangeOutFileDialog.FileName;
		}

		/// <summary>
		/// Keeps the list reference as given; the form only reads its strings.
		/// </summary>
		public void SetOptions(string in_sInputFile, string in_sOutputFile, ArrayList in_vResults)
		{
			m_sInputFile = in_sInputFile;
			m_sOutputFile = in_sOutputFile;
			m_vResults = in_vResults;
		}
	}
}
