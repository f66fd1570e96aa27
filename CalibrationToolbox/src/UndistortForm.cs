/*
 * Collects what a batch undistortion needs: a calibration project file, the index of one of its
 * results, a source folder that must exist, a destination folder and a file-name suffix. The
 * caller sets defaults with SetOptions, shows the dialog, and after an OK result reads the choices
 * through GetUndistortInfo. On load the current project is opened through LoadProject, which
 * appends to two parallel lists and to the project combo. Selecting a project fills the result
 * combo with its calibration dates. VerifyData runs after every change and enables OK only when
 * the selections and paths pass its checks.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using System.Globalization;

namespace CalibrationToolbox
{
	/// <summary>
	/// Dialog that gathers a calibration project, one of its results, a source folder, a
	/// destination folder and a file suffix. The caller reads the choices with GetUndistortInfo
	/// once the dialog returns OK.
	/// </summary>
	public class UndistortForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button CancelBut;
		private System.Windows.Forms.Button ChangeDirBut;
		private System.Windows.Forms.Label BaseFileSuffixText;
		private System.Windows.Forms.ComboBox ProjectsComboBox;
		/// <summary>
		/// Loaded CalibrationProject objects, indexed like ProjectsComboBox once the placeholder
		/// entry is gone, and paired by position with m_vProjectPaths.
		/// </summary>
		private System.Collections.ArrayList m_vProjects;
		// The file of each loaded project, in the same order.
		private System.Collections.ArrayList m_vProjectPaths = new System.Collections.ArrayList();
		private System.Windows.Forms.TextBox SourceDirTextBox;
		private System.Windows.Forms.ComboBox ResComboBox;
		private System.Windows.Forms.TextBox DestDirTextBox;
		private System.Windows.Forms.Button DestDirBrowseBut;
		private System.Windows.Forms.TextBox BaseSuffixTextBox;
		private System.Windows.Forms.GroupBox ResultsGroupBox;
		private System.Windows.Forms.Button OpenProjBut;
		private System.Windows.Forms.Label SelectProjectLabel;
		private System.Windows.Forms.Label SelectResultLabel;
		private System.Windows.Forms.GroupBox SaveGroupBox;
		private System.Windows.Forms.Label SourceDirLabel;
		private System.Windows.Forms.Label DestDirLabel;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Starting folder shared by the open-project dialog and both folder dialogs; each
		/// successful pick moves it there so the next dialog opens in the same place.
		/// </summary>
		private string m_sStartDirectory;
		private string m_sCurrentProjectFile;
		private string m_sSourceDir;
		private string m_sBaseSuffix;
		private string m_sErrorTitle;
		/// <summary>
		/// Localized placeholder shown in an empty combo. VerifyData and LoadProject compare item
		/// text against it, so it also marks that nothing is chosen.
		/// </summary>
		private string m_sNoneText;

		private CultureInfo culture = null;
		System.Resources.ResourceManager rm;

		/// <summary>
		/// Values handed out by GetUndistortInfo; m_sProjectFile is set when a project is selected,
		/// the rest only when OK passes validation.
		/// </summary>
		private string m_sProjectFile;
		private int m_iResId;
		private string m_sInputDir;
		private string m_sOutputDir;

		public UndistortForm(CultureInfo new_culture)
		{
			InitializeComponent();

			culture = new_culture;

			m_vProjects = new ArrayList();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UndistortForm));
			this.buttonOK = new System.Windows.Forms.Button();
			this.CancelBut = new System.Windows.Forms.Button();
			this.ChangeDirBut = new System.Windows.Forms.Button();
			this.SourceDirTextBox = new System.Windows.Forms.TextBox();
			this.BaseSuffixTextBox = new System.Windows.Forms.TextBox();
			this.SourceDirLabel = new System.Windows.Forms.Label();
			this.BaseFileSuffixText = new System.Windows.Forms.Label();
			this.ResultsGroupBox = new System.Windows.Forms.GroupBox();
			this.ResComboBox = new System.Windows.Forms.ComboBox();
			this.SelectResultLabel = new System.Windows.Forms.Label();
			this.ProjectsComboBox = new System.Windows.Forms.ComboBox();
			this.SelectProjectLabel = new System.Windows.Forms.Label();
			this.OpenProjBut = new System.Windows.Forms.Button();
			this.SaveGroupBox = new System.Windows.Forms.GroupBox();
			this.DestDirBrowseBut = new System.Windows.Forms.Button();
			this.DestDirTextBox = new System.Windows.Forms.TextBox();
			this.DestDirLabel = new System.Windows.Forms.Label();
			this.ResultsGroupBox.SuspendLayout();
			this.SaveGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Enabled = false;
			this.buttonOK.Location = new System.Drawing.Point(200, 296);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 13;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// CancelBut
			// 
			this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBut.Location = new System.Drawing.Point(285, 296);
			this.CancelBut.Name = "CancelBut";
			this.CancelBut.Size = new System.Drawing.Size(75, 23);
			this.CancelBut.TabIndex = 12;
			this.CancelBut.Text = "Cancel";
			// 
			// ChangeDirBut
			// 
			this.ChangeDirBut.Location = new System.Drawing.Point(272, 32);
			this.ChangeDirBut.Name = "ChangeDirBut";
			this.ChangeDirBut.Size = new System.Drawing.Size(75, 23);
			this.ChangeDirBut.TabIndex = 11;
			this.ChangeDirBut.Text = "Browse";
			this.ChangeDirBut.Click += new System.EventHandler(this.ChangeDirBut_Click);
			// 
			// SourceDirTextBox
			// 
			this.SourceDirTextBox.Location = new System.Drawing.Point(8, 32);
			this.SourceDirTextBox.Name = "SourceDirTextBox";
			this.SourceDirTextBox.Size = new System.Drawing.Size(256, 20);
			this.SourceDirTextBox.TabIndex = 10;
			this.SourceDirTextBox.TextChanged += new System.EventHandler(this.SourceDirTextBox_TextChanged);
			// 
			// BaseSuffixTextBox
			// 
			this.BaseSuffixTextBox.Location = new System.Drawing.Point(8, 128);
			this.BaseSuffixTextBox.Name = "BaseSuffixTextBox";
			this.BaseSuffixTextBox.Size = new System.Drawing.Size(120, 20);
			this.BaseSuffixTextBox.TabIndex = 8;
			// 
			// SourceDirLabel
			// 
			this.SourceDirLabel.Location = new System.Drawing.Point(8, 16);
			this.SourceDirLabel.Name = "SourceDirLabel";
			this.SourceDirLabel.Size = new System.Drawing.Size(280, 16);
			this.SourceDirLabel.TabIndex = 9;
			this.SourceDirLabel.Text = "Source directory";
			// 
			// BaseFileSuffixText
			// 
			this.BaseFileSuffixText.Location = new System.Drawing.Point(8, 112);
			this.BaseFileSuffixText.Name = "BaseFileSuffixText";
			this.BaseFileSuffixText.Size = new System.Drawing.Size(264, 16);
			this.BaseFileSuffixText.TabIndex = 7;
			this.BaseFileSuffixText.Text = "Base file suffix";
			// 
			// ResultsGroupBox
			// 
			this.ResultsGroupBox.Controls.Add(this.ResComboBox);
			this.ResultsGroupBox.Controls.Add(this.SelectResultLabel);
			this.ResultsGroupBox.Controls.Add(this.ProjectsComboBox);
			this.ResultsGroupBox.Controls.Add(this.SelectProjectLabel);
			this.ResultsGroupBox.Controls.Add(this.OpenProjBut);
			this.ResultsGroupBox.Location = new System.Drawing.Point(8, 8);
			this.ResultsGroupBox.Name = "ResultsGroupBox";
			this.ResultsGroupBox.Size = new System.Drawing.Size(352, 112);
			this.ResultsGroupBox.TabIndex = 14;
			this.ResultsGroupBox.TabStop = false;
			this.ResultsGroupBox.Text = "Results";
			// 
			// ResComboBox
			// 
			this.ResComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ResComboBox.Location = new System.Drawing.Point(8, 80);
			this.ResComboBox.Name = "ResComboBox";
			this.ResComboBox.Size = new System.Drawing.Size(256, 21);
			this.ResComboBox.TabIndex = 18;
			// 
			// SelectResultLabel
			// 
			this.SelectResultLabel.Location = new System.Drawing.Point(8, 64);
			this.SelectResultLabel.Name = "SelectResultLabel";
			this.SelectResultLabel.Size = new System.Drawing.Size(280, 16);
			this.SelectResultLabel.TabIndex = 17;
			this.SelectResultLabel.Text = "Select result";
			// 
			// ProjectsComboBox
			// 
			this.ProjectsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ProjectsComboBox.Location = new System.Drawing.Point(8, 32);
			this.ProjectsComboBox.Name = "ProjectsComboBox";
			this.ProjectsComboBox.Size = new System.Drawing.Size(256, 21);
			this.ProjectsComboBox.TabIndex = 16;
			this.ProjectsComboBox.SelectedIndexChanged += new System.EventHandler(this.ProjectsComboBox_SelectedIndexChanged);
			// 
			// SelectProjectLabel
			// 
			this.SelectProjectLabel.Location = new System.Drawing.Point(8, 16);
			this.SelectProjectLabel.Name = "SelectProjectLabel";
			this.SelectProjectLabel.Size = new System.Drawing.Size(280, 16);
			this.SelectProjectLabel.TabIndex = 15;
			this.SelectProjectLabel.Text = "Select project";
			// 
			// OpenProjBut
			// 
			this.OpenProjBut.Location = new System.Drawing.Point(272, 32);
			this.OpenProjBut.Name = "OpenProjBut";
			this.OpenProjBut.Size = new System.Drawing.Size(75, 23);
			this.OpenProjBut.TabIndex = 15;
			this.OpenProjBut.Text = "Open";
			this.OpenProjBut.Click += new System.EventHandler(this.OpenProj_Click);
			// 
			// SaveGroupBox
			// 
			this.SaveGroupBox.Controls.Add(this.DestDirBrowseBut);
			this.SaveGroupBox.Controls.Add(this.DestDirTextBox);
			this.SaveGroupBox.Controls.Add(this.DestDirLabel);
			this.SaveGroupBox.Controls.Add(this.ChangeDirBut);
			this.SaveGroupBox.Controls.Add(this.SourceDirTextBox);
			this.SaveGroupBox.Controls.Add(this.BaseSuffixTextBox);
			this.SaveGroupBox.Controls.Add(this.SourceDirLabel);
			this.SaveGroupBox.Controls.Add(this.BaseFileSuffixText);
			this.SaveGroupBox.Location = new System.Drawing.Point(8, 128);
			this.SaveGroupBox.Name = "SaveGroupBox";
			this.SaveGroupBox.Size = new System.Drawing.Size(352, 160);
			this.SaveGroupBox.TabIndex = 15;
			this.SaveGroupBox.TabStop = false;
			this.SaveGroupBox.Text = "Save";
			// 
			// DestDirBrowseBut
			// 
			this.DestDirBrowseBut.Location = new System.Drawing.Point(271, 80);
			this.DestDirBrowseBut.Name = "DestDirBrowseBut";
			this.DestDirBrowseBut.Size = new System.Drawing.Size(75, 23);
			this.DestDirBrowseBut.TabIndex = 14;
			this.DestDirBrowseBut.Text = "Browse";
			this.DestDirBrowseBut.Click += new System.EventHandler(this.DestDirBrowseBut_Click);
			// 
			// DestDirTextBox
			// 
			this.DestDirTextBox.Location = new System.Drawing.Point(7, 80);
			this.DestDirTextBox.Name = "DestDirTextBox";
			this.DestDirTextBox.Size = new System.Drawing.Size(256, 20);
			this.DestDirTextBox.TabIndex = 13;
			this.DestDirTextBox.TextChanged += new System.EventHandler(this.DestDirTextBox_TextChanged);
			// 
			// DestDirLabel
			// 
			this.DestDirLabel.Location = new System.Drawing.Point(7, 64);
			this.DestDirLabel.Name = "DestDirLabel";
			this.DestDirLabel.Size = new System.Drawing.Size(280, 16);
			this.DestDirLabel.TabIndex = 12;
			this.DestDirLabel.Text = "Destination directory";
			// 
			// UndistortForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 325);
			this.Controls.Add(this.SaveGroupBox);
			this.Controls.Add(this.ResultsGroupBox);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.CancelBut);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UndistortForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Undistort";
			this.Load += new System.EventHandler(this.UndistortForm_Load);
			this.ResultsGroupBox.ResumeLayout(false);
			this.SaveGroupBox.ResumeLayout(false);
			this.SaveGroupBox.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		#region Events
		private void OpenProj_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();

			dlg.Filter = "Calibration project (*.xml)|*.xml";
			dlg.FilterIndex = 1;
			dlg.InitialDirectory = m_sStartDirectory;

			if (dlg.ShowDialog() != DialogResult.OK)
				return;

			if (!LoadProject(dlg.FileName))
				return;

			m_sStartDirectory = Path.GetDirectoryName(dlg.FileName);		
		}
		private void UndistortForm_Load(object sender, System.EventArgs e)
		{
			// The form's resource manager exists only from here on, so LoadProject and
			// buttonOK_Click depend on the form having loaded.
			rm = new System.Resources.ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);
			
			m_sErrorTitle = rm.GetString("error_title", culture);
			m_sNoneText = rm.GetString("NoneText", culture);
			
			bool bProject;

			// An empty current-project path means there is nothing to preload, so the placeholders
			// below are used.
			if (m_sCurrentProjectFile != "")
			{
				bProject = LoadProject(m_sCurrentProjectFile);		
			}
			else
				bProject = false;
			
			// With no project, both combos hold only the placeholder at index 0. That keeps OK
			// disabled, and the selection handler ignores index 0 because m_vProjects is empty.
			if (!bProject)
			{
				ProjectsComboBox.Items.Add(m_sNoneText);
				ProjectsComboBox.SelectedIndex = 0;

				ResComboBox.Items.Add(m_sNoneText);
				ResComboBox.SelectedIndex = 0;
			}

			BaseSuffixTextBox.Text = m_sBaseSuffix;
			SetSourceDir(m_sSourceDir);

			VerifyData();

			UpdateResourceLanguage();
		}
		#endregion

		public bool LoadProject(string in_sFile)
		{
			CalibrationProject cbp = new CalibrationProject(culture);
			if(!cbp.Load(in_sFile))
			{
				MessageBox.Show(rm.GetString("BadCalibProject", culture), 
						        m_sErrorTitle,
								MessageBoxButtons.OK,
							    MessageBoxIcon.Information);

				return false;
			}
	
			// Must come before the SelectedIndex change below. The selection handler ignores
			// indexes not yet present in m_vProjects, so the result list would stay stale.
			// Loading the same file twice adds a second entry.
			m_vProjects.Add(cbp);
			m_vProjectPaths.Add(in_sFile);

			string sFileName = Path.GetFileNameWithoutExtension(in_sFile);
			// Drops the lone "none" entry so combo indexes line up with m_vProjects again.
			if (ProjectsComboBox.Items.Count == 1 &&
				ProjectsComboBox.Items[0].ToString() == m_sNoneText)
					ProjectsComboBox.Items.Clear();

			ProjectsComboBox.Items.Add(sFileName);
			// Selecting the new entry raises SelectedIndexChanged, which fills the result list for
			// this project and takes its file.
			ProjectsComboBox.SelectedIndex = ProjectsComboBox.Items.Count - 1;

			VerifyData();

			return true;
		}
		public void UpdateResultList(CalibrationProject cbp)
		{
			int nResCount = cbp.GetResultsCount();

			ResComboBox.Items.Clear();

			// GetCalibDate writes the date of result i into element 0, and one array is reused for
			// every result.
			string [] date = new string[1];

			if(nResCount == 0)
				ResComboBox.Items.Add(m_sNoneText);
			else
			{
				for(int i = 0; i < nResCount; i++)
				{				
					cbp.GetCalibDate(i, date);
					ResComboBox.Items.Add(date[0]);
				}
			}

		
			// Selects the last listed result, or the lone placeholder when the project has none,
			// in which case VerifyData keeps OK disabled. The combo index equals the result index
			// passed to GetCalibDate, which is what buttonOK_Click stores.
			ResComboBox.SelectedIndex = ResComboBox.Items.Count - 1;
		}
		/// <summary>
		/// Stores the defaults that the Load handler applies, so it must be called before the
		/// dialog is shown.
		/// </summary>
		public void SetOptions(string in_sStartDirectory, 
							   string in_sCurProj,
							   string in_sSourceDir, 
							   string in_sBaseSuffix)
		{
			m_sCurrentProjectFile = in_sCurProj;
			m_sStartDirectory = in_sStartDirectory;
			m_sSourceDir = in_sSourceDir;
			m_sBaseSuffix = in_sBaseSuffix;

		}
		public void SetSourceDir(string in_sDir)
		{		
			SourceDirTextBox.Text = in_sDir;		
			if (DestDirTextBox.Text == "" &&
				in_sDir != "")
			{		
				if (in_sDir.Substring(in_sDir.Length - 1, 1) != @"\")
					in_sDir += @"\";

				DestDirTextBox.Text = in_sDir + @"undistorted";
			}
			
			VerifyData();
		}
		private void ChangeDirBut_Click(object sender, System.EventArgs e)
		{
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
	
			folderDlg.SelectedPath = m_sStartDirectory;
            
			if(folderDlg.ShowDialog() == DialogResult.OK) 
			{
				m_sStartDirectory = folderDlg.SelectedPath;
				
				SetSourceDir(folderDlg.SelectedPath);
			}
						
			VerifyData();
		}
		private void DestDirBrowseBut_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog folderDlg = new FolderBrowserDialog();
	
			folderDlg.SelectedPath = m_sStartDirectory;
            
			if(folderDlg.ShowDialog() == DialogResult.OK) 
			{
				m_sStartDirectory = folderDlg.SelectedPath;

				DestDirTextBox.Text = folderDlg.SelectedPath;
			}
						
			VerifyData();		
		}
		public void VerifyData()
		{
			bool bVerify = true;

			int index = 0;

			// An empty project combo or a selected placeholder fails the check. Later checks only
			// add failures and never restore true.
			if(bVerify && ProjectsComboBox.Items.Count == 0)
			{
				bVerify = false;
			}

			if(bVerify) 
			{
				index = ProjectsComboBox.SelectedIndex;

				if((string)ProjectsComboBox.Items[index] == m_sNoneText)
					bVerify = false;
			}
		
			if(bVerify && ResComboBox.Items.Count == 0)
			{
				bVerify = false;
			}

			if(bVerify && ResComboBox.Items[ResComboBox.SelectedIndex].ToString() == m_sNoneText)
			{
				bVerify = false;
			}

			// Requires a drive colon, so a network path such as \\server\share is refused even
			// though it is rooted. The source must also exist.
			if(SourceDirTextBox.Text.IndexOf(":") == -1)
			{
				bVerify = false;
			}

			if(bVerify)
			{
				bVerify = System.IO.Path.IsPathRooted(SourceDirTextBox.Text);
			}

			if(bVerify && !System.IO.Directory.Exists(SourceDirTextBox.Text))
			{
				bVerify = false;
			}
			
			// The destination gets the same colon and rooted checks but need not exist yet.
			if(DestDirTextBox.Text.IndexOf(":") == -1)
			{
				bVerify = false;
			}

			if(bVerify)
			{
				bVerify = System.IO.Path.IsPathRooted(DestDirTextBox.Text);
			}
			
			buttonOK.Enabled = bVerify;
		}
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			string sSourceDir = SourceDirTextBox.Text;
			string sDestDir = DestDirTextBox.Text;

			// Both paths first get a trailing backslash, so the trim below treats C:\data and
			// C:\data\ alike.
			if (sSourceDir.Substring(sSourceDir.Length - 1, 1) != @"\")
				sSourceDir += @"\";

			if (sDestDir.Substring(sDestDir.Length - 1, 1) != @"\")
				sDestDir += @"\";

			// Drops the trailing backslash unless the path is a drive root. In C:\data\ a
			// backslash is found at index 7, so GetDirectoryName gives C:\data. For C:\ the search
			// from index 3 covers no characters and returns -1, so C:\ is kept.
			if(sSourceDir.IndexOf(@"\", 3, sSourceDir.Length - 3) > 0)
				sSourceDir = Path.GetDirectoryName(sSourceDir);
			
			if(sDestDir.IndexOf(@"\", 3, sDestDir.Length - 3) > 0)
				sDestDir = Path.GetDirectoryName(sDestDir);

			// The dialog refuses a destination equal to the source folder, whatever the letter
			// case, as Windows folder names are.
			if(string.Compare(sSourceDir, sDestDir, true) == 0)
			{
				MessageBox.Show(rm.GetString("BadSourceDestDir", culture), 
								m_sErrorTitle,
								MessageBoxButtons.OK,
								MessageBoxIcon.Information);
				
				return;
			}

			// Outputs are stored only after the folder check, so a refused OK leaves earlier
			// values untouched.
			m_iResId = ResComboBox.SelectedIndex;
			m_sInputDir = sSourceDir;
			m_sOutputDir = sDestDir;
			m_sBaseSuffix = BaseSuffixTextBox.Text;

			// buttonOK has no DialogResult of its own, so OK is set here only after validation;
			// the early return above keeps the dialog open.
			DialogResult = DialogResult.OK;
			Close();
		}
		private void SourceDirTextBox_TextChanged(object sender, System.EventArgs e)
		{
			VerifyData();		
		}
		private void DestDirTextBox_TextChanged(object sender, System.EventArgs e)
		{
			VerifyData();		
		}
		public void GetUndistortInfo(out string out_sProjFile,
									 out int out_iResId,								 
									 out string out_sInputDir,
									 out string out_sOutputDir,
									 out string out_sBaseSuffix)
		{
			// m_sProjectFile stays null if no project was ever selected.
			out_sProjFile = m_sProjectFile;
			out_iResId = m_iResId;
			out_sInputDir = m_sInputDir;
			out_sOutputDir = m_sOutputDir;
			out_sBaseSuffix = m_sBaseSuffix;
		}
		public void UpdateResourceLanguage()
		{
			System.Resources.ResourceManager rm = new System.Resources.ResourceManager("CalibrationToolbox.myRes", typeof(NewProjectForm).Assembly);

			this.Text = rm.GetString("UndistortMenuItemText", culture);

			ResultsGroupBox.Text = rm.GetString("UndDirResGroupBox", culture);
			OpenProjBut.Text = rm.GetString("UndDirOpenBut", culture);
			SelectProjectLabel.Text = rm.GetString("UndDirSelProj", culture);
			SelectResultLabel.Text = rm.GetString("UndDirSelRes", culture);

			SaveGroupBox.Text = rm.GetString("UndDirSaveGroupBox", culture);
			SourceDirLabel.Text = rm.GetString("UndDirSource", culture);
			DestDirLabel.Text = rm.GetString("UndDirDest", culture);
			ChangeDirBut.Text = rm.GetString("UndDirChangeSource", culture);
			DestDirBrowseBut.Text = rm.GetString("UndDirChangeDest", culture);
			BaseFileSuffixText.Text = rm.GetString("UndDirSuffix", culture);

			buttonOK.Text = rm.GetString("UndDirOK", culture);
			CancelBut.Text = rm.GetString("UndDirCancel", culture);
		}
		private void ProjectsComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Skips indexes with no project behind them, such as the placeholder at index 0 when
			// m_vProjects is empty.
			if(ProjectsComboBox.SelectedIndex >= m_vProjects.Count)
				return;

			CalibrationProject cbp = (CalibrationProject)m_vProjects[ProjectsComboBox.SelectedIndex];
			// The path list is indexed the same way, so the file handed out later matches the
			// chosen project.
			m_sProjectFile = (string)m_vProjectPaths[ProjectsComboBox.SelectedIndex];

			UpdateResultList(cbp);
		}
	}
}
