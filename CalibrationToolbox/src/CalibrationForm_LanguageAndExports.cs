/*
 * Holds the form's enums, the routine that reloads every visible caption from the resource
 * manager, the program entry point, several detection and resize menu handlers and two text
 * exports of calibration results. Each export runs a chain of checks guarded by one bCont flag, so
 * the first failed step shows a message and the later steps are skipped, while the wait cursor is
 * still reset at the end. Both exports read results through the cb* calls and format numbers with
 * the shared nfi field, whose settings stay in place between calls.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Data;
using System.Resources;


namespace CalibrationToolbox
{
	/// <summary>
	/// Summary description for CalibrationForm.
	/// </summary>
	public partial class CalibrationForm : System.Windows.Forms.Form
	{
		#region Detection Methods
        /// <summary>
        /// Detection methods enumeration type
        /// </summary>
		private enum ObjDetectionMethod
			{
				SQUARE_METHOD	= 0,
				HOLES_METHOD	= 1,
                OPENCV_NATIVE   = 2,
                COMBINATED_METHOD = 3
			};
        /// <summary>
        /// Possible settings for image resizing, while detecting
        /// </summary>
        private enum ObjDetectionResizing
            {
                RESIZE_NEVER = 0,
                RESIZE_ALWAYS = 1,
                RESIZE_IFFAILURE = 2
            };
		#endregion

		#region DRAW
		/// <summary>
        /// Drawing modes enumeration type
        /// </summary>
		private enum DRAWING_MODE
		{
			DETECTED_POINTS		= 0,
			REPROJECT_POINTS	= 1,
			POINTS_DENSITY		= 2
		};
		#endregion

		#region CALIBRATION
		/// <summary>
        /// Calibration modes enumeration
        /// </summary>
		private enum CalibType
		{
			/// <summary>
			/// The values are explicit because m_iSelCalibType holds plain ints, and
			/// ExportTransitionParsMenu_Click compares it with (int)CalibType.NEW_TYPE.
			/// </summary>
			NATIVE_TYPE			= 0,
			MODIFIED_TYPE		= 1,
            NEW_TYPE            = 2
		};
        #endregion
        /// <summary>
        /// Boolean values as used by the native modules
        /// </summary>
        private enum C_BOOL
        {
            C_FALSE = 0,
            C_TRUE = 1
        };
        /// <summary>
        /// Selected camera/videofileSource flag
        /// 0 is images, 1 is video
        /// </summary>
        public enum SourceType
        {
            SOURCE_IMAGES = 0,
            SOURCE_VIDEO = 1
        };
        /// <summary>
        /// Project type flags               
        /// </summary>
        private enum ProjectType
        {
            PROJECT_IMAGE = 0,
            PROJECT_VIDEO = 1,
            PROJECT_START = 2
        };

        /// <summary>
        /// Call this after changing culture so every menu, tab, tool tip and label is looked up
        /// again in rm; items without a line here keep their old text.
        /// </summary>
        public void UpdateResourceLanguage()
        {
            // updating all text appearing on form

            // updating main menus
            this.FileMenu.Text = "&" + rm.GetString("FileMenu", culture);

            this.NewProjectMenu.Text = rm.GetString("NewProjectMenu", culture);
            this.OpenProjectMenu.Text = rm.GetString("OpenProjectMenu", culture);
            this.SaveProjectMenu.Text = rm.GetString("SaveProjectMenu", culture);
            this.SaveAsMenu.Text = rm.GetString("SaveAsProjectMenu", culture);
            this.CloseProjectMenu.Text = rm.GetString("CloseProjectMenu", culture);
            this.LanguageMenu.Text = rm.GetString("LanguageMenu", culture);
            this.EnglishMenu.Text = rm.GetString("EnglishMenu", culture);
            this.RussianMenu.Text = rm.GetString("RussianMenu", culture);
            this.ExitMenu.Text = rm.GetString("ExitMenu", culture);

            this.ObjDetectMenu.Text = "&" + rm.GetString("ObjDetectMenu", culture);
            
            this.ObjSizeMenu.Text = rm.GetString("ObjSizeMenu", culture);
            this.DetectionMethodMenu.Text = rm.GetString("DetectionMethodMenu", culture);

            this.DetectImageMenu.Text = rm.GetString("DetectImageMenu", culture);
            this.DetectAllMenu.Text = rm.GetString("DetectAllMenu", culture);
            this.SqrDetMenu.Text = rm.GetString("SqrDetMenu", culture);
            this.HolesDetMenu.Text = rm.GetString("HolesDetMenu", culture);
            this.OpenCVDetMenu.Text = rm.GetString("OpenCVDetMenu", culture);
            this.CombDetMenu.Text = rm.GetString("CombDetMenu", culture);
            
            this.NeverResizeMenu.Text = rm.GetString("NeverResizeMenu", culture);
            this.AlwaysResizeMenu.Text = rm.GetString("AlwaysResizeMenu", culture);
            this.IffailureResizeMenu.Text = rm.GetString("IffailureResizeMenu", culture);
            this.ResizeMethodMenu.Text = rm.GetString("ResizeMethodMenu", culture);

            this.NewCbTypeMenu.Text = rm.GetString("NewCbTypeMenu", culture);
            
            this.AddImageMenu.Text = rm.GetString("AddImageMenu", culture);
            this.RemoveImageMenu.Text = rm.GetString("RemoveImageMenu", culture);
            this.ImportFromVideoMenu.Text = rm.GetString("ImportFromVideoMenu", culture);
            this.CheckAllMenu.Text = rm.GetString("CheckAll", culture);
            this.UnCheckAllMenu.Text = rm.GetString("UnCheckAll", culture);
            this.RemoveAllImagesMenu.Text = rm.GetString("RemoveAllImages", culture);
            
            this.CalibrationMainMenu.Text = "&" + rm.GetString("CalibrationMainMenu", culture);
            this.FieldSizeMenu.Text = rm.GetString("FieldSizeMenu", culture);
            this.CalibrationMenu.Text = rm.GetString("CalibrationMenu", culture);
            
            this.ExportMenu.Text = rm.GetString("ExportMenu", culture);
            this.ZhangExportMenu.Text = rm.GetString("ZhangExportMenu", culture);
            this.WH_ExportMenu.Text = rm.GetString("WH_ExportMenu", culture);
            this.ExportExtrinsicParsMenu.Text = rm.GetString("ExportExtrinsicParsMenu", culture);
            
            this.ClearResultsMenu.Text = rm.GetString("ClearResultsMenuText", culture);
            this.CbTypeMenu.Text = rm.GetString("CbTypeMenuText", culture);
            this.NativeCbTypeMenu.Text = rm.GetString("NativeCbTypeMenuText", culture);
            this.ModifCbTypeMenu.Text = rm.GetString("ModifCbTypeMenuText", culture);
            
            this.ExportExtrinsicPars_II_Menu.Text = rm.GetString("ExportExtrinsicPars_II_MenuText", culture);

            this.ExportSpecialMenu.Text = rm.GetString("ExportSpecialMenuText", culture);
            this.ExportIntrinsicParsMenu.Text = rm.GetString("ExportIntrinsicParsMenuText", culture);
            this.ExportIntrinsicDistortMenu.Text = rm.GetString("ExportIntrinsicDistortMenuText", culture);
            this.ExportCovariationMenu.Text = rm.GetString("ExportCovariationMatrix", culture);
            this.ExportTransitionParsMenu.Text = rm.GetString("ExportTransitionParsMenu", culture);

            this.UndistortMainMenu.Text = "&" + rm.GetString("UndistortMainMenuText", culture);
            this.UndistortMenuItem.Text = rm.GetString("UndistortMenuItemText", culture);
            this.UndistortSelImItem.Text = rm.GetString("UndistortFileMenuText", culture);
            
            this.HelpMainMenu.Text = "&" + rm.GetString("HelpMainMenu", culture);
            this.HelpMenu.Text = rm.GetString("HelpMenu", culture);
            this.AboutMenu.Text = rm.GetString("AboutMenu", culture);


            // updating pages
            this.ObjDetectPage.Text = rm.GetString("ObjDetectPage", culture);
            this.CalibratePage.Text = rm.GetString("CalibratePage", culture);
            this.ReprojectPage.Text = rm.GetString("ReprojectPage", culture);
            this.DensityPage.Text = rm.GetString("DensityPage", culture);

            // updating toolbar
            AddImageBut.ToolTipText = rm.GetString("AddImageMenu", culture);
            RemoveImageBut.ToolTipText = rm.GetString("RemoveImageMenu", culture);
            ImportFromVideoBut.ToolTipText = rm.GetString("ImportFromVideoMenu", culture);
            DetectButton.ToolTipText = rm.GetString("DetectButtonText", culture);
            DetectAllButton.ToolTipText = rm.GetString("DetectAllButtonText", culture);
            CalibrateBut.ToolTipText = rm.GetString("CalibrateButText", culture);
            StopButton.Text = rm.GetString("StopButtonText", culture);
            NewProjectBut.ToolTipText = rm.GetString("NewProjectMenu", culture);
            OpenProjectBut.ToolTipText = rm.GetString("OpenProjectMenu", culture);
            SaveProjectBut.ToolTipText = rm.GetString("SaveProjectMenu", culture);
            ZoomInButton.ToolTipText = rm.GetString("ZoomIn", culture);
            ZoomOutButton.ToolTipText = rm.GetString("ZoomOut", culture);
            FitButton.ToolTipText = rm.GetString("ZoomFit", culture);



            m_CalibrateText.Text = rm.GetString("NoReprojection", culture);
            m_CalibrateText2.Text = rm.GetString("NoDensity", culture);

            // Redrawing the selected image rebuilds its text in the new language; with nothing
            // selected, the calibration text is cleared instead.
            if (ImageTree.SelectedNode != null) ShowImage(ImageTree.SelectedNode.Index);
            else ClearCalibrationText();

            // updating results
            // results listview
            ResultsList.Columns[0].Text = rm.GetString("ParameterColText", culture);
            ResultsList.Columns[1].Text = rm.GetString("ValueColText", culture);

            // updating helper messages
            HelperText.Text = rm.GetString("HelperText", culture);

            // updating images list label
            ImagesLabel.Text = rm.GetString("ImagesLabel", culture);
            
            // Forces an immediate repaint so all the replaced texts show at once.
            this.Refresh();
        }


        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread for dialogs and other
        /// COM-based features.
        /// </summary>
        [STAThread]
		static void Main()
		{
			// The startup folder is handed to the form constructor, and the message loop runs
			// until this form closes.
			Application.Run(new CalibrationForm(Application.StartupPath));
 		}

        /// <summary>
        /// Exporting calibration results to file (user defined directory, with chosen suffix)
        /// </summary>
        private void ExportIntrinsicDistortMenu_Click(object sender, System.EventArgs e)
        {

            // Each later step runs only while this is true, so one failure skips everything after
            // it while the cursor reset at the end still runs.
            bool bCont = true; 

            // create file name, directory, and text
            FileInfo FileInfoObj;
            StreamWriter OutputFile = null;

            string sWriteStr; 

            string sDirStr = ""; 
            string sDescr = ""; 
            string fileName; 

            string sAskMessage = ""; 
            string sErrorTitle = rm.GetString("error_title", culture); 

            ExportCalibData oExportCalibData;

            // The image path is written into this buffer, whose capacity is m_iStrSize.
            StringBuilder ImPath = new StringBuilder(m_iStrSize);

            this.Cursor = Cursors.WaitCursor;

            // A status of 0 means there are no calibration results, so nothing is exported.
            if (bCont && cbGetCalibrationStatus() == 0)
            {
                sAskMessage = rm.GetString("NoDataExport", culture);

                
                MessageBox.Show(sAskMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);

                bCont = false;
            }

            if (bCont)
            {
                // The first image's folder is offered as the default export directory.
                cbGetImagePath(0, ImPath);
                
                oExportCalibData = new ExportCalibData(culture);
                oExportCalibData.m_sExportDirectory = Path.GetDirectoryName(ImPath.ToString());
                oExportCalibData.m_sBaseFileSuffix = "";
                oExportCalibData.m_bEmptySuffix = true;

                if (oExportCalibData.ShowDialog(this) == DialogResult.OK)
                {
                    sDirStr = oExportCalibData.m_sExportDirectory;
                    // Adds a trailing backslash so that the file names below can be joined by
                    // plain concatenation.
                    if (sDirStr.Substring(sDirStr.Length - 1, 1) != @"\") sDirStr += @"\";
                    sDescr = oExportCalibData.m_sBaseFileSuffix;

                    // memorize selected directory for future usage
                    MySettings.SetSelDir(Path.GetDirectoryName(sDirStr)); 
                
                } else
                    bCont = false;
				

			}

 
			// create directory if doeasn't exist
			if (bCont && !Directory.Exists(sDirStr))
			{
				try  
				{
					// Also creates any missing parent folders; an error here stops the export
					// before any file is written.
					Directory.CreateDirectory(sDirStr);
				}
				catch(Exception ee)
				{
					sAskMessage = ee.Message;    

					MessageBox.Show(sAskMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
					bCont = false; 
				}
			}

			// ok - time to export the data
			double[] FocX = new double[1];
			double[] FocY = new double[1];
			double[] PrincX = new double[1];
			double[] PrincY = new double[1];


			if(bCont && cbGetIntrinsicPars(FocX, FocY, PrincX, PrincY) == 0) 
			{
				sAskMessage = rm.GetString("NoDataExport", culture); 

                
                MessageBox.Show(sAskMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                bCont = false; 
				
			}


				//****** Export Intrinsic pars... ******
			if (bCont) 
			{
                // A point is used as the decimal separator and no group separator is used, so the
                // "N" format gives plain numbers such as 1234.5 whatever the culture. These
                // settings stay on nfi after the method returns.
                nfi.NumberDecimalSeparator = ".";
                nfi.NumberGroupSeparator = "";
				

				// The suffix goes in front of the fixed name: directory "C:\out\" with suffix
				// "cam1_" gives "C:\out\cam1_Intrinsic.txt". An existing file is overwritten.
				fileName = sDirStr + sDescr + "Intrinsic.txt";
				FileInfoObj = new FileInfo(fileName); 
				try
				{
					OutputFile = FileInfoObj.CreateText();

					// Writes a 3x3 matrix in three rows: "fx 0 cx", "0 fy cy", "0 0 1", with two
					// spaces between values. Because the decimal digit count is set only later,
					// this file uses whatever count nfi already holds.
					sWriteStr = FocX[0].ToString("N", this.nfi) + "  "; 
					sWriteStr += "0  ";
					sWriteStr += PrincX[0].ToString("N", this.nfi);
					OutputFile.Write(sWriteStr);
					OutputFile.Write(OutputFile.NewLine);

					sWriteStr = "0  ";
					sWriteStr += FocY[0].ToString("N", this.nfi) + "  ";
					sWriteStr += PrincY[0].ToString("N", this.nfi);
					OutputFile.Write(sWriteStr);
					OutputFile.Write(OutputFile.NewLine);

					sWriteStr = "0  ";
					sWriteStr += "0  ";
					sWriteStr += "1";
					OutputFile.Write(sWriteStr);
					OutputFile.Write(OutputFile.NewLine);
					
					OutputFile.Close();
				}
				catch(Exception ee)
				{
					sAskMessage = ee.Message;    
					// Closes a partly written file so the handle is released before the error is
					// shown.
					if (OutputFile != null) OutputFile.Close();

					MessageBox.Show(sAskMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
					
					bCont = false; 
				}
			}
		
            double[] Dist = new double[4];
            double[] DistErr = new double[4];

			if(bCont)
			{

				fileName = sDirStr + sDescr + "Distortion.txt"; 
				FileInfoObj = new FileInfo(fileName); 
				try
				{
					OutputFile = FileInfoObj.CreateText();
					
					// Six digits are set here and stay set, so later "N" formatting with nfi,
					// including the next intrinsic export, also gives six decimals.
					nfi.NumberDecimalDigits = 6;

                    // The four coefficients go into Dist; DistErr is filled but not written.
                    cbGetDistortion(Dist, DistErr);

					sWriteStr = ""; 
					// Joins the four values with single spaces and adds no newline, for example
					// "0.123456 -0.010000 0.000100 0.000000".
					for (int ii = 0; ii < 4; ii++)
					{
						sWriteStr += Dist[ii].ToString("N", this.nfi);
						if (ii != 3) sWriteStr += " "; 
					}
					OutputFile.Write(sWriteStr);
					OutputFile.Close();

				}
				catch (Exception ee)
				{
					sAskMessage = ee.Message;   
					if (OutputFile != null) OutputFile.Close();

                    MessageBox.Show(sAskMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    bCont = false; 
				}
			}
			this.Cursor = Cursors.Default;
			return;

		}

        private void CombDetMenu_Click(object sender, EventArgs e)
        {
            // Works like a radio group: clicking the item that is already checked changes nothing,
            // and otherwise it becomes the only checked detection method.
            if (!CombDetMenu.Checked)
            {
                SqrDetMenu.Checked = false;
                HolesDetMenu.Checked = false;
                OpenCVDetMenu.Checked = false;
                CombDetMenu.Checked = true;
            }

        }

        private void NewCbTypeMenu_Click(object sender, EventArgs e)
        {
            // Same radio-group pattern for the calibration type items.
            if (!NewCbTypeMenu.Checked)
            {
                NativeCbTypeMenu.Checked = false;
                ModifCbTypeMenu.Checked = false;
                NewCbTypeMenu.Checked = true;
            }
        }

        private void ResizeMethodMenu_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The three resize handlers always uncheck the other two items, so exactly one resize
        /// option stays checked.
        /// </summary>
        private void IffailureResizeMenu_Click(object sender, EventArgs e)
        {
            NeverResizeMenu.Checked = false;
            AlwaysResizeMenu.Checked = false;
            IffailureResizeMenu.Checked = true;
        }

        private void NeverResizeMenu_Click(object sender, EventArgs e)
        {
            NeverResizeMenu.Checked = true;
            AlwaysResizeMenu.Checked = false;
            IffailureResizeMenu.Checked = false;
        }

        private void AlwaysResizeMenu_Click(object sender, EventArgs e)
        {
            NeverResizeMenu.Checked = false;
            AlwaysResizeMenu.Checked = true;
            IffailureResizeMenu.Checked = false;
        }

        private void ExportTransitionParsMenu_Click(object sender, EventArgs e)
        {
            // iN sets the size of both arrays, which hold three values per board, so 3 boards need
            // 9 doubles each.
            int iN = cbGetBoardCount();
            int iBase = cbGetBaseTemplate();
            
            double[] dT = new double[3 * iN];
            double[] dW = new double[3 * iN];
            int ii;
            bool bCont = true;

            SaveFileDialog saveFileDialog = null;
            FileInfo FileInfoObj;
            StreamWriter OutputFile = null;
            
            string ErrorMsg;

            string sWriteStr = "";

            string sErrorTitle = rm.GetString("error_title", culture); 

            this.Cursor = Cursors.WaitCursor;

            // Transition parameters are exported only for the NEW_TYPE calibration mode.
            if (m_iSelCalibType[0] != (int) CalibType.NEW_TYPE)
            {
                ErrorMsg = rm.GetString("NewCalibrationRequired", culture);
                MessageBox.Show(ErrorMsg, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                bCont = false; 
            }

            // additional checks

            if (bCont) 
            {       // check if motions are available
                // The board count is checked first, so empty arrays are never passed to
                // cbGetTransitionPars.
                if (iN == 0 || cbGetCalibrationStatus() == 0) 
                {
                    ErrorMsg = rm.GetString("NoDataExport", culture);
                    MessageBox.Show(ErrorMsg, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    bCont = false;
                }
            }
            
            // Even with a finished calibration the native call can still report 0, meaning no
            // values.
            if (bCont && (cbGetTransitionPars(dT, dW) == 0))  // still could not be available
            {
                ErrorMsg = rm.GetString("NoDataExport", culture);
                MessageBox.Show(ErrorMsg, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                bCont = false; 
            }


            if (bCont)
            {
                saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "Text Files|*.txt";
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.FileName = "TransitionPars.txt"; 
                // The dialog starts in the folder remembered by the last export.
                saveFileDialog.InitialDirectory = MySettings.GetSelDir();
                if ((saveFileDialog.ShowDialog() != DialogResult.OK) && saveFileDialog.FileName.Length > 0)
                {
                    bCont = false;
                }
            }

            // memorize selected directory for future usage
            if (bCont)
                MySettings.SetSelDir(Path.GetDirectoryName(saveFileDialog.FileName));


            // write the transition parameters
            if (bCont)
            {
                nfi.NumberDecimalSeparator = ".";
                nfi.NumberGroupSeparator = "";

                FileInfoObj = new FileInfo(saveFileDialog.FileName);
                try
                {
                    OutputFile = FileInfoObj.CreateText();
                    // Writes one line for each board except the base template, with three values
                    // from dT followed by three from dW. With iN = 3 and iBase = 0, only boards 1
                    // and 2 appear, taken from indices 3..5 and 6..8.
                    for (ii = 0; ii < iN; ii++)
                    {
                        if (ii != iBase)
                        { 
                            sWriteStr = dT[ii*3].ToString("N", nfi) + "  ";
                            sWriteStr += dT[ii*3 + 1].ToString("N", nfi) + "  ";
                            sWriteStr += dT[ii*3 + 2].ToString("N", nfi) + "  ";
                            sWriteStr += dW[ii*3].ToString("N", nfi) + "  ";
                            sWriteStr += dW[ii*3 + 1].ToString("N", nfi) + "  ";
                            sWriteStr += dW[ii*3 + 2].ToString("N", nfi);
                            OutputFile.Write(sWriteStr);
                            OutputFile.Write(OutputFile.NewLine);
                        }
                    }
                    
                    OutputFile.Close();
                }
                catch ( Exception exc)
                {
                    ErrorMsg = exc.Message;   
                    if (OutputFile != null) OutputFile.Close();

                    MessageBox.Show(ErrorMsg, sErrorTitle, MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    bCont = false; 
                }
            }

            this.Cursor = Cursors.Default;
            return;
        }

        private void ExportSpecialMenu_Click(object sender, EventArgs e)
        {
            // Passes both flags set to true; what they select is decided inside ExportIntrinsic.
            ExportIntrinsic(true, true);
        }
	}
}
