/*
 * Turns calibration output into rows of the results list, runs lens undistortion on one chosen
 * image or on a whole folder, and handles tab switching, help and language menus for the
 * calibration window. Folder undistortion is staged on the UI thread: the undistort dialog and a
 * temporary project copy pick a stored calibration, cbSetUndistortInfo loads its parameters, and
 * UndistortingFiles then runs on a background thread. The fields m_sSourceFiles,
 * m_sOutUndistortDir, m_sBaseUndistortSuffix and m_bStop are shared between the two threads.
 * StartCalibrationProcess and StopCalibrationProcess must bracket every long run because they lock
 * and unlock the toolbar and menus.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using System.Security.Permissions;
using System.Resources;
using System.Globalization;

namespace CalibrationToolbox
{
    public partial class CalibrationForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Appends one block of rows to ResultsList for a calibration, reading only element 0 of
        /// each array. When the type is MODIFIED_TYPE or NEW_TYPE, in_AllParsErrors must hold at
        /// least 8 values: indices 0-1 go with the focal lengths, 2-3 with the principal point and
        /// 4-7 with the four distortion coefficients. The shared nfi gets "." as decimal separator
        /// and no group separator, so 1234.5678 at 3 digits prints "1234.568".
        /// </summary>
        public void ShowCalibrationResult(
            double[] in_dF1,
            double[] in_dF2,
            double[] in_dPrincipalX,
            double[] in_dPrincipalY,
            double[] in_errX,
            double[] in_errY,
            double[] in_Dist,
            double[] in_AllParsErrors,
            string[] in_CalibDate,
            int[] in_iCbType,
            int[] in_iImageCount)
        {
            System.Windows.Forms.ListViewItem itm = null;
            int        i;
            double     size = -1.0;
            nfi.NumberDecimalSeparator = ".";
            nfi.NumberGroupSeparator = "";
            string     str;
            int        iLastElement;

            string Str_CalibDate          = rm.GetString("CalibrationDate"    , culture);
            string Str_FieldSize          = rm.GetString("FieldSize"          , culture);
            string Str_FocalLen           = rm.GetString("FocalLength"        , culture);
            string Str_PP                 = rm.GetString("PrincipalPoint"     , culture);
            string Str_DistCoeffs         = rm.GetString("Distortion"         , culture);
            string Str_CamMatrix          = rm.GetString("CameraMatrix"       , culture);
            string Str_PixelError         = rm.GetString("PixelErrorText"     , culture);
            string Str_ImageCount         = rm.GetString("ImageCountText"     , culture);
            string Str_BaseTemplatePos    = rm.GetString("BaseTemplateText"   , culture);

            // A blank item separates this block from any earlier one; it has a single sub-item, so
            // ResultsList_DoubleClick ignores it.
            if (ResultsList.Items.Count > 0)
            {
                itm = new System.Windows.Forms.ListViewItem();
                ResultsList.Items.Add(itm);
            }

            // set date of calibration
            itm = new System.Windows.Forms.ListViewItem();
            itm.Text = Str_CalibDate;
            itm.SubItems.Add(in_CalibDate[0].ToString());
            ResultsList.Items.Add(itm);

            // set image count
            itm = new System.Windows.Forms.ListViewItem();
            // Each row sets NumberDecimalDigits itself because nfi is shared and the previous row
            // may have left a different precision.
            nfi.NumberDecimalDigits = 0;
            itm.Text = Str_ImageCount;
            itm.SubItems.Add(in_iImageCount[0].ToString("N", nfi));
            ResultsList.Items.Add(itm);

            // set base template position
            if ( m_iSelCalibType[0] == (int)CalibType.NEW_TYPE )
            {
                itm = new System.Windows.Forms.ListViewItem();
                nfi.NumberDecimalDigits = 0;
                itm.Text = Str_BaseTemplatePos;
                itm.SubItems.Add((cbGetBaseTemplate()+1).ToString("N", nfi));
                ResultsList.Items.Add(itm);
            }

            // set field size
            itm = new System.Windows.Forms.ListViewItem();
            nfi.NumberDecimalDigits = 3;
            itm.Text = Str_FieldSize;
            
            str = "";
            // Joins one size per board, e.g. two boards of 25 and 30 give "25.000; 30.000 (mm)".
            for ( i = 0; i < cbGetBoardCount(); i++ )
            {
                if ( i != 0 )
                {
                    str += "; ";
                }
                size = cbGetFieldSize(i);
                str += size.ToString("N", nfi);
            }
            itm.SubItems.Add(str + " (mm)");
            ResultsList.Items.Add(itm);

            // Set focal length and error
            itm = new System.Windows.Forms.ListViewItem();
            nfi.NumberDecimalDigits = 3;
            itm.Text = Str_FocalLen;
            str = "[ " + in_dF1[0].ToString("N", nfi) + "  " + 
                         in_dF2[0].ToString("N", nfi) + " ]";

            if ( in_iCbType[0] == (int)CalibType.MODIFIED_TYPE || in_iCbType[0] == (int)CalibType.NEW_TYPE )
            {
                // The ± part is added only for the two types that supply parameter errors; other
                // types show the bare values.
                str = str + " ± [ " + in_AllParsErrors[0].ToString("N", nfi) + "  " + 
                                         in_AllParsErrors[1].ToString("N", nfi) + " ]";
            }

            itm.SubItems.Add(str);
            ResultsList.Items.Add(itm);

            // Set principal point and its error
            itm = new System.Windows.Forms.ListViewItem();
            nfi.NumberDecimalDigits = 3;
            itm.Text = Str_PP;
            str = "[ " + in_dPrincipalX[0].ToString("N", nfi) + "  " + 
                         in_dPrincipalY[0].ToString("N", nfi) + " ]";

            if ( in_iCbType[0] == (int)CalibType.MODIFIED_TYPE || in_iCbType[0] == (int)CalibType.NEW_TYPE  )
            {
                str = str + " ± [ " + in_AllParsErrors[2].ToString("N", nfi) + "  " + 
                                         in_AllParsErrors[3].ToString("N", nfi) + " ]";
            }

            itm.SubItems.Add(str);
            ResultsList.Items.Add(itm);

            // Set distortion vector and its error
            itm = new System.Windows.Forms.ListViewItem();
            nfi.NumberDecimalDigits = 6;
            itm.Text = Str_DistCoeffs;
            str = "[ " + in_Dist[0].ToString("N", nfi) + "  " + 
                         in_Dist[1].ToString("N", nfi) + "  " + 
                         in_Dist[2].ToString("N", nfi) + "  " + 
                         in_Dist[3].ToString("N", nfi) + " ]";

            if ( in_iCbType[0] == (int)CalibType.MODIFIED_TYPE || in_iCbType[0] == (int)CalibType.NEW_TYPE  )
            {
                str = str + " ± [ " + in_AllParsErrors[4].ToString("N", nfi) + "  " + 
                                         in_AllParsErrors[5].ToString("N", nfi) + "  " +
                                         in_AllParsErrors[6].ToString("N", nfi) + "  " +
                                         in_AllParsErrors[7].ToString("N", nfi) + " ]";
            }
            
            itm.SubItems.Add(str);
            ResultsList.Items.Add(itm);

            // Set camera matrix
            itm = new System.Windows.Forms.ListViewItem();
            nfi.NumberDecimalDigits = 3;
            itm.Text = Str_CamMatrix;
            // Builds the 3x3 intrinsic matrix row by row with ";" between rows, e.g. "[ f1  0  cx;
            // 0  f2  cy;  0  0  1 ]".
            itm.SubItems.Add("[ " + in_dF1[0].ToString("N", nfi) + "  0  " + 
                                    in_dPrincipalX[0].ToString("N", nfi) + ";  0  " +
                                    in_dF2[0].ToString("N", nfi) + "  " +
                                    in_dPrincipalY[0].ToString("N", nfi) + ";  0  0  1 ]");
            ResultsList.Items.Add(itm);

            // Set pixel error
            itm = new System.Windows.Forms.ListViewItem();
            nfi.NumberDecimalDigits = 2;
            itm.Text = Str_PixelError;
            itm.SubItems.Add("[ " + in_errX[0].ToString("N", nfi) + "  " + 
                                    in_errY[0].ToString("N", nfi) + " ]");
            ResultsList.Items.Add(itm);

            ResultsList.ResumeLayout();

            // Scrolls to the last added row so the newest block is visible; at least one row was
            // added above, so the index is never negative.
            iLastElement = ResultsList.Items.Count - 1;
            ResultsList.Items[iLastElement].EnsureVisible();

        }//end public void ShowCalibrationResult(...)

        private void ClearResultsMenu_Click(object sender, System.EventArgs e)
        {
            ClearResults();
            bSaveUpdate = true;
        }

        /// <summary>
        /// AllDlgItemsManager runs last so it sees both the emptied list and the cleared project
        /// results.
        /// </summary>
        private void ClearResults()
        {
            ResultsList.Items.Clear();
            CalibProj.ClearCalibResults();
            AllDlgItemsManager();
        }

        /// <summary>
        /// Opens a detail dialog for one result row; rows with one sub-item, such as the blank
        /// separators, and multi-selections are ignored.
        /// </summary>
        private void ResultsList_DoubleClick(object sender, System.EventArgs e)
        {
            if ( ResultsList.SelectedItems == null )
            {
                return;
            }
            if ( ResultsList.SelectedItems.Count != 1 )
            {
                return;
            }
            if ( ResultsList.SelectedItems[0].SubItems.Count != 2 )
            {
                return;
            }

            ShowTreeViewItem MsgBox  = new ShowTreeViewItem();
            // Passes the row's label and its value text, which is sub-item 1 because sub-item 0 is
            // the label itself.
            MsgBox.SetData(ResultsList.SelectedItems[0].Text , 
                           ResultsList.SelectedItems[0].SubItems[1].Text );

            MsgBox.ShowDialog();

        }

        private void CalibrationMenuItem_Click(object sender, System.EventArgs e)
        {
            RunCalibration();
        }

        private void AboutMenu_Click(object sender, System.EventArgs e)
        {
            About AboutDialog = new About(culture);
            AboutDialog.ShowDialog(this);
        }

        private void HelpMenu_Click(object sender, System.EventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// Picks the help file for the current culture, where only "ru-RU" gets HelpFileNameRu and
        /// every other culture falls back to HelpFileName. The resource name is appended straight
        /// to the application directory, with no separator added here.
        /// </summary>
        public void ShowHelp()
        {
            string sHelpFile;
            switch ( culture.Name )
            {
                case "en-US":
                {
                    sHelpFile = MySettings.GetAppDirectory() + rm.GetString("HelpFileName", culture);
                }
                break;

                case "ru-RU":
                {
                    sHelpFile = MySettings.GetAppDirectory() + rm.GetString("HelpFileNameRu", culture);
                }
                break;

                default:
                {
                    sHelpFile = MySettings.GetAppDirectory() + rm.GetString("HelpFileName", culture);
                }
                break;
            }//end switch
                

            // The warning is informational; the call to ShowHelp below runs whether or not the
            // file was found.
            if ( !System.IO.File.Exists(sHelpFile) )
            {
                string sHelpTitle;
                string sMessage;

                sHelpTitle   = rm.GetString("error_title", culture);
                sMessage     = rm.GetString("HelpNotFound", culture);

                MessageBox.Show(sMessage, sHelpTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            System.Windows.Forms.Help.ShowHelp(this, sHelpFile, HelpNavigator.TableOfContents);
        }

        /// <summary>
        /// Prepares and launches folder undistortion. Each step below runs only while bCont is
        /// still true, so a cancelled dialog, an empty folder, a failed load or a busy process
        /// stops every later step. Any exception in the chain is shown in a message box instead of
        /// being thrown on.
        /// </summary>
        private void UndistortMenuItem_Click(object sender, System.EventArgs e)
        {
            string   sProjName = "";
            string   message;

            UndistortForm      UndForm = new UndistortForm(culture);
            StringBuilder      sbBuffer = new StringBuilder(m_iStrSize);

            string             SrcDir = "";
            string             SrcImageDir = "";
            int                iCalibrId = 0;
            bool               bCont = true;

            string             Caption = rm.GetString("error_title", culture);
            string             StrUndist = rm.GetString("UndistortingProcessName", culture); 

            CalibrationProject Proj = new CalibrationProject(culture);

            m_sSourceFiles = new System.Collections.ArrayList();
            m_sOutUndistortDir = "";
            m_sBaseUndistortSuffix = "";
           
            double[] f1 = new double[1];
            double[] f2 = new double[1];
            double[] Cx = new double[1];
            double[] Cy = new double[1];
            double[] Dist = new double[4];

            // When results exist, the current project is saved to a file in the application
            // directory so the dialog can offer it; this file is deleted at the end whatever
            // happened.
            if ( CalibProj.GetResultsCount() > 0)
            {
                sProjName = rm.GetString("CurProjText", culture);
                sProjName = MySettings.GetAppDirectory() + sProjName;
                CalibProj.Save(sProjName);
            }

            ///get undisort information
            try
            {
                // The path of image 0 supplies the default source directory; an empty path leaves
                // it empty.
                cbGetImagePath(0, sbBuffer);
                if ( sbBuffer.ToString() != "" )
                {
                    SrcDir = Path.GetDirectoryName(sbBuffer.ToString());
                }
                else
                {
                    SrcDir = "";
                }
                
                m_sBaseUndistortSuffix = "_und";
                UndForm.SetOptions(MySettings.GetSelDir(), sProjName, SrcDir, m_sBaseUndistortSuffix);
                if ( UndForm.ShowDialog(this) != DialogResult.OK )
                {
                    bCont = false;
                }

                if ( bCont ) //cancel
                {
                    // SrcDir, iCalibrId and SrcImageDir come back from the dialog; SrcDir is later
                    // handed to Proj.Load.
                    UndForm.GetUndistortInfo(out SrcDir, out iCalibrId, out SrcImageDir, 
                        out m_sOutUndistortDir, out m_sBaseUndistortSuffix);

                    // Ensures a trailing backslash so file names can be appended directly; an
                    // empty string here makes Substring throw, which the outer catch reports.
                    if (m_sOutUndistortDir.Substring(m_sOutUndistortDir.Length-1,1) != "\\")
                    {
                        m_sOutUndistortDir = m_sOutUndistortDir + "\\";
                    }
                    DirectoryInfo  myDir = new DirectoryInfo(SrcImageDir);
                    FileInfo[]     Files = myDir.GetFiles();
                    for ( int i = 0; i < Files.Length; i++)
                    {
                        // Lower-casing makes the check case-insensitive, so "IMG.TIF" is accepted;
                        // files with any other extension are skipped.
                        string sExtension = Files[i].Extension.ToLower();
                        if (    (sExtension == ".bmp")
                             || (sExtension == ".dib")
                             || (sExtension == ".jpg")
                             || (sExtension == ".jpe")
                             || (sExtension == ".png")
                             || (sExtension == ".pbm")
                             || (sExtension == ".pgm")
                             || (sExtension == ".ppm")
                             || (sExtension == ".sr") 
                             || (sExtension == ".ras")
                             || (sExtension == ".tiff")
                             || (sExtension == ".tif")
                           )
                        {
                            m_sSourceFiles.Add(Files[i].FullName);
                        }
                    }//end for ( int i = 0; i < Files.Length; i++)
                     
                    if ( m_sSourceFiles.Count == 0 )
                    {
                        message   = rm.GetString("NoCorrectFiles", culture);
                        
                        MessageBox.Show( message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        bCont = false;
                    }

                }//end if ( bCont )

                if ( bCont )
                {
                    bCont = Proj.Load(SrcDir);
                }

                if ( bCont )
                {
                    // Fills the one-element arrays f1, f2, Cx, Cy and the four-element Dist with
                    // the chosen calibration's parameters.
                    bCont = Proj.GetUndistortInfo(iCalibrId, f1, f2, Cx, Cy,Dist);
                }

                if ( bCont )
                {
                    cbSetUndistortInfo(f1, f2, Cx, Cy, Dist);
                }

                if ( bCont )
                {
                    try
                    {
                        // CreateDirectory also succeeds when the folder already exists; only a
                        // real failure is caught and stops the run.
                        Directory.CreateDirectory(m_sOutUndistortDir);
                    }
                    catch( Exception e1)
                    {
                        message   = e1.Message;
                        MessageBox.Show( message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        bCont = false;
                    }//end catch
                }

                if ( bCont )
                {
                    // Locks the UI and shows the Stop button; returns false if another process is
                    // already running.
                    bCont = StartCalibrationProcess(StrUndist, true);
                }

                if ( bCont )
                {
                    Thread myThread;
                    // The worker runs in the background so the window stays responsive; it calls
                    // StopCalibrationProcess when finished, and IsBackground lets the application
                    // exit while it runs.
                    myThread = new System.Threading.Thread(new ThreadStart(UndistortingFiles));
                    myThread.Priority = ThreadPriority.AboveNormal;
                    myThread.IsBackground = true;
                    myThread.Name = "Undistorting";
                    myThread.Start(); 
                }

            }//end try
            catch(Exception e2)
            {
                message   = e2.Message;
                MessageBox.Show( message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }//end catch
            
            // Runs after both the try and the catch, so the temporary project file never outlives
            // this handler.
            if ( File.Exists(sProjName) )
            {
                File.Delete(sProjName);
            }

        }//end UndistortMenuItem_Click(object sender, System.EventArgs e)

        /// <summary>
        /// Worker body for folder undistortion, run on its own thread. Every touch of controls and
        /// dialogs goes through Invoke, which blocks until the UI thread has finished, so values
        /// set inside it, such as res and bAskAgain, can be read right after the call.
        /// </summary>
        private void UndistortingFiles()
        {
            string message;

            string Caption = rm.GetString("error_title", culture);

            MessageBoxDialog  MsgBox  = new MessageBoxDialog();

            bool bAskAgain, bFileRewrite;
            
            string sSrcFile, sDestFile, sMessage;
            string Ask_Str = rm.GetString("ask_again", culture);
            string Yes_Str = rm.GetString("yes_text", culture);
            string No_Str = rm.GetString("no_text", culture);
            string Caption1 = rm.GetString("SaveProjectQuestionTitle", culture);

            // bFileRewrite starts true so that existing files are overwritten if no question is
            // ever asked.
            bAskAgain   = false;
            bFileRewrite = true;
            // The window, its progress bar and the dialogs are used on the window's own thread
            // only.
            this.Invoke((MethodInvoker)delegate
            {
            cbProgressBar.Minimum = 0;
            cbProgressBar.Maximum = m_sSourceFiles.Count;
            });
            // m_bStop is checked only at the start of each file, so a Stop click takes effect
            // after the current file finishes.
            for ( int i = 0; i < m_sSourceFiles.Count; i++)
            {
                if ( m_bStop )
                {
                    break;
                }
                ///undist image
                try
                {
                    // Invoke is synchronous, so the captured i is read before the loop moves on;
                    // with 5 files the bar shows 1 through 5.
                    this.Invoke((MethodInvoker)delegate { cbProgressBar.Value = i+1; });
                    sSrcFile  = (string)m_sSourceFiles[i];
                    // e.g. output folder "out\", source "img01.png" and suffix "_und" give
                    // "out\img01_und.png".
                    sDestFile = m_sOutUndistortDir 
                              + Path.GetFileNameWithoutExtension(sSrcFile)
                              + m_sBaseUndistortSuffix + Path.GetExtension(sSrcFile);

                    // Once the user ticks the "ask again" box, bAskAgain becomes true and later
                    // existing files reuse the last answer kept in bFileRewrite.
                    if ( File.Exists(sDestFile) && !bAskAgain )
                    {
                        sMessage = rm.GetString("FileExists1", culture) + Path.GetFileNameWithoutExtension(sDestFile) +
                                   rm.GetString("FileExists2", culture);
                        DialogResult res = DialogResult.None;
                        this.Invoke((MethodInvoker)delegate { res = MsgBox.ShowDialog(Caption1, sMessage, Ask_Str, Yes_Str, No_Str, ref bAskAgain); });
                        // Cancel means keep the existing file; any other result overwrites it.
                        if ( res == DialogResult.Cancel )
                        {
                            bFileRewrite = false;
                        }
                        else
                        {
                            bFileRewrite = true;
                        }
                    }
                    if ( !bFileRewrite && File.Exists(sDestFile) )
                    {
                        continue;
                    }
                    // A zero return from cbUndistort is taken as failure: the error is shown and
                    // the remaining files are abandoned.
                    if ( cbUndistort(sSrcFile, sDestFile) == 0 )
                    {
                        message = rm.GetString("UndistortingError", culture);
                        this.Invoke((MethodInvoker)delegate { MessageBox.Show( message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); });
                        break;
                    }

                }//end try
                catch( Exception e )
                {
                    message   = e.Message;
                    this.Invoke((MethodInvoker)delegate { MessageBox.Show( message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); });
                    break;
                }
                
            }//end for
            
            // Always reached after the loop, whether it ended normally, by Stop, by an error or by
            // an exception, so the UI is unlocked again.
            this.Invoke((MethodInvoker)delegate { StopCalibrationProcess(); });
        }

        /// <summary>
        /// Undistorts the image selected in ImageTree synchronously on the UI thread, without the
        /// Start/Stop process bracket. The selected node's Index is used as the image index.
        /// </summary>
        private void UndistortSelImItem_Click(object sender, System.EventArgs e)
        {
            StringBuilder            sbBuffer = new StringBuilder(m_iStrSize);
            bool                     bCont = true;
            string                   sSourceFile = "";
            string                   sDestFile   = "";
            CalibrationProject       Proj = new CalibrationProject(culture);
            string                   message;
            string                   Caption = rm.GetString("error_title", culture);
	        string		             Caption1 = rm.GetString("SaveProjectQuestionTitle", culture);

            double[] f1 = new double[1];
            double[] f2 = new double[1];
            double[] Cx = new double[1];
            double[] Cy = new double[1];
            double[] Dist = new double[4];

            UndistortFileForm FileDlg = new UndistortFileForm(culture);
            string[]      	  CalibrDates;
            ArrayList             ComboArr = new ArrayList();
            int                   iCalibrId;
            
            if ( bCont )
            {
                if ( ImageTree.Nodes.Count == 0 || ImageTree.SelectedNode == null )
                {
                    bCont = false;
                }
            }//end if ( bCont )

            if ( bCont )
            {
                cbGetImagePath(ImageTree.SelectedNode.Index, sbBuffer);
                sSourceFile = sbBuffer.ToString();
                string ImDir = Path.GetDirectoryName(sSourceFile);
                // Adds a trailing backslash so the "_und" file name can be appended; the default
                // output sits beside the source.
                if (ImDir.Substring(ImDir.Length-1,1) != "\\")
                {
                    ImDir = ImDir + "\\";
                }
                sDestFile = ImDir + Path.GetFileNameWithoutExtension(sSourceFile) + "_und" + Path.GetExtension(sSourceFile);

                          
                CalibrDates = new string[1];
                // Collects one date string per stored result for the dialog's list; a failed
                // lookup stops the whole action.
                for ( int i = 0; i < CalibProj.GetResultsCount(); i++)
                {
                    if ( !CalibProj.GetCalibDate(i, CalibrDates) )
                    {
                        bCont = false;
                        break;
                    }//end if ( !CalibProj.GetCalibDate(i, CalibrDates) )
                    ComboArr.Add(CalibrDates[0]);
                }//end for ( int i = 0; i < CalibProj.GetResultsCount(); i++)
            }//end if ( bCont )

            if ( bCont )
            {
                FileDlg.SetOptions(sSourceFile, sDestFile, ComboArr);
                if ( FileDlg.ShowDialog() != DialogResult.OK )
                {
                    bCont = false;//cancel
                }
            }//end if ( bCont )
                
            if ( bCont )
            {
                // The dialog may change the destination path and returns the chosen calibration id
                // used to fetch the parameters.
                FileDlg.GetUndistortFileInfo(out sDestFile, out iCalibrId);
                bCont = CalibProj.GetUndistortInfo(iCalibrId, f1, f2, Cx, Cy,Dist);
            }

            if ( bCont )
            {
                cbSetUndistortInfo(f1, f2, Cx, Cy, Dist);
                // Unlike the folder run, an existing file is overwritten only when the user
                // answers Yes.
                if ( File.Exists(sDestFile) )
                {
                    string sQuest = rm.GetString("FileExists1", culture) + Path.GetFileNameWithoutExtension(sDestFile) + 
                                    rm.GetString("FileExists2", culture);
                    DialogResult DlgRes = MessageBox.Show(sQuest, Caption1, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

                    if ( DlgRes == DialogResult.No )
                    {//cancel
                        bCont = false;
                    }
                }//end if ( File.Exists(sDestFile) )
            }//end if ( bCont )

            if ( bCont )
            {
                try
                {
                    if ( cbUndistort(sSourceFile, sDestFile) == 0 )
                    {
                        message = rm.GetString("UndistortingError", culture);
                        MessageBox.Show( message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                catch( Exception e1 )
                {
                    message   = e1.Message;
                    MessageBox.Show( message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }//end if ( bCont )
        }//end UndistortSelImItem_Click(object sender, System.EventArgs e)

        /// <summary>
        /// Moves the single shared PicBox onto the page just selected and switches its drawing
        /// mode. Adding a control to another page's Controls removes it from its previous parent in
        /// Windows Forms; index 1 has no case, so the box stays where it was.
        /// </summary>
        private void cbTabCtrl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // background redrawing mode
            if (!m_bPaintBackgroundMode) this.Refresh();

            // Deactivate current tabpage and activate selected on
            switch(cbTabCtrl.SelectedIndex)
            {
                case 0:

                    ObjDetectPage.Controls.Add(PicBox);
                    PicBox.SetDrawMode((uint)DRAWING_MODE.DETECTED_POINTS);
                    ObjDetectPage.Focus();
                    break;
                case 2: 
                    ReprojectPage.Controls.Add(PicBox);
                    PicBox.SetDrawMode((uint)DRAWING_MODE.REPROJECT_POINTS);
                    ReprojectPage.Focus();
                    break;
                case 3:
                    DensityPage.Controls.Add(PicBox);
                    PicBox.SetDrawMode((uint)DRAWING_MODE.POINTS_DENSITY);
                    DensityPage.Focus();
                    break;
            }
            // Anchoring is set after the move so the box resizes with whichever page now holds it.
            PicBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            AllDlgItemsManager();
        }

        private void ObjDetectPage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            TreeNode MyNode = ImageTree.SelectedNode;
            if ( MyNode == null )
            {
                return;
            }
        }

        /// <summary>
        /// Displays image ImageIndex in PicBox and writes its name and per-image pixel errors into
        /// the status bar. For video sources the frame is copied into a buffer of cbGetFrameSize
        /// bytes and shown through a MemoryStream that is disposed afterwards.
        /// </summary>
        protected void ShowImage(int ImageIndex)
        {
            StringBuilder  sbBuffer = new StringBuilder(m_iStrSize);
            string         Str_Pixel      = rm.GetString("PixelErrorText"    , culture);
            double[]       dErrX = null;
            double[]       dErrY = null;

            if (currentSource == SourceType.SOURCE_IMAGES)
            {
                PicBox.ShowImage(ImageIndex);
            }
            else
            {
                // get frame size
                int frame_size = cbGetFrameSize();
                // creat byte array
                byte[] in_data = new byte[frame_size];
                // get frame 
                cbGetFrame(ImageIndex, in_data);
                // create stream
                Stream stream = new MemoryStream(in_data);
                // show image
                PicBox.ShowImage(ref stream, ImageIndex);
                // close stream
                stream.Dispose();
            }

            cbGetImagePath(ImageIndex, sbBuffer);

            if (currentSource == CalibrationForm.SourceType.SOURCE_VIDEO)
            {
                string Str_Frame      = rm.GetString("FrameText", culture);
                // For video the frame index is appended to the returned path text, e.g. index 12
                // adds "12".
                sbBuffer = sbBuffer.Append(ImageIndex);
                CalibStatusBar.Text = Str_Frame + sbBuffer.ToString();
            }
            else
            {
                string Str_Image      = rm.GetString("ImageText"      , culture);
                CalibStatusBar.Text = Str_Image + Path.GetFileName(sbBuffer.ToString());

            }

            // Error lists may be shorter than the image count, for instance before calibration;
            // then only the name is shown.
            if ( m_dImageErrorX.Count <= ImageIndex || m_dImageErrorY.Count <= ImageIndex )
            {
                return;
            }

            if ( m_dImageErrorX[ImageIndex] != null && m_dImageErrorY[ImageIndex] != null)
            {
                dErrX = (double[])m_dImageErrorX[ImageIndex];
                dErrY = (double[])m_dImageErrorY[ImageIndex];
                nfi.NumberDecimalSeparator = ".";
                nfi.NumberGroupSeparator = "";
                nfi.NumberDecimalDigits = 2;
                CalibStatusBar.Text = CalibStatusBar.Text  + "; " + Str_Pixel + ": ";
                // Writes one "[x  y]" pair per entry, separated by ", ", e.g. "[0.12  0.34], [0.05
                // 0.20]".
                for ( int j = 0; j < dErrX.Length; j++)
                {
                    CalibStatusBar.Text = CalibStatusBar.Text  + "[" + 	dErrX[j].ToString("N", nfi) 
                                                        		+ "  " + 	dErrY[j].ToString("N", nfi) 
                                                        		+ "]";
                    if ( j != dErrX.Length - 1 )
                    {
                        CalibStatusBar.Text = CalibStatusBar.Text + ", ";
                    }
                }
            }
            PicBox.Refresh();
        }

        private void ReprojectPage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            int CenterX = 0, CenterY = 0;
            // A status of 0 from cbGetCalibrationStatus is treated as "no results"; the hint label
            // shows only when images exist but no results do.
            bool bNoCalibrationRes = (cbGetCalibrationStatus() == 0);
            bool bHasImages      = (ImageTree.Nodes.Count > 0);

            if ( bNoCalibrationRes && bHasImages )
            {
                m_CalibrateText.Visible = true;
                // Centres the label with integer division, e.g. a 600-wide page and a 200-wide
                // label give X = 300 - 100 = 200.
                CenterX = ReprojectPage.Width/2 - m_CalibrateText.Width/2;
                CenterY = ReprojectPage.Height/2 - m_CalibrateText.Height/2;
                m_CalibrateText.Location = new Point(CenterX, CenterY);
            }
            else
            {
                m_CalibrateText.Visible = false;
            }

        }

        private void DensityPage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
			int CenterX = 0, CenterY = 0;
            // Same rule and centring as the reprojection page, applied to the density page's own
            // label.
            if ( cbGetCalibrationStatus() == 0 && ImageTree.Nodes.Count > 0 )
            {
                m_CalibrateText2.Visible = true;
                
                CenterX = DensityPage.Width/2 - m_CalibrateText2.Width/2;
                CenterY = DensityPage.Height/2 - m_CalibrateText2.Height/2;
                m_CalibrateText2.Location = new Point(CenterX, CenterY);
            }
            else
            {
                m_CalibrateText2.Visible = false;
            }
        }




        /// <summary>
        /// Marks a long process as running and locks the UI; m_bActiveProcess allows only one at a
        /// time, so a second call shows a message and returns false. Every successful call must be
        /// paired with StopCalibrationProcess, which is the only place here that clears the flag
        /// and re-enables the controls.
        /// </summary>
        private bool StartCalibrationProcess(string in_sProcessName, bool in_bShowStop)
        {
            if ( m_bActiveProcess)
            {
                string Caption   = rm.GetString("error_title", culture); 
                string sMessage  = rm.GetString("AnotherProcessIsRunningText", culture) ;
                MessageBox.Show( sMessage, Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // m_bStop is reset so a Stop click left over from an earlier run cannot end this one.
            m_bStop = false;
            StopButton.Visible = in_bShowStop;
            cbProgressBar.Value = cbProgressBar.Minimum;
            m_bActiveProcess = true;
            
            foreach (ToolBarButton i in ImagesToolbar.Buttons)
            {
                i.Enabled = false;
            }
            // Only the top-level items of ToolboxMenu are disabled; that is enough to block their
            // submenus.
            for ( int i = 0; i < ToolboxMenu.MenuItems.Count; i++)
            {
                ToolboxMenu.MenuItems[i].Enabled = false;
            }
            CalibStatusBar.Text = in_sProcessName;
            return   true;
        }

        /// <summary>
        /// Reverses StartCalibrationProcess; the worker calls it through Invoke because it touches
        /// controls.
        /// </summary>
        private void StopCalibrationProcess()
        {
            m_bStop = false;
            StopButton.Visible = false;
            cbProgressBar.Value = cbProgressBar.Minimum;
            m_bActiveProcess = false;
            CalibStatusBar.Text = "";

            foreach (ToolBarButton i in ImagesToolbar.Buttons)
            {
                i.Enabled = true;
            }
            for ( int i = 0; i < ToolboxMenu.MenuItems.Count; i++)
            {
                ToolboxMenu.MenuItems[i].Enabled = true;
            }
            AllDlgItemsManager();
            this.Refresh();
        }

        private void StopButton_Click(object sender, System.EventArgs e)
        {
            // Toggles rather than sets, so a second click before the worker checks the flag
            // cancels the stop request.
            m_bStop = !m_bStop;
            CalibStatusBar.Text = rm.GetString("PleaseWaitText", culture);
        }

        private void StopButton_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            StopButton.Cursor = Cursors.Default;
        }

        private void EnglishMenu_Click(object sender, System.EventArgs e)
        {
            // The two language items are flipped together only when the clicked one was unchecked,
            // keeping exactly one checked; UpdateResourceLanguage runs either way.
            if ( !EnglishMenu.Checked )
            {
                EnglishMenu.Checked = !EnglishMenu.Checked;
                RussianMenu.Checked = !RussianMenu.Checked;
                MySettings.SetSelLanguage("en-US");
                culture = CultureInfo.CreateSpecificCulture("en-US");
                // The project is given the new culture too, so its texts match the window's.
                CalibProj.SetCulture(culture);				
            }
            UpdateResourceLanguage();
        }

        private void RussianMenu_Click(object sender, System.EventArgs e)
        {
            // Mirror of the English handler: flips both checks, stores and applies "ru-RU", then
            // reloads the resource texts.
            if ( !RussianMenu.Checked )
            {
                EnglishMenu.Checked = !EnglishMenu.Checked;
                RussianMenu.Checked = !RussianMenu.Checked;
                MySettings.SetSelLanguage("ru-RU");
                culture = CultureInfo.CreateSpecificCulture("ru-RU");
                CalibProj.SetCulture(culture);
            }
            UpdateResourceLanguage();
        }
    }//end public class CalibrationForm : System.Windows.Forms.Form
}//end namespace CalibrationToolbox
