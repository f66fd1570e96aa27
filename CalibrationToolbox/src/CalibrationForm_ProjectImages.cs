/*
 * Manages the calibration project and its image list: it creates, opens, saves and closes
 * projects, adds still images or video frames, removes and checks images, runs board detection and
 * packs detection results into flat arrays for export. Four lists are kept in step by position:
 * the ImageTree nodes, the PicBox images, the m_dImageErrorX/Y lists and the image list behind the
 * cb calls, so every add or remove touches each of them at the same index. bSaveUpdate marks
 * unsaved changes, and AskSaveChanges gates New, Open and Close on it. currentProject and
 * currentSource decide whether images or a single video may be added, and SaveProject writes image
 * paths or the video path to match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Text;
using System.Threading;

namespace CalibrationToolbox
{
	public partial class CalibrationForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Fills flat per-image arrays, where each image owns a block of NumBoardPointsAllBoards
        /// slots and the boards follow one another inside it in board order. For example, boards of
        /// 8x6 and 5x4 give 35 and 12 inner corners, so each block holds 47 slots and point k of
        /// board 1 in image 2 lands at 2*47+35+k. The caller sizes ImagePointsX/Y and, if given,
        /// WorldPointsX/Y to NumImages blocks and pDetectedMask to NumImages*boardCount. A false
        /// result from GetDetectionInfo stops the board pass and skips the world points, but the
        /// masks are still copied.
        /// </summary>
        public bool GetExportInfo(int[] ImagesID, int[] pDetectedMask, double[] ImagePointsX, double[] ImagePointsY, double[] WorldPointsX, double[] WorldPointsY)
        {
            // These buffers receive the output of GetDetectionInfo; per-image point counts and
            // found flags get one slot for each image.
            int[] aPointCounts;
            int[] aImageWidth;
            int[] aImageHeight;
            int[] aBoardDetected;

            int NumImages = ImagesID.Length;
            bool is_OK = true;
            aPointCounts = new int[NumImages];
            aImageWidth = new int[1];
            aImageHeight = new int[1];
            aBoardDetected = new int[NumImages];

            // The point total and the running offset both use the inner-corner count
            // (width-1)*(height-1), so a 9x7 board gives 8*6 = 48 points.
            int   NumBoardPointsAllBoards = 0;
            int   BoardPointsOffset = 0;
            for(int iCurrentBoard = 0; iCurrentBoard < cbGetBoardCount(); iCurrentBoard++)
            {
                NumBoardPointsAllBoards += (cbGetBoardWidth(iCurrentBoard)-1)*(cbGetBoardHeight(iCurrentBoard)-1);
            }

            for(int iCurrentBoard=0;iCurrentBoard < cbGetBoardCount();iCurrentBoard++)
            {
                double[] aDetectedBoardPointsX;
                double[] aDetectedBoardPointsY;
                    
                // Scratch buffers as long as the output arrays, made anew for each board, so every
                // board's read starts from an empty buffer.
                aDetectedBoardPointsX = new double[ImagePointsX.Length];
                aDetectedBoardPointsY = new double[ImagePointsY.Length];

                is_OK = GetDetectionInfo(NumImages, iCurrentBoard, ImagesID, aPointCounts, aImageWidth, aImageHeight, aDetectedBoardPointsX, aDetectedBoardPointsY, aBoardDetected);
                // A failed read leaves this board and every later board unfilled in the output,
                // and the false result skips the world-point pass further down.
                if (is_OK == false)
                    break;

                for (int iCurrentImage = 0; iCurrentImage < NumImages; iCurrentImage++)
                {
                    for (int k = 0; k < aPointCounts[iCurrentImage]; k++)
                    {
                        // The source is read with the stride of the first image's point count, so
                        // it assumes every image reports the same count for this board. The value
                        // is then multiplied by that image's found flag, so a board not found there
                        // gives zeros.
                        ImagePointsX[iCurrentImage * NumBoardPointsAllBoards + BoardPointsOffset + k] = aDetectedBoardPointsX[iCurrentImage * aPointCounts[0] + k] * aBoardDetected[iCurrentImage];
                        ImagePointsY[iCurrentImage * NumBoardPointsAllBoards + BoardPointsOffset + k] = aDetectedBoardPointsY[iCurrentImage * aPointCounts[0] + k] * aBoardDetected[iCurrentImage];
                    }
                }
                // Moves to the next board's start inside every image block; this runs after all
                // images are written, so all images share the same board offsets.
                BoardPointsOffset += (cbGetBoardWidth(iCurrentBoard)-1) * (cbGetBoardHeight(iCurrentBoard)-1);
            }
            int Index = 0;
            int NumBoards = cbGetBoardCount();
            int[] aDetectedMask;
            // Masks are stored by position in ImagesID, not by image index: with 3 boards, the
            // second listed image fills slots 3 to 5 whatever its tree index is.
            foreach (int ImageIndex in ImagesID)
            {
                aDetectedMask = new int[NumBoards];
                cbGetDetectedMask(ImageIndex, aDetectedMask);
                aDetectedMask.CopyTo(pDetectedMask, Index * NumBoards);
                Index++;
            }

            // Board sizes and field sizes for every board, in board order, passed to
            // cbGetWorldPoints together with the masks.
            int[] aBoardWidth = new int[NumBoards];
            int[] aBoardHeight = new int[NumBoards];
            double[] aFieldSize = new double[NumBoards];
            for (int iBoardIndex = 0; iBoardIndex < NumBoards; iBoardIndex++)
            {
                aBoardWidth[iBoardIndex] = cbGetBoardWidth(iBoardIndex);
                aBoardHeight[iBoardIndex] = cbGetBoardHeight(iBoardIndex);
                aFieldSize[iBoardIndex] = cbGetFieldSize(iBoardIndex);
            }

            if (is_OK)
            {
                // World points are optional; passing null for either array fills only image points
                // and masks.
                if (((WorldPointsX != null) && (WorldPointsY != null)))
                {
                    double[] aBoardWorldPointsX = new double[WorldPointsX.Length];
                    double[] aBoardWorldPointsY = new double[WorldPointsY.Length];
                    int iCurrentOutputPoint = 0;
                    // The points come back packed in the scratch buffers; the loop below reads
                    // them one after another, taking a board's points only where its mask entry is
                    // 1, so iCurrentOutputPoint runs on across all images and is not reset per
                    // image.
                    cbGetWorldPoints(aBoardWidth, aBoardHeight, aFieldSize, NumImages, NumBoards, pDetectedMask, aBoardWorldPointsX, aBoardWorldPointsY);
                    for (Index = 0; Index < NumImages; Index++)
                    {
                        int WorldBoardPointsOffset = 0;
                        for (int iCurrentBoard = 0; iCurrentBoard < NumBoards;iCurrentBoard++)
                        {
                            int BoardNumPoints = (cbGetBoardWidth(iCurrentBoard) - 1) * (cbGetBoardHeight(iCurrentBoard) - 1);
                            // A board not found in an image takes nothing from the packed stream,
                            // and its slots in WorldPointsX/Y keep whatever the caller put there.
                            if (pDetectedMask[Index * NumBoards + iCurrentBoard] == 1)
                            {
                                for (int k = 0; k < BoardNumPoints; k++)
                                {
                                    WorldPointsX[Index * NumBoardPointsAllBoards + WorldBoardPointsOffset + k] = aBoardWorldPointsX[iCurrentOutputPoint];
                                    WorldPointsY[Index * NumBoardPointsAllBoards + WorldBoardPointsOffset + k] = aBoardWorldPointsY[iCurrentOutputPoint];
                                    iCurrentOutputPoint++;
                                }
                            }
                            
                            // The offset moves past every board, found or not, so world points use
                            // the same slots as the image points for the same board.
                            WorldBoardPointsOffset += BoardNumPoints;
                        }
                    }
                }
            }
            return is_OK;
        }

        /// <summary>
        /// Closes the current project, then asks for a board count and then for each board's size
        /// and field size through two dialogs, and pushes them to the cb setters. Leaving either
        /// dialog with anything but OK stops the method; a value rejected by a setter shows a
        /// message and closes the project again.
        /// </summary>
        public void NewProject()
        {
            string strError = rm.GetString("error_title", culture);
            // On Cancel nothing is closed. Yes or No clears bSaveUpdate, so the close that follows
            // does not ask again.
            if (!AskSaveChanges()) return;
            CloseCurrentProject();

            TemplateCount m_cCountBoardTemplate = new TemplateCount(culture);
            if (m_cCountBoardTemplate.ShowDialog(this) != DialogResult.OK) return;
            int iNumBoards = m_cCountBoardTemplate.m_iTemplateCount;
            NewProjectForm m_cNewTemplateData = new NewProjectForm(culture, iNumBoards);

            if (m_cNewTemplateData.ShowDialog(this) == DialogResult.OK)
            {
                //Clear info about current project
                bSaveUpdate = false;
                // Cancel in the close stops here, before any board data is set.
                if (!CloseCurrentProject()) return;

                // A result of 0 means the sizes were refused; the half-built project is closed.
                if (cbSetBoardSize(iNumBoards, m_cNewTemplateData.m_aBoardWidth, m_cNewTemplateData.m_aBoardHeight) == 0)
                {
                    string strBadBoardSize = rm.GetString("BadBoardSize", culture);
                    MessageBox.Show(strBadBoardSize, strError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    CloseCurrentProject();
                    return;
                }

                // The board count here comes from the length of the field size array, not from
                // iNumBoards.
                if (cbSetFieldSize(m_cNewTemplateData.m_aFieldSizeValue.Length, m_cNewTemplateData.m_aFieldSizeValue) == 0)
                {
                    string strBadFieldSizeFormat = rm.GetString("BadFieldFormat", culture);
                    MessageBox.Show(strBadFieldSizeFormat, strError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    CloseCurrentProject();
                    return;
                }

                ClearCalibrationText();

                // An empty path means the project has no file yet, so the next SaveProject or
                // AskSaveChanges asks for one.
                m_sPathToProject = "";

                // A new project counts as changed, so closing it without saving brings up the save
                // question.
                bSaveUpdate = true;
                m_bProjectActive = true;

                AllDlgItemsManager();

                // PROJECT_START is neither image nor video, so both AddImage_Click and
                // ImportFromVideo_Click will accept the first import.
                currentProject = ProjectType.PROJECT_START;
            }
        }

        /// <summary>
        /// Loads a project file in stages that each run only if every earlier stage succeeded,
        /// tracked in bActionSucceeded: the file itself, field sizes, board sizes, the detection
        /// method menu, the images or video, and the stored calibration results. Only when all
        /// stages pass is the project marked active.
        /// </summary>
        public void OpenProject()
        {
            OpenFileDialog FileDlg = new OpenFileDialog();
            int[] BoardWidth = null;
            int[] BoardHeight = null;
            int[] iRecognition = null;
            double[] FieldSize = null;
            string strError = rm.GetString("error_title", culture);
            int NoResults = 0;
            Boolean bActionSucceeded = true;

            FileDlg.Filter = "Calibration project (*.xml)|*.xml";
            FileDlg.FilterIndex = 1;
            FileDlg.InitialDirectory = MySettings.GetSelDir();

            // Cancel on the save question leaves the current project untouched.
            if (!AskSaveChanges()) return;

            CloseCurrentProject();

            // Cancelling the file dialog returns with the old project already closed.
            if (FileDlg.ShowDialog() != DialogResult.OK) return;

            if (bActionSucceeded)
            {
                // Set to true before loading and set back to false only at the end of a load in
                // which every step succeeded.
                ImagesToolbar.SetButtonsState(true);
                // Remembers the folder for the next file dialog, as the other dialogs in this file
                // do.
                MySettings.SetSelDir(Path.GetDirectoryName(FileDlg.FileName));
                m_sPathToProject = FileDlg.FileName;
                if (!CalibProj.Load(m_sPathToProject)) 
                    bActionSucceeded = false;
            }

            if (bActionSucceeded)
            {   
                //get Project information
                CalibProj.GetProjectData(out BoardWidth, out BoardHeight, out FieldSize, out iRecognition);
                // Here field sizes are set before board sizes, the reverse of NewProject; either
                // refusal closes the project and ends the load.
                if (cbSetFieldSize(FieldSize.Length, FieldSize) == 0)
                {
                    string strBadFieldSizeFormat = rm.GetString("BadFieldFormat", culture);
                    MessageBox.Show(strBadFieldSizeFormat, strError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    CloseCurrentProject();
                    bActionSucceeded = false;
                }
            }

            if (bActionSucceeded)
            {
                if (cbSetBoardSize(BoardWidth.Length, BoardWidth, BoardHeight) == 0)
                {
                    string strBadBoardSize = rm.GetString("BadBoardSize", culture);
                    MessageBox.Show(strBadBoardSize, strError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    CloseCurrentProject();
                    bActionSucceeded = false;
                }
            }

            if (bActionSucceeded)
            {
                // Maps the stored detection method to the menu: 0 checks SqrDetMenu, 1
                // HolesDetMenu, 2 OpenCVDetMenu, and any other value CombDetMenu, so exactly one
                // of the four is checked. SaveProject stores this value from GetDetectMethodIndex.
                if (iRecognition[0] == 0) 
                {
                    SqrDetMenu.Checked = true;
                    HolesDetMenu.Checked = false;
                    OpenCVDetMenu.Checked = false;
                    CombDetMenu.Checked = false;
                } 
                else if (iRecognition[0] == 1) 
                {
                    SqrDetMenu.Checked = false;
                    HolesDetMenu.Checked = true;
                    OpenCVDetMenu.Checked = false;
                    CombDetMenu.Checked = false;
                }
                else if(iRecognition[0] == 2) 
                {
                    SqrDetMenu.Checked = false;
                    HolesDetMenu.Checked = false;
                    OpenCVDetMenu.Checked = true;
                    CombDetMenu.Checked = false;
                }
                else 
                {
                    SqrDetMenu.Checked = false;
                    HolesDetMenu.Checked = false;
                    OpenCVDetMenu.Checked = false;
                    CombDetMenu.Checked = true;
                }

                ArrayList ImagesList;
                // currentSource is set from the file; it decides whether the list holds image
                // paths or one video path.
                CalibProj.GetImages(out currentSource, out ImagesList);
                if (currentSource == SourceType.SOURCE_IMAGES)
                {
                    // Each path goes through AddImage in batch mode, so a missing file brings up
                    // its Yes/No/Cancel question and duplicates are listed at the end.
                    AddImages(ImagesList);
                    currentProject = ProjectType.PROJECT_IMAGE;
                }
                else
                {
                    // A video project stores only the video path as its first entry. Long videos
                    // are thinned with the same step rule as on import; for example, 5000 frames
                    // with the maximum of 99 load every 50th frame.
                    int FrameCount = cbGetFrameCount((string)ImagesList[0]);
                    if (FrameCount > m_iMaxFrameCount)
                    {
                        LoadVideo((string)ImagesList[0], FrameCount / m_iMaxFrameCount);
                    }
                    else
                        LoadVideo((string)ImagesList[0], 1);
                }
            }
            //Set Results
            if (bActionSucceeded)
            {
                // One-slot buffers for scalar results plus fixed buffers for the coefficient
                // arrays, reused for every stored result.
                double[] pAspectRatio = new double[1];
                double[] pSkewCoeff = new double[1];
                double[] pDistortion = new double[1];
                double[] pAlpha = new double[1];
                double[] pFc = new double[1];
                double[] pCc = new double[1];
                double[] aKC = new double[4];
                double[] aKK2 = new double[8];
                string[] aImageSet = new string[1];
                int[] pDisplayPrecision = new int[1];
                int[] aBoardCountForCalibration = new int[1];


                // Every stored result is read back and shown in order; a failed read stops the
                // loop, and the project is then not marked active.
                NoResults = CalibProj.GetResultsCount();
                for (int iResNumb = 0; iResNumb < NoResults; iResNumb++)
                {
                    bActionSucceeded = CalibProj.GetCalibResult(iResNumb, pFc, pCc, pAspectRatio, pAlpha, pSkewCoeff, pDistortion, aKC, aKK2, aImageSet, aBoardCountForCalibration, pDisplayPrecision);
                    if (bActionSucceeded == false)
                        break;

                    //display stored results
                    ShowCalibrationResult(pFc, pCc, pAspectRatio, pAlpha, pSkewCoeff, pDistortion, aKC, aKK2, aImageSet, aBoardCountForCalibration, pDisplayPrecision);
                }
            }
            if (bActionSucceeded)
            {
                ImagesToolbar.SetButtonsState(false);
            }
            if (bActionSucceeded)
            {
                // Reached only when every stage succeeded; on any failure m_bProjectActive stays
                // false as CloseCurrentProject left it.
                m_bProjectActive = true;
                AllDlgItemsManager();
            }
        }

        /// <summary>
        /// Asks for a target file only; nothing is written here. On OK it stores the path in
        /// m_sPathToProject and remembers the folder; on cancel it returns false and changes
        /// nothing.
        /// </summary>
        protected Boolean GetSaveFile()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Calibration project (*.xml)|*.xml";
            dlg.FilterIndex = 1;
            dlg.InitialDirectory = MySettings.GetSelDir();
            if (dlg.ShowDialog() != DialogResult.OK)
                return false;

            MySettings.SetSelDir(Path.GetDirectoryName(dlg.FileName));
            m_sPathToProject = dlg.FileName;

            return true;
        }

        /// <summary>
        /// Writes the project: board sizes, field sizes and detection method, then either every
        /// image path or the single video path, and clears the unsaved flag. It does nothing for an
        /// inactive project and asks for a file when none is set or when bSaveAs is true.
        /// </summary>
        public void SaveProject(Boolean bSaveAs)
        {
            // The image count is taken from the tree, and image i's path is read from the cb list
            // with the same index, which relies on the two lists being in step.
            int NoImages = ImageTree.Nodes.Count;
            double[] aFieldSize;
            int[] aBoardWidth;
            int[] aBoardHeight;
            int NoBoards;
            StringBuilder sStr = new StringBuilder(m_iStrSize);


            // Returns without a message when no project is open.
            if (!m_bProjectActive)
                return;

            NoBoards = cbGetBoardCount();
            aBoardWidth = new int[NoBoards];
            aBoardHeight = new int[NoBoards];
            aFieldSize = new double[NoBoards];

            for (int iCurrentBoard = 0; iCurrentBoard < NoBoards; iCurrentBoard++)
            {
                aBoardWidth[iCurrentBoard] = cbGetBoardWidth(iCurrentBoard);
                aBoardHeight[iCurrentBoard] = cbGetBoardHeight(iCurrentBoard);
                aFieldSize[iCurrentBoard] = cbGetFieldSize(iCurrentBoard);
            }

            // Cancelling the save dialog aborts with nothing written and bSaveUpdate left as it
            // was.
            if ((m_sPathToProject == "") || bSaveAs)
            {
                if (!GetSaveFile())
                    return;
            }

            CalibProj.SetProjectData(aBoardWidth, aBoardHeight, aFieldSize, GetDetectMethodIndex());
            string[] aImagesList;

            // Image projects save one path per tree node, read through the shared StringBuilder of
            // capacity m_iStrSize; video projects save a single entry, the one OpenProject reads
            // back as ImagesList[0].
            if (currentSource == SourceType.SOURCE_IMAGES)
            {
                aImagesList = new string[NoImages];
                for (int iCurImage = 0; iCurImage < NoImages; iCurImage++)
                {
                    cbGetImagePath(iCurImage, sStr);
                    aImagesList[iCurImage] = sStr.ToString();
                }
            }
            else
            {
                aImagesList = new string[1];
                aImagesList[0] = videoPath;
            }
            CalibProj.SetImages(currentSource, aImagesList);

            CalibProj.Save(m_sPathToProject);
            bSaveUpdate = false;
        }

        /// <summary>
        /// Returns true when the caller may go on and false on Cancel. With no unsaved changes it
        /// returns true without asking; Yes saves, asking for a file first if there is no path, and
        /// No discards the changes by clearing bSaveUpdate.
        /// </summary>
        protected Boolean AskSaveChanges()
        {
            Boolean bGetSaveFile = true;
            if (bSaveUpdate)
            {
                string strQuestion = rm.GetString("SaveProjectQuestionTitle", culture);
                string strText = rm.GetString("SaveProjectQuestionText", culture);
                DialogResult answer = MessageBox.Show(strText, strQuestion, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                switch (answer)
                {
                    case DialogResult.Yes:
                        if (m_sPathToProject == "")
                            bGetSaveFile = GetSaveFile();
                        // After GetSaveFile the path is set, so SaveProject(false) writes to it
                        // without showing a second dialog.
                        if (bGetSaveFile)
                        {
                            bSaveUpdate = false;
                            SaveProject(false);
                        }
                        else
                        {
                            // Cancelling the file dialog asks the question again, and its
                            // answer is this one's.
                            return AskSaveChanges();
                        }
                        break;
                    case DialogResult.No:
                        bSaveUpdate = false;
                        break;
                    case DialogResult.Cancel:
                        return false;
                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Tears down the open project: removes every image from all four lists, clears the
        /// calibration text and results, resets CalibProj and refreshes the controls. Returns
        /// false, and keeps everything as it was, only when the save question is cancelled.
        /// </summary>
        public Boolean CloseCurrentProject()
        {
            // Cancel keeps the project open, and callers that check the result stop.
            if (!AskSaveChanges()) return false;

            // Marked inactive first, so the controls updated during removal already see a closed
            // project.
            m_bProjectActive = false;
            RemoveAllImages();

            ClearCalibrationText();

            ClearResults();

            // The removals above do not count as changes, so the closed state starts clean.
            bSaveUpdate = false;

            CalibProj.Reset();
            this.Refresh();
            
            AllDlgItemsManager(); 
            return true;
        }

        /// <summary>
        /// Create new calibration project (Calibration->New project)
        /// </summary>
        private void NewProjectMenuItem_Click(object sender, EventArgs e)
        {
            NewProject();
        }

        /// <summary>
        /// Opens calibration project (Calibration->Open project)
        /// </summary>
        private void OpenProjectMenuItem_Click(object sender, EventArgs e)
        {
            OpenProject();
        }

        /// <summary>
        /// Saves calibration project (Calibration->Save project)
        /// </summary>
        private void SaveProjectMenu_Click(object sender, EventArgs e)
        {
            SaveProject(false);
        }

        /// <summary>
        /// Saves calibration project as (Calibration->Save project) allows to set new file name
        /// </summary>
        private void SaveAsMenu_Click(object sender, EventArgs e)
        {
            SaveProject(true);
        }
        /// <summary>
        /// Closes current project
        /// </summary>
        private void CloseProjectMenuItem_Click(object sender, EventArgs e)
        {
            CloseCurrentProject();
        }
        /// <summary>
        /// Adds one or more still images chosen by the user. It refuses when a video project
        /// already has frames; one chosen file goes through AddImage with an error message for a
        /// duplicate name, several go through AddImages, which lists duplicates at the end.
        /// </summary>
        public void AddImage_Click()
        {
            Boolean bActionSucceeded = true;
            string strError;
            string strErrorCaption;

            if (currentProject == ProjectType.PROJECT_VIDEO && ImageTree.Nodes.Count > 0)
            {
                strErrorCaption = rm.GetString("TypeErrorCaption", culture);
                strError = rm.GetString("TypeErrorText", culture);
                MessageBox.Show(strError, strErrorCaption);
                return;
            }
            // Set before the dialog, so it stays SOURCE_IMAGES even if the user cancels.
            currentSource = SourceType.SOURCE_IMAGES;

            ArrayList out_vFiles = new ArrayList();
            if (bActionSucceeded)
                bActionSucceeded = SelectImages(true, null, ref out_vFiles);
            if (bActionSucceeded)
            {
                if (out_vFiles == null)
                    bActionSucceeded = false;
                else if (out_vFiles.Count == 0)
                    bActionSucceeded = false;
            }
            // Remembers the folder of the first chosen file for the next dialog.
            if (bActionSucceeded != false)
                MySettings.SetSelDir(Path.GetDirectoryName((string)out_vFiles[0]));
            if (bActionSucceeded)
            {
                Boolean bIsDuplicate; 

                if (out_vFiles.Count == 1)
                    AddImage((string)out_vFiles[0], true, false, out bIsDuplicate);
                else
                    AddImages(out_vFiles);

                currentProject = ProjectType.PROJECT_IMAGE;
            }
            // Reached whenever the type check passes, so even a cancelled dialog marks the project
            // as changed.
            bSaveUpdate = true;
        }
        /// <summary>
        /// Imports frames from one video file. It refuses when an image project has images and
        /// whenever a video is already loaded, since a project holds at most one video. A frame
        /// count of 0 or less is treated as an unreadable file; above m_iMaxFrameCount the user is
        /// told and every Nth frame is loaded.
        /// </summary>
        public void ImportFromVideo_Click()
        {
            Boolean bActionSucceeded = true;
            string sPathToVideo = "";
            int iFrameCount = 0;
            string strError;
            string strErrorCaption;


            if (currentProject == ProjectType.PROJECT_IMAGE && ImageTree.Nodes.Count > 0)
            {
                strErrorCaption = rm.GetString("TypeErrorCaption", culture);
                strError = rm.GetString("TypeErrorText", culture);
                MessageBox.Show(strError, strErrorCaption);
                return;
            }
            else if (currentProject == ProjectType.PROJECT_VIDEO)
            {
                strErrorCaption = rm.GetString("SecondVideoErrorCapt", culture);
                strError = rm.GetString("SecondVideoErrorText", culture);
                MessageBox.Show(strError, strErrorCaption);
                return;
            }
                
            // Set before the dialog, so a cancelled choice still leaves the source as video.
            currentSource = SourceType.SOURCE_VIDEO;

            bActionSucceeded = SelectVideo(null, ref sPathToVideo);
            if (bActionSucceeded == false) return;

            iFrameCount = cbGetFrameCount(sPathToVideo);
            bActionSucceeded = (iFrameCount > 0);
            if (bActionSucceeded == false)
            {
                string strTitle = rm.GetString("error_title", culture);
                string strBadFormat = rm.GetString("BadVideoFormat", culture);
                MessageBox.Show(strBadFormat, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (bActionSucceeded != false)
                MySettings.SetSelDir(Path.GetDirectoryName(sPathToVideo));


            if (iFrameCount > m_iMaxFrameCount)
            {
                string strFrameCountTooBigCaption = rm.GetString("FrameCountTooBigCaption", culture);
                string strFrameCountTooBig = rm.GetString("FrameCountTooBig", culture);
                MessageBox.Show(strFrameCountTooBig, strFrameCountTooBigCaption);

                // Integer division gives the frame step. For example, 250 frames with the maximum
                // of 99 use a step of 2, which loads 125 frames, so the loaded count can
                // still exceed the maximum.
                LoadVideo(sPathToVideo, (iFrameCount / m_iMaxFrameCount));
            }
            else
                LoadVideo(sPathToVideo, 1);
        }

        /// <summary>
        /// Asks the cb layer to load the video with the given frame step and takes the returned
        /// count as the number of frames to add, adding one tree node and PicBox image per frame
        /// while the progress bar counts up. Only a count above 0 sets PROJECT_VIDEO and videoPath,
        /// the path SaveProject later writes. The callers here ignore the returned count.
        /// </summary>
        private int LoadVideo(string in_sPathToVideo, int in_iStepLength)
        {
            int iFrameCount;
            Boolean bActionSucceeded = true;

            iFrameCount = cbLoadVideo(in_sPathToVideo, in_iStepLength);
            bActionSucceeded = (iFrameCount > 0);
            if (bActionSucceeded)
            {
                this.cbProgressBar.Minimum = 0;
                this.cbProgressBar.Maximum = iFrameCount;

                for (int iFrame = 0; iFrame < iFrameCount; iFrame++)
                {
                    LoadFrame(iFrame);
                    cbProgressBar.Value += 1;
                }

                // A count above 0 means at least one node was added, so the last node exists; it
                // is selected and shown.
                ImageTree.SelectedNode = ImageTree.Nodes[ImageTree.Nodes.Count - 1];
                ShowImage(ImageTree.Nodes.Count - 1);

                AllDlgItemsManager();
                // Reset so the next task's progress starts from empty.
                cbProgressBar.Value = 0;
            }
            if (bActionSucceeded)
            {
                currentProject = ProjectType.PROJECT_VIDEO;
                videoPath = in_sPathToVideo;
            }

            return iFrameCount;
        }

        /// <summary>
        /// Adds frame in_iFrameNumber to PicBox and a checked tree node named after the frame
        /// number. The two null entries keep m_dImageErrorX/Y the same length as the tree, so all
        /// four lists share one index per frame.
        /// </summary>
        private void LoadFrame(int in_iFrameNumber)
        {
            PicBox.AddImage(in_iFrameNumber);
            int iNumNodes;
            System.Windows.Forms.TreeNode NewNode = new System.Windows.Forms.TreeNode("Frame " + in_iFrameNumber.ToString());

            ImageTree.Nodes.Add(NewNode);
            iNumNodes = ImageTree.GetNodeCount(false);
            ImageTree.Nodes[iNumNodes - 1].Checked = true;

            m_dImageErrorX.Add(null);
            m_dImageErrorY.Add(null);
        }

        /// <summary>
        /// Adds many files through AddImage in batch mode. Duplicate names are collected and shown
        /// together at the end instead of stopping the batch; any other failure, an exception or
        /// m_bStop ends it. StopCalibrationProcess runs even if StartCalibrationProcess failed.
        /// </summary>
        private void AddImages(ArrayList in_vImageFiles)
        {
            string strError = rm.GetString("error_title", culture);
            string strProcessName = rm.GetString("DAddImagesProcessName", culture);
            Boolean bActionSucceeded = true;
            Boolean bIsDuplicate;
            string strDuplicateFiles = "";

            if (bActionSucceeded)
                bActionSucceeded = StartCalibrationProcess(strProcessName, false);

            // PicBox is hidden and AfterSelect is detached because AddImage selects each new node,
            // which would otherwise show every image as it is added; both are restored after the
            // loop.
            PicBox.Hide();
            ImageTree.AfterSelect -= new TreeViewEventHandler(ImageTree_AfterSelect);

            if (bActionSucceeded)
            {
                cbProgressBar.Minimum = 0;
                cbProgressBar.Maximum = in_vImageFiles.Count;

                foreach (string imagefile in in_vImageFiles)
                {
                    try
                    {
                        bActionSucceeded = AddImage(imagefile, true, true, out bIsDuplicate);
                        if (bActionSucceeded == false)
                        {
                            // A duplicate is not a failure in a batch: it is noted and the loop
                            // goes on with the next file.
                            if (bIsDuplicate == true)
                            {
                                bActionSucceeded = true;
                                strDuplicateFiles = strDuplicateFiles + imagefile + Environment.NewLine;
                            }
                        }

                        cbProgressBar.Value += 1;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, strError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        bActionSucceeded = false;
                    }
                    // m_bStop is checked after each file, so a stop request takes effect between
                    // files.
                    if ((m_bStop) || (!bActionSucceeded))
                        break;
                }
            }

            StopCalibrationProcess();
            
            ImageTree.AfterSelect += new TreeViewEventHandler(ImageTree_AfterSelect);
            PicBox.Show();

            // With selection events off during the batch, the last image is selected and shown
            // here once.
            if (ImageTree.Nodes.Count != 0)
            {
                ImageTree.SelectedNode = ImageTree.Nodes[ImageTree.Nodes.Count - 1];
                ShowImage(ImageTree.Nodes.Count - 1);
            }
            if (strDuplicateFiles.Length != 0)
            {
                strDuplicateFiles = rm.GetString("DuplicatesFound", culture) + Environment.NewLine + strDuplicateFiles;
                MessageBox.Show(strDuplicateFiles, strError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Adds one image file to the cb list, PicBox and the tree. Returns true when the image was
        /// added or the user chose No to skip a missing file. Returns false on Cancel, which also
        /// closes the whole project, on a duplicate file name, and on a load failure. In batch mode
        /// a duplicate sets out_bDuplicate instead of showing a message.
        /// </summary>
        protected Boolean AddImage(string ImPath, Boolean CheckedStatus, Boolean in_bMassProcess, out Boolean out_bDuplicate)
        {
            Boolean bActionSucceeded = true;
            string strMessage;
            string strImageName;
            int iNumNodes;
            string strError = rm.GetString("error_title", culture);
            DialogResult answer;
            ArrayList out_oFiles = new ArrayList();

            strImageName = System.IO.Path.GetFileName(ImPath);
            out_bDuplicate = false;
            //Check if image exists
            if ((bActionSucceeded) && (!File.Exists(ImPath)))
            {
                strMessage = rm.GetString("ImageNoExists1", culture) + strImageName + rm.GetString("ImageNoExists2", culture);
                answer = MessageBox.Show(strMessage, strError, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);
                switch (answer)
                {
                    case DialogResult.Cancel:
                        CloseCurrentProject();
                        return false;

                    // Yes opens a single-file dialog starting at the missing file's name; the
                    // chosen file replaces ImPath, and a cancelled dialog counts as a failure.
                    case DialogResult.Yes:
                            bActionSucceeded = SelectImages(false, strImageName, ref out_oFiles);
                            if (bActionSucceeded)
                            {
                                if (out_oFiles == null)
                                    bActionSucceeded = false;

                                if (out_oFiles.Count != 1)
                                    bActionSucceeded = false;

                                if (bActionSucceeded)
                                {
                                    ImPath = (string)out_oFiles[0];
                                    strImageName = System.IO.Path.GetFileName(ImPath);
                                }
                            }
                        break;

                    // No skips the file but reports success, so a batch goes on without it.
                    case DialogResult.No:
                        return true;
                }
            }

            //Check if image name already exists
            if (bActionSucceeded)
            {
                // Duplicates are found by file name alone, so two files with the same name in
                // different folders count as the same image.
                foreach (TreeNode Node in ImageTree.Nodes)
                {
                    if (Node.Text == strImageName)
                    {
                        if (in_bMassProcess == false)
                        {
                            strMessage = strImageName + rm.GetString("ImageExistsInProject", culture);
                            MessageBox.Show(strMessage, strError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                            out_bDuplicate = true;

                        return false;
                    }
                }
            }
            if (bActionSucceeded)
            {
                // The image must be accepted by cbAddImage and then by PicBox; the second is tried
                // only if the first succeeds.
                if (cbAddImage(ImPath) == 0)
                    bActionSucceeded = false;
                if (bActionSucceeded)
                    bActionSucceeded = PicBox.AddImage(ImPath);
            }

            // On failure the cb flags are read to tell a bad size from a bad format; with neither
            // flag set no message is shown.
            if (bActionSucceeded == false)
            {
                if (cbGetBadImageSizeFlag() == 1)
                {
                    strMessage = rm.GetString("BadImageSize", culture);
                    MessageBox.Show(strMessage, strError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    bActionSucceeded = false;
                }
                if (cbGetBadImageFormatFlag() == 1)
                {
                    strMessage = rm.GetString("BadImageFormat", culture);
                    MessageBox.Show(strMessage, strError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    bActionSucceeded = false;
                }
            }

            // The node is added last and at the end of the tree, matching the positions the image
            // got in the cb list and PicBox.
            if (bActionSucceeded)
            {
                System.Windows.Forms.TreeNode NewNode = new System.Windows.Forms.TreeNode(strImageName);

                ImageTree.Nodes.Add(NewNode);
                iNumNodes = ImageTree.GetNodeCount(false);
                ImageTree.Nodes[iNumNodes - 1].Checked = CheckedStatus;
                ImageTree.SelectedNode = ImageTree.Nodes[iNumNodes - 1];

                // Null placeholders keep the error lists the same length as the tree; each image's
                // slot stays null until it is filled.
                m_dImageErrorX.Add(null);
                m_dImageErrorY.Add(null);
            }

            AllDlgItemsManager();
            return bActionSucceeded;
        }

        /// <summary>
        /// Shows an image file dialog, in multi-select mode or not, optionally starting at a given
        /// file name. On OK it returns true with every chosen path; on cancel it returns false and
        /// sets out_vFiles to null.
        /// </summary>
        private Boolean SelectImages(Boolean in_bMultiSelect, string in_sInitFileName, ref ArrayList out_vFiles)
        {
            Boolean bActionSucceeded = true;

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "All images (*.bmp,*.jpg,*.jpe,*.png,*.tiff,*.tif)|*.bmp;*.jpg;*.jpe;*.png;*.tiff;*.tif";
            dlg.FilterIndex = 1;
            dlg.Multiselect = in_bMultiSelect;
            if (in_sInitFileName != null)
            {
                dlg.FileName = in_sInitFileName;
            }
            dlg.InitialDirectory = MySettings.GetSelDir();
            


            if (dlg.ShowDialog() != DialogResult.OK)
            {
                bActionSucceeded = false;
                out_vFiles = null;
            }
            else
            {
                out_vFiles = new ArrayList();
                foreach (string file in dlg.FileNames)
                {
                    out_vFiles.Add(file);
                }
            }
            this.Refresh();//shy UI refreshing after using this dialog
            return bActionSucceeded;
        }

        /// <summary>
        /// Shows a single-file AVI dialog; on OK it returns true with the chosen path, and on
        /// cancel it returns false with an empty path.
        /// </summary>
        private Boolean SelectVideo(string in_sInitFileName, ref string out_sPath)
        {
            Boolean bActionSucceeded = true;

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "AVI video (*.avi)|*.avi";
            dlg.FilterIndex = 1;
            dlg.Multiselect = false;
            if (in_sInitFileName != null)
            {
                dlg.FileName = in_sInitFileName;
            }
            dlg.InitialDirectory = MySettings.GetSelDir();
    

            if (dlg.ShowDialog() != DialogResult.OK)
            {
                bActionSucceeded = false;
                out_sPath = "";
            }
            else
            {
                out_sPath = dlg.FileName;
            }
            this.Refresh();
            return bActionSucceeded;
        }

        /// <summary>
        /// Removes the selected image and selects its previous neighbour, or the new first node
        /// when the first image was removed; an empty tree clears the calibration text. Does
        /// nothing when no node is selected.
        /// </summary>
        public void RemoveImage_Click()
        {
            if (ImageTree.SelectedNode == null)
            {
                return;
            }

            int ActualImageIndex = ImageTree.SelectedNode.Index;

            RemoveImage(ActualImageIndex);
          
            //select next image to the removed
            if (ActualImageIndex != 0)
                ImageTree.SelectedNode = ImageTree.Nodes[ActualImageIndex - 1];
            else
            {
                if (ImageTree.Nodes.Count != 0)
                {
                    ImageTree.SelectedNode = ImageTree.Nodes[0];
                }
            }
            ObjDetectPage.Refresh();
            ReprojectPage.Refresh();
            if (ImageTree.Nodes.Count == 0)
            {
                ClearCalibrationText();
            }
            bSaveUpdate = true;
        }

        /// <summary>
        /// Removes one image from all four lists at the same index, so the images after it all
        /// shift down by one and stay aligned. An index past the end of the tree is ignored.
        /// </summary>
        protected void RemoveImage(int ImageId)
        {
            if (ImageId >= ImageTree.Nodes.Count)
                return;

            // The cb list is changed first, before the PicBox, error lists and tree entries at the
            // same index.
            cbRemoveImage(ImageId);

            if (ImageTree.Nodes[ImageId] == null)
                return;

            PicBox.RemoveImage(ImageId);
            m_dImageErrorX.RemoveAt(ImageId);
            m_dImageErrorY.RemoveAt(ImageId);
            ImageTree.Nodes.Remove(ImageTree.Nodes[ImageId]);
            AllDlgItemsManager();
        }

        /// <summary>
        /// Empties all four lists with painting and selection events turned off. It walks from the
        /// last index down so that each index stays valid as the lists shrink; going upward would
        /// shift later images under the loop.
        /// </summary>
        protected void RemoveAllImages()
        {
            SetPaintMode(false);
            PicBox.Hide();
            ImageTree.AfterSelect -= new TreeViewEventHandler(ImageTree_AfterSelect);
            for (int i = ImageTree.Nodes.Count - 1; i >= 0; i--)
            {
                cbRemoveImage(i);
                PicBox.RemoveImage(i);
                m_dImageErrorX.RemoveAt(i);
                m_dImageErrorY.RemoveAt(i);
            }
            // The tree is cleared in one step after the loop, while the other lists were emptied
            // one entry at a time.
            ImageTree.Nodes.Clear();
            ImageTree.AfterSelect += new TreeViewEventHandler(ImageTree_AfterSelect);
            PicBox.Show();
            SetPaintMode(true);
            AllDlgItemsManager();
        }

        /// <summary>
        /// Raised for every change of a node's Checked value, including those made by CheckAll,
        /// UnCheckAll and DetectImage; it copies the state to PicBox and recolours the node.
        /// </summary>
        private void ImageTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            PicBox.SetImageStatus(e.Node.Index, e.Node.Checked);
            UpdateTreeNodeColor(e.Node);
            AllDlgItemsManager();
        }
        /// <summary>
        /// A checked node whose cb image status is 1 takes m_DetectedColor. Any other node keeps
        /// m_UndetectedColor if it already has it and otherwise gets m_NeverTryDetect, so
        /// unchecking a detected image changes it to m_NeverTryDetect.
        /// </summary>
        private void UpdateTreeNodeColor(TreeNode in_Node)
        {
            if ((in_Node.Checked) && (cbGetImageStatus(in_Node.Index) == 1))
            {
                in_Node.ForeColor = m_DetectedColor;
            }
            else
            {
                if (in_Node.ForeColor != m_UndetectedColor)
                    in_Node.ForeColor = m_NeverTryDetect;
            }
        }
        private void ImageTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (ImageTree.SelectedNode != null)
                ShowImage(e.Node.Index);
        }
        private void CheckAllMenu_Click(object sender, EventArgs e)
        {
            CheckAll();
        }

        private void UnCheckAllMenu_Click(object sender, EventArgs e)
        {
            UnCheckAll();
        }

        /// <summary>
        /// Each assignment raises AfterCheck, so PicBox and node colours update one node at a time.
        /// </summary>
        public void CheckAll()
        {
            foreach (TreeNode Node in ImageTree.Nodes)
                Node.Checked = true;
        }
        public void UnCheckAll()
        {
            foreach (TreeNode Node in ImageTree.Nodes)
                Node.Checked = false;
        }

        /// <summary>
        /// Counts checked nodes only, whatever their cb image status.
        /// </summary>
        protected int GetCheckedImageCount()
        {
            int ImagesNum = 0;
            for (int i = 0; i < ImageTree.Nodes.Count; i++)
                if (ImageTree.Nodes[i].Checked) ImagesNum++;
            return ImagesNum;
        }

        private void AddImageMenu_Click(object sender, EventArgs e)
        {
            AddImage_Click();
        }

        private void ImportFromVideoMenu_Click(object sender, EventArgs e)
        {
            ImportFromVideo_Click();
        }

        private void RemoveImageMenu_Click(object sender, EventArgs e)
        {
            RemoveImage_Click();
        }

        private void RemoveAllImagesMenu_Click(object sender, EventArgs e)
        {
            string strQuestion = rm.GetString("SaveProjectQuestionTitle", culture);
            string strText = rm.GetString("RemoveAllImagesQuestion", culture);
            DialogResult answer = MessageBox.Show(strText, strQuestion, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
            if (answer == DialogResult.No) return;
            RemoveAllImages();
            bSaveUpdate = true;
        }

        /// <summary>
        /// Counts nodes that are checked and have cb image status 1, the same test GetImagesID
        /// uses, so this count is the number of slots GetImagesID writes.
        /// </summary>
        protected int GetSelectedImageCount()
        {
            int ImagesNum = 0;
            for (int i = 0; i < ImageTree.Nodes.Count; i++)
                if ((cbGetImageStatus(i) == 1) && (ImageTree.Nodes[i].Checked))
                    ImagesNum++;
            return ImagesNum;
        }
        /// <summary>
        /// Writes the tree indices of checked images with status 1 in tree order; ImagesID needs at
        /// least GetSelectedImageCount() slots.
        /// </summary>
        public void GetImagesID(int[] ImagesID)
        {
            int ImagesNum = 0;
            for (int i = 0; i < ImageTree.Nodes.Count; i++)
            {
                if ((cbGetImageStatus(i) == 1) && (ImageTree.Nodes[i].Checked))
                {
                    ImagesID[ImagesNum] = i;
                    ImagesNum++;
                }
            }
        }
        /// <summary>
        /// Turns a tree index into the image's rank among images with status 1, checked or not. For
        /// statuses 1,0,1,1 and index 3 the loop counts indices 0 and 2 and gives 2. Returns false,
        /// with ImageId 0, when the image's own status is 0.
        /// </summary>
        public bool GetImageID(int ImageIndex, out int ImageId)
        {
            ImageId = 0;
            if (cbGetImageStatus(ImageIndex) == 0)
                return false;

            for (int ImageCount = 0; ImageCount < ImageTree.Nodes.Count; ImageCount++)
            {
                if (ImageIndex == ImageCount)
                    break;

                if (cbGetImageStatus(ImageCount) == 1)
                    ImageId++;
            }
            return true;
        }

        /// <summary>
        /// Switches to the detection tab before detecting, so the result appears there.
        /// </summary>
        private void DetectImageMenu_Click(object sender, EventArgs e)
        {
            cbTabCtrl.SelectedTab = ObjDetectPage;
            if (ImageTree.SelectedNode != null)
            {
                DetectImage(ImageTree.SelectedNode);
            }
        }

        /// <summary>
        /// Runs detection on one image with the chosen method and resizing. On success it checks
        /// the node, paints it detected and sends each found board's points to PicBox. On failure
        /// it unchecks the node and paints it undetected only if the image status is 0; any other
        /// outcome leaves the node as it was.
        /// </summary>
        public void DetectImage(TreeNode ImageNode)
        {
            int ImageIndex = -1;
            int iPoints;
            int iRes;
            int Method = GetDetectMethodIndex();
            int resizing = GetDetectResizing();
            string strError = rm.GetString("error_title", culture);
            int[] CheckedImg;
            int[] aPointCounts;
            int[] aImageWidth;
            int[] aImageHeight;
            double[] X;
            double[] Y;

            // These board 0 values are replaced per board in the loop below before they are used.
            int BoardWidth = cbGetBoardWidth(0);
            int BoardHeight = cbGetBoardHeight(0);

            // The wait cursor is set after the method check, so returning here leaves the cursor
            // as it was.
            if (Method == -1)
                return;
            this.Cursor = Cursors.WaitCursor;

            if (ImageNode != null)
            {
                ImageIndex = ImageNode.Index;

                Int32 BoardCount = cbGetBoardCount();
                Int32[] pDetectionMask = new Int32[BoardCount];

                int resID = -1;
                try
                {
                    // An exception is shown as a message and leaves resID at -1, which falls
                    // through to the status check below.
                    resID = cbObjectDetect(ImageIndex, Method, resizing, pDetectionMask);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, strError, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                if (resID == 1)
                {
                    // Setting Checked raises AfterCheck, which calls UpdateTreeNodeColor for this
                    // node.
                    ImageNode.ForeColor = m_DetectedColor;
                    ImageNode.Checked = true;

                    CheckedImg = new Int32[1];
                    CheckedImg[0] = ImageIndex;
                    aPointCounts = new Int32[1];
                    aImageWidth = new Int32[1];
                    aImageHeight = new Int32[1];

                    for (Int32 iCurrentBoard = 0; iCurrentBoard < BoardCount; iCurrentBoard++)
                    {
                        // Only boards marked 1 in pDetectionMask are read and drawn.
                        if (pDetectionMask[iCurrentBoard] == 1)
                        {
                            BoardWidth = cbGetBoardWidth(iCurrentBoard);
                            BoardHeight = cbGetBoardHeight(iCurrentBoard);

                            iPoints = (BoardWidth - 1) * (BoardHeight - 1);

                            X = new double[iPoints];
                            Y = new double[iPoints];

                            // Reads back one image's points for this board, with one slot per
                            // inner corner. No found-flag buffer is needed: the board is known to
                            // be found.
                            iRes = cbGetDetectionInfo(1, iCurrentBoard, CheckedImg, aPointCounts, aImageWidth, aImageHeight, X, Y, null);
                            if (iRes == 1)
                            {
                                PicBox.CurrentBoard = iCurrentBoard;
                                // PointAlign gets the board's inner-corner count per row.
                                PicBox.PointAlign = cbGetBoardWidth(iCurrentBoard) - 1;
                                PicBox.SetDetectedPoints(X, Y, ImageIndex, iCurrentBoard);
                                PicBox.Refresh();
                            }
                        }
                    }
                }
                else if (cbGetImageStatus(ImageIndex) == 0)
                {
                    ImageNode.ForeColor = m_UndetectedColor;
                    ImageNode.Checked = false;
                }
            }
            this.Cursor = Cursors.Default;
            AllDlgItemsManager();
        }

        /// <summary>
        /// Starts DetectAllImagesProcess on a background thread at the lowest priority, after
        /// StartCalibrationProcess succeeds. Being a background thread, it does not keep the
        /// process alive when the program exits.
        /// </summary>
        private void DetectAllImages()
        {
            string strProcessName = rm.GetString("DetectingProcessName", culture);
            Boolean bActionSucceeded = StartCalibrationProcess(strProcessName, true);
            if (bActionSucceeded)
            {         
                Thread th = new Thread(this.DetectAllImagesProcess);
                th.Priority = ThreadPriority.Lowest;
                th.IsBackground = true;
                th.Name = "DetectingImages";
                th.Start();
            }
        }
	}
}
