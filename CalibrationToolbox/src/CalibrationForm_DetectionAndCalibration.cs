/*
 * Handles corner detection over the image list, the board-geometry and pattern-type menus, form
 * start-up and shutdown, toolbar dispatch, control enabling, zoom and pan, and camera calibration.
 * DetectAllImagesProcess walks ImageTree and marshals each detection onto the window's thread with
 * Invoke. RunCalibration gathers per-image, per-board corner coordinates through the cb* calls
 * into flat arrays, passes them to cbCalibrate, and stores the results in CalibProj and in the
 * per-image error tables. AllDlgItemsManager is called after most state changes to recompute which
 * controls are enabled. It reads the shared flags m_bActiveProcess and m_bProjectActive, the image
 * counts, the zoom state and the calibration status. Many handlers also set bSaveUpdate to mark
 * the project as changed.
 */
#region Using directives

using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Resources;

#endregion

namespace CalibrationToolbox
{
	/// <summary>
	/// Main window of the calibration toolbox.
	/// </summary>

	public partial class CalibrationForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Window changes go through Invoke so that this pass can be driven from another thread.
        /// The pass ends early when m_bStop is set or after the first image whose detection throws.
        /// Every exit path ends with StopCalibrationProcess and shows the first image.
        /// </summary>
        private void DetectAllImagesProcess() 	// Поиск углов на всех изображениях. 
        {             
            string error_caption = rm.GetString("error_title", culture);
            string message;
            bool all_ok = true;
            
            // If switching to the detection tab fails, the exception is swallowed and detection
            // still goes ahead.
            try
            {
		        this.Invoke((MethodInvoker)delegate { cbTabCtrl.SelectedTab = ObjDetectPage; });
            }
            catch(Exception)
            {
            }
            cbProgressBar.Minimum = 0;
            // The bar's Maximum equals the node count, and each image sets Value to Index + 1.
            // With 5 images the bar reads 1, 2, 3, 4, 5 and is full after the last one.
            cbProgressBar.Maximum = ImageTree.Nodes.Count;
            foreach(TreeNode node in ImageTree.Nodes)
	        {
	            // The stop flag is checked only between images, so a stop request lets the current
	            // image finish first.
	            if ((m_bStop == true) || (all_ok == false))
	            {
	                break;
	            }
                else
	            {
	                try
		            {
		                // Point drawing is turned off while an image is detected and turned back
		                // on afterwards. It is also turned on after the loop, in case an exception
		                // skipped the reset. The window is changed on its own thread only.
		                this.Invoke((MethodInvoker)delegate
		                {
		                SetDrawPointsMode(false);
			            ImageTree.SelectedNode = node;
			            // An exception thrown inside the delegate comes back out of Invoke and
			            // lands in the catch below.
			            DetectImage(node);			            
			            cbProgressBar.Value = node.Index + 1;
						SetDrawPointsMode(true);
		                });
		            }
		            catch(Exception e)
		            {
		                message = e.Message;
			            MessageBox.Show(message, error_caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			            // Clearing all_ok makes the next loop check break out, so the remaining
			            // images are not detected.
			            all_ok = false;
		            }
	            }
	        }
	        SetDrawPointsMode(true);
	        try
	        {
	            this.Invoke((MethodInvoker)delegate
	            {
		        StopCalibrationProcess();
	            // With no images, Nodes[0] throws after StopCalibrationProcess has already run,
	            // and the empty catch swallows it.
	            ImageTree.SelectedNode = ImageTree.Nodes[0];
                ShowImage(0);
	            });
	        }
	        catch (Exception)
	        {
	        }
 		} // DetectAllImagesProcess()

        /// <summary>
        /// Returns the first index where the arrays differ, or -1 when every element matches.
        /// Arrays of different length also give -1, the same answer as equal arrays. Example: {5,7}
        /// against {5,8} gives 1.
        /// </summary>
        private int Find_Difference(int[] array1, int[] array2) // Поиск несовпадающего элемента в массивах. Если массивы совпадают, то -1.
        {
	        if (array1.Length != array2.Length)
	        {
		        return -1;
	        }
	        for (int i = 0; i < array1.Length; i++)
	        {
		        if (array1[i] != array2[i])
		        {
			        return i;
		        }
	        }
	        return -1;

        } // Find_Difference()	
        
        /// <summary>
        /// Reads every board's width and height, lets the user edit them, and passes the new sizes
        /// to cbSetBoardSize. If any size changed, the detection and reprojection data already
        /// drawn for the images is cleared.
        /// </summary>
        private void ObjSizeMenu_Click(
	        object sender, 
	        System.EventArgs e)		// изменение размеров сетки
        {
	        string error_caption = rm.GetString("error_title", culture);
	        BoardSize dlg = new BoardSize(culture);
	        int[] BW, BH;
	        int board_count;        
	        
	        board_count = cbGetBoardCount();
	        
	        BW = new int[board_count];
	        BH = new int[board_count];
	        
	        dlg.BoardsList.Items.Clear();
	        for (int i = 0; i < board_count; i++)
	        {	
	        	dlg.BoardsList.Items.Add((i+1).ToString());
	        	BW[i] = cbGetBoardWidth(i);
	        	BH[i] = cbGetBoardHeight(i);	        	
	        }
	        // The dialog gets clones, so BW and BH keep the old sizes that Find_Difference
	        // compares against after the dialog closes.
	        dlg.Init((int[])BW.Clone(), (int[])BH.Clone());
	        dlg.BoardsList.SelectedIndex = 0;
	        if (dlg.ShowDialog(this) == DialogResult.OK)	
	        {		
	            // A result of 0 means the sizes were rejected. The handler then returns before
	            // marking the project changed or resetting any image data.
	            if (cbSetBoardSize(board_count, dlg.m_iBoardWidth, dlg.m_iBoardHeight) == 0)
		        {
		            string message = rm.GetString("BadBoardSize", culture);
			        MessageBox.Show(message, error_caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			        return;
		        }
		        bSaveUpdate = true;
		        // Both results being -1 means no board changed size, and the existing detection
		        // data is kept.
		        int resInd_w = Find_Difference(BW, dlg.m_iBoardWidth);
		        int resInd_h = Find_Difference(BH, dlg.m_iBoardHeight);
		        if (resInd_w >= 0 || resInd_h >= 0)
		        {
			        if (ImageTree != null)
			        {
				        foreach (TreeNode node in ImageTree.Nodes)
				        {	
					        node.ForeColor = m_NeverTryDetect;
					        
					        // The detection data of every board whose size changed is reset on
					        // every image, as the module does. Every node is also marked as never
					        // detected.
					        for (int j = 0; j < board_count; j++)
					            if (BW[j] != dlg.m_iBoardWidth[j] || BH[j] != dlg.m_iBoardHeight[j])
					                PicBox.SetDetectedPoints(null, null, node.Index, j);
					        
					        // Reprojection points no longer match the board geometry, so they are
					        // cleared for every image whenever any board changes size.
					        PicBox.SetReprojPoints(null, null, node.Index);
				        }
				        PicBox.Refresh();
			        }
		        }
                // Runs after every OK, whether or not a size changed.
                AllDlgItemsManager();
	        } // if (dlg.ShowDialog(this) == DialogResult.OK)
        } // ObjSizeMenu_Click()

        /// <summary>
        /// Lets the user edit each board's field size and passes the new sizes to cbSetFieldSize.
        /// Unlike a board-size change, this does not reset any detection data. After OK, the
        /// project is marked changed whatever cbSetFieldSize returned.
        /// </summary>
        private void FieldSizeMenu_Click(
	        object sender, 
	        System.EventArgs e) 	// изменение размеров ячейки сетки
        {
	        string error_caption = rm.GetString("error_title", culture);
	        int board_count;
	        double[] old_fieldsizes;

	        FieldSize dlg = new FieldSize(culture);
	        
	        board_count = cbGetBoardCount();
	        dlg.BoardsList.Items.Clear();
	        
	        old_fieldsizes = new double[board_count];
	        for (int i = 0; i < board_count; i++)
	        {
	        	dlg.BoardsList.Items.Add((i+1).ToString());
	        	old_fieldsizes[i] = cbGetFieldSize(i);
	        }
	        dlg.SetFieldSizes(old_fieldsizes);
	        dlg.BoardsList.SelectedIndex = 0;
	        // The dialog's current value is preloaded with board 1's size to match SelectedIndex
	        // 0. This needs at least one board, because with zero boards old_fieldsizes[0] is out
	        // of range.
	        dlg.m_dFieldSizeValue = old_fieldsizes[0];
	        if (dlg.ShowDialog(this) == DialogResult.OK)	
	        {		
	            if (cbSetFieldSize(board_count, dlg.m_dFieldSizes) == 0)
		        {
			        string message = rm.GetString("BadFieldFormat", culture);
			        MessageBox.Show(message, error_caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		        }
		        bSaveUpdate = true;
	        } // if (dlg.ShowDialog(this) == DialogResult.OK)
        } // FieldSizeMenu_Click()
        
        /// <summary>
        /// This handler and the two below make the detection-method items behave like radio
        /// buttons. Clicking the checked item does nothing, and clicking another item checks it and
        /// clears the other three.
        /// </summary>
        private void SqrDetMenu_Click(
	        object sender, 
	        System.EventArgs e) 	// выбор метода поиска однотонных квадратов
        {
	        if (SqrDetMenu.Checked == false)
	        {
		        SqrDetMenu.Checked = true;
		        HolesDetMenu.Checked = false;
		        OpenCVDetMenu.Checked = false;
		        CombDetMenu.Checked = false;
	        }
        } // SqrDetMenu_Click

        private void HolesDetMenu_Click(
	        object sender, 
	        System.EventArgs e) 	// выбор метода поиска шахматного поля
        {
	        if (HolesDetMenu.Checked == false)
	        {
		        SqrDetMenu.Checked = false;
		        HolesDetMenu.Checked = true;
		        OpenCVDetMenu.Checked = false;
		        CombDetMenu.Checked = false;
	        }
        } // HolesDetMenu_Click

        private void OpenCVDetMenu_Click(
	        object sender, 
	        System.EventArgs e) 	// выбор метода поиска с помощью OpenCV
        {
	        if (OpenCVDetMenu.Checked == false)
	        {
		        SqrDetMenu.Checked = false;
		        HolesDetMenu.Checked = false;
		        OpenCVDetMenu.Checked = true;
		        CombDetMenu.Checked = false;
	        }
        } // OpenCVDetMenu_Click
        
        /// <summary>
        /// Maps the checked menu item to the detection method code. The first checked item in this
        /// order wins, and -1 is returned when none is checked.
        /// </summary>
        protected int GetDetectMethodIndex()	// метод поиска углов
        {
	        if (SqrDetMenu.Checked == true)
	        {
		        return (int)ObjDetectionMethod.SQUARE_METHOD;
	        }
	        if (HolesDetMenu.Checked == true)
	        {
		        return (int)ObjDetectionMethod.HOLES_METHOD;
	        }
	        if (OpenCVDetMenu.Checked == true)
	        {
		        return (int)ObjDetectionMethod.OPENCV_NATIVE;
	        }
	        if (CombDetMenu.Checked == true)
	        {
		        return (int)ObjDetectionMethod.COMBINATED_METHOD;
	        }
	        return -1;
        } // GetDetectMethodIndex()
        
        /// <summary>
        /// Maps the checked resizing item to its code in the same first-match order. Returns -1
        /// when no resizing item is checked.
        /// </summary>
        protected int GetDetectResizing()	// вид масштабирования углов
        {
	        if (NeverResizeMenu.Checked == true)
	        {
		        return (int)ObjDetectionResizing.RESIZE_NEVER;
	        }
	        if (AlwaysResizeMenu.Checked == true)
	        {
		        return (int)ObjDetectionResizing.RESIZE_ALWAYS;
	        }
	        if (IffailureResizeMenu.Checked == true)
	        {
		        return (int)ObjDetectionResizing.RESIZE_IFFAILURE;
	        }	        
	        return -1;
        } // GetDetectResizing()
        
        /// <summary>
        /// Maps the checked pattern item to its CalibType code in first-match order, or returns -1
        /// when none is checked. RunCalibration stores this value in m_iSelCalibType[0].
        /// </summary>
        protected int GetCbTypeIndex()	// вид шаблона шахматного поля
        {
        	if (NativeCbTypeMenu.Checked == true)
	        {
		        return (int)CalibType.NATIVE_TYPE;
	        }
	        if (ModifCbTypeMenu.Checked == true)
	        {
		        return (int)CalibType.MODIFIED_TYPE;
	        }
	        if (NewCbTypeMenu.Checked == true)
	        {
		        return (int)CalibType.NEW_TYPE;
	        }
	        return -1;
        } // GetCbTypeIndex()
        
        /// <summary>
        /// This handler and the next behave like radio buttons for the pattern-type items, and
        /// clicking the already checked item changes nothing.
        /// </summary>
        private void NativeCbTypeMenu_Click(
	        object sender, 
	        System.EventArgs e) 	// выбор обычного шахматного поля
        {
	        if (NativeCbTypeMenu.Checked == false)
	        {
		        NativeCbTypeMenu.Checked = true;
		        ModifCbTypeMenu.Checked = false;
		        NewCbTypeMenu.Checked = false;
	        }
        } // NativeCbTypeMenu_Click

        private void ModifCbTypeMenu_Click(
	        object sender, 
	        System.EventArgs e) 	// выбор трансформированного шахматного поля
        {
	        if (ModifCbTypeMenu.Checked == false)
	        {
		        NativeCbTypeMenu.Checked = false;
		        ModifCbTypeMenu.Checked = true;
		        NewCbTypeMenu.Checked = false;
	        }
        } // ModifCbTypeMenu_Click
              
        private void DetectAllMenu_Click(
	        object sender, 
	        System.EventArgs e) 	// поиск шахматных полей на всех изображениях
        {
	        DetectAllImages();	        
        }	

		/// <summary>
		/// Sets up the form's start state. It builds the two result columns, marks the project
		/// inactive, ticks the language item that matches the culture, and defaults to the combined
		/// detection method and the new pattern type.
		/// </summary>
		private void CalibrationForm_Load(object sender, System.EventArgs e)
		{
			if (MySettings.GetFirstStart() == true)
			{
				cbTabCtrl.SelectedTab = HelperTab;
			}
			
			bSaveUpdate = false;
			
			ResultsList.Items.Clear();
			ResultsList.Columns.Clear();
			ColumnHeader c = new ColumnHeader();
			c.Text = rm.GetString("ParameterColText", culture); 
			c.Width = 130;
			ResultsList.Columns.Add(c);
			c = new ColumnHeader();
			c.Text = rm.GetString("ValueColText", culture);
			c.Width = 500;
			ResultsList.Columns.Add(c);
			// The project is marked inactive before AllDlgItemsManager runs, so that call disables
			// the project controls, unless m_bActiveProcess is already set.
			m_bProjectActive = false;
			
			AllDlgItemsManager();
			ClearCalibrationText();
			UpdateResourceLanguage();
			// Only en-US and ru-RU change the language ticks. Any other culture name leaves both
			// items as they were.
			switch(culture.Name)
            {
	            case "en-US":
		            EnglishMenu.Checked = true;
		            RussianMenu.Checked = false;
                    break;
                case "ru-RU":
		            EnglishMenu.Checked = false;
		            RussianMenu.Checked = true;
		            break;
		    }
            PicBox.SetCulture(culture);
            
            SqrDetMenu.Checked = false;
            HolesDetMenu.Checked = false;
            OpenCVDetMenu.Checked = false;
            CombDetMenu.Checked = true;
            
            NativeCbTypeMenu.Checked = false;
            ModifCbTypeMenu.Checked = false;
            NewCbTypeMenu.Checked = true;
            
            m_bStop = false;
            StopButton.Visible = false;
		} //CalibrationForm_Load()
		
		private void ExitMenu_Click(object sender, System.EventArgs e)
		{
			ExitCalibration();			
		} //ExitMenu_Click()
		
		/// <summary>
		/// The application exits only when CloseCurrentProject returns true. A false result keeps
		/// the program running.
		/// </summary>
		public void ExitCalibration()
		{
			if (CloseCurrentProject() == true)
			{
				Application.Exit();
			}
		} //ExitCalibration()

		/// <summary>
		/// Cancels the window close when CloseCurrentProject returns false.
		/// </summary>
		private void CalibrationForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (CloseCurrentProject() == false)
			{
				e.Cancel = true;
			}
		} //CalibrationForm_Closing()

		/// <summary>
		/// The case labels are positions in ImagesToolbar.Buttons. Positions 3, 6, 8, 11 and 13
		/// fall into no case and do nothing. Inserting or reordering buttons shifts these positions
		/// and changes which action each button runs.
		/// </summary>
		private void ImagesToolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			int button_id;
			button_id = ImagesToolbar.Buttons.IndexOf(e.Button);
			switch (button_id)
			{
				case 0:	// New project
				    NewProject();
					break;
				case 1:	// Open project
				    OpenProject();
					break;
				case 2:	//  Save project
				    SaveProject(false);
				    break;
				case 4:	// Add image(s) from files
				    AddImage_Click();
					break;
				case 5:	// Remove selected image(s)
				    RemoveImage_Click();
					break;
				case 7:	// Add image(s) from AVI
				    ImportFromVideo_Click();
					break;				    
				case 9:	// Detect grid
					// The detection tab is shown first. Detection then runs only when an image
					// node is selected.
					cbTabCtrl.SelectedTab = ObjDetectPage;
					if (ImageTree.SelectedNode != null)
					{
						DetectImage(ImageTree.SelectedNode);
					}
					break;
				case 10: // Detect all grids
				    DetectAllImages();
					break;
				case 12: // Calibrate
				    RunCalibration();
					break;
				case 14: // Zoom In
					ZoomIn();
					break;
				case 15: // Zoom Out
				    ZoomOut();
					break;
				case 16: // Fit
					FitImage();
					break;
			} //switch (button_id)
		} // ImagesToolbar_ButtonClick()
		
		/// <summary>
		/// Recomputes the Enabled state of menus and buttons from the project flag, the image
		/// count, the checked and selected counts, the zoom state, the stored results and the
		/// calibration status. Nothing changes while m_bActiveProcess is set.
		/// </summary>
		protected void AllDlgItemsManager()
		{
			// The counts are read before the active-process check, so they are fetched even when
			// the method returns early.
			int SelImCount = GetSelectedImageCount();
			int CheckedImCount = GetCheckedImageCount();
			
			if (m_bActiveProcess == true)
			{
			    return;
			}
			else if (m_bProjectActive == false)
			{
                SaveProjectMenu.Enabled = false;
                CloseProjectMenu.Enabled = false;
    			SaveAsMenu.Enabled = false;
                SaveProjectBut.Enabled = false;
                CheckAllMenu.Enabled = false;
                UnCheckAllMenu.Enabled = false;
                
                AddImageBut.Enabled = false;
    			AddImageMenu.Enabled = false;
    			ImportFromVideoBut.Enabled = false;
    			RemoveImageMenu.Enabled = false;
    			RemoveImageBut.Enabled = false;
    			RemoveAllImagesMenu.Enabled = false;
                ImportFromVideoMenu.Enabled = false;
    			
                ObjSizeMenu.Enabled = false;
                
    			DetectImageMenu.Enabled = false;
    			DetectButton.Enabled = false;
    			DetectAllMenu.Enabled = false;
    			DetectAllButton.Enabled = false;
    			
                FieldSizeMenu.Enabled = false;

                CalibrationMenu.Enabled = false;
    			CalibrateBut.Enabled = false;
    			
    			ZhangExportMenu.Enabled = false;
    			WH_ExportMenu.Enabled = false;
    			
                ExportExtrinsicParsMenu.Enabled = false;
                ExportExtrinsicPars_II_Menu.Enabled = false;
    			ExportIntrinsicDistortMenu.Enabled = false;
                ExportTransitionParsMenu.Enabled = false;
    			ExportIntrinsicParsMenu.Enabled = false;
    			ExportCovariationMenu.Enabled = false;
    			ExportSpecialMenu.Enabled = false;
                ExportMenu.Enabled = false;

                UndistortSelImItem.Enabled = false;
    			
                // состояние кнопок масштабирования изображения
                ZoomInButton.Enabled = false;
                ZoomOutButton.Enabled = false;
                FitButton.Enabled = false;
            }
            else
            {
                SaveProjectMenu.Enabled = true;
                CloseProjectMenu.Enabled = true;
    			SaveAsMenu.Enabled = true;
                SaveProjectBut.Enabled = true;

    			AddImageBut.Enabled = true;
    			AddImageMenu.Enabled = true;
    			ImportFromVideoBut.Enabled = true;
    			ImportFromVideoMenu.Enabled = true;
    			
                ObjSizeMenu.Enabled = true;
                
    			FieldSizeMenu.Enabled = true;
			    if (ImageTree.Nodes.Count > 0)
                {
        			RemoveImageMenu.Enabled = true;
     			    RemoveImageBut.Enabled = true;
				    RemoveAllImagesMenu.Enabled = true;
    			    
        			DetectImageMenu.Enabled = true;
    			    DetectButton.Enabled = true;
    			    DetectAllMenu.Enabled = true;
    			    DetectAllButton.Enabled = true;

    			    ZoomInButton.Enabled = true;
                    ZoomOutButton.Enabled = true;
                    FitButton.Enabled = true;
                    
                    if (CalibProj.GetResultsCount() > 0)
					{
						UndistortSelImItem.Enabled = true;
					}
					else
					{
						UndistortSelImItem.Enabled = false;
					}
                    
                    // These three tests cover none, all, and some images checked. Example: with 3
                    // of 5 checked, only the third test matches and both items are enabled.
                    if (CheckedImCount == 0)
                    {
	                    UnCheckAllMenu.Enabled = false;
                        CheckAllMenu.Enabled = true;
                    }
                    if (CheckedImCount == ImageTree.Nodes.Count)
                    {
	                    UnCheckAllMenu.Enabled = true;
                        CheckAllMenu.Enabled = false;
                    }
                    if ((CheckedImCount > 0) && (CheckedImCount < ImageTree.Nodes.Count))
                    {
	                    UnCheckAllMenu.Enabled = true;
                        CheckAllMenu.Enabled = true;
                    }
                    
                    // The picture box's zoom limits override the enabling above. At maximum zoom
                    // Zoom In is disabled, at minimum zoom Zoom Out is disabled, and when the
                    // image already fits Fit is disabled.
                    if (PicBox.IsFit() == true)
			        {
				       FitButton.Enabled = false;
			        }
			        else
			        {
				       FitButton.Enabled = true;
			        }
			        if (PicBox.IsMinZoom() == true)
			        {
				       ZoomOutButton.Enabled = false;
			        }
			        else
			        {
				       ZoomOutButton.Enabled = true;
			        }
			        if (PicBox.IsMaxZoom() == true)
			        {
				       ZoomInButton.Enabled = false;
			        }
			        else
			        {
				       ZoomInButton.Enabled = true;
			        }

                }
                else
                {
	    			RemoveImageMenu.Enabled = false;
	    			RemoveImageBut.Enabled = false;
					RemoveAllImagesMenu.Enabled = false;

	    			DetectImageMenu.Enabled = false;
				    DetectButton.Enabled = false;
				    DetectAllMenu.Enabled = false;
				    DetectAllButton.Enabled = false;
					
					UndistortSelImItem.Enabled = false;
					
					UnCheckAllMenu.Enabled = false;
                    CheckAllMenu.Enabled = false;
                    
                    ZoomOutButton.Enabled = false;
                    ZoomInButton.Enabled = false;
                    FitButton.Enabled = false;
                }                
    			
                // Calibration needs at least two selected images, the same limit RunCalibration
                // checks.
                if (SelImCount >= 2)
			    {    			
				    CalibrateBut.Enabled = true;
				    CalibrationMenu.Enabled = true;
			    }
			    else
			    {
				    CalibrateBut.Enabled = false;
				    CalibrationMenu.Enabled = false;
			    }
			
			    if (SelImCount > 0)
			    {    			
				    ExportMenu.Enabled = true;
				    ZhangExportMenu.Enabled = true;
				    WH_ExportMenu.Enabled = true;
			    }
			    else
			    {
				    ExportMenu.Enabled = false;
				    ZhangExportMenu.Enabled = false;
				    WH_ExportMenu.Enabled = false;
			    }
			    
    			// The parameter exports are enabled only when cbGetCalibrationStatus returns 1.
    			if(cbGetCalibrationStatus() == 1)
    			{
				    ExportExtrinsicParsMenu.Enabled = true;
				    ExportExtrinsicPars_II_Menu.Enabled = true;
				    ExportIntrinsicDistortMenu.Enabled = true;
				    ExportTransitionParsMenu.Enabled = true;
				    ExportIntrinsicParsMenu.Enabled = true;
				    ExportCovariationMenu.Enabled = true;
				    ExportSpecialMenu.Enabled = true;
			    }
			    else
			    {
    				ExportExtrinsicParsMenu.Enabled = false;
    				ExportExtrinsicPars_II_Menu.Enabled = false;
				    ExportIntrinsicDistortMenu.Enabled = false;
				    ExportTransitionParsMenu.Enabled = false;
				    ExportIntrinsicParsMenu.Enabled = false;
				    ExportCovariationMenu.Enabled = false;
				    ExportSpecialMenu.Enabled = false;
    			}	
            }
            // Runs for both the active and inactive project branches, after all other settings. On
            // tabs 1 and 4 it turns the three zoom buttons off whatever was decided above.
            int tabindex = cbTabCtrl.SelectedIndex;
            if (tabindex == 1 || tabindex == 4)
            {
	            ZoomOutButton.Enabled = false;
				ZoomInButton.Enabled = false;
				FitButton.Enabled = false;
            }
		} // AllDlgItemsManager()

        /// <summary>
        /// Keeps the picture box 4 pixels smaller than the selected tab page in each direction,
        /// then refreshes the zoom buttons.
        /// </summary>
        private void CalibrationForm_Resize(object sender, System.EventArgs e)
        {
	        PicBox.Size = new Size(cbTabCtrl.SelectedTab.Width - 4, cbTabCtrl.SelectedTab.Height - 4);	        
	        AllDlgItemsManager();
        }

        /// <summary>
        /// With images loaded, a wheel turn only enables Fit. The zoom itself is not changed here.
        /// </summary>
        private void Form_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
	        if (ImageTree.Nodes.Count == 0)			// если нет открытых изображений, то ничего не делаем 
	        {
		        return;
	        }
	        FitButton.Enabled = true;
        }
        
        /// <summary>
        /// Each zoom action is followed by AllDlgItemsManager so the buttons reflect the new zoom
        /// limits.
        /// </summary>
        private void ZoomIn()
		{
			PicBox.ZoomIn();
			AllDlgItemsManager();
		} // ZoomIn()
		
		private void ZoomOut()
		{			
			PicBox.ZoomOut();
			AllDlgItemsManager();
		} // ZoomOut()
		
		private void FitImage()
		{						
			PicBox.Fit();			
			AllDlgItemsManager();			
		} // FitImage()
		
		/// <summary>
		/// In pan mode, mouse down records the start point, and PicBox_MouseMove then moves the
		/// image while the left button is held.
		/// </summary>
		private void PicBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
	        if (PicBox.IsPan() == true)
	        {
		        PicBox.SetStartPoint(new Point(e.X, e.Y));
	        }
        } // PicBox_MouseDown()

        private void PicBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
	        if ((PicBox.IsPan() == true) && (e.Button == MouseButtons.Left))
	        {
		        PicBox.SetEndPoint(new Point(e.X, e.Y));
		        PicBox.MoveImage();
	        }
	        else
	        {
		        return;
	        }
        } // PicBox_MouseMove()

        /// <summary>
        /// Stores the flag in m_bPaintMode, and GetPaintMode below returns it.
        /// </summary>
        private void SetPaintMode(bool new_value)
        {
	        m_bPaintMode = new_value;
        }
        
        private bool GetPaintMode()
        {
	        return m_bPaintMode;
        }
        
        /// <summary>
        /// DetectAllImagesProcess clears this flag during each detection and sets it again
        /// afterwards.
        /// </summary>
        public void SetDrawPointsMode(bool new_value)
        {
	        m_bDrawPointsMode = new_value;
        } // SetDrawPointsMode()
        
        /// <summary>
        /// Returns the first index holding val, or -1 when val is absent. Duplicate values give the
        /// first match.
        /// </summary>
        private int GetIndexByVal(int[] arr, int val)	//получение индекса элемента массива по его значению
        {
	        for (int i = 0; i < arr.Length; i++)
	        {
		        if (arr[i] == val)
		        {
			        return i;
		        }
	        }
	        return -1;
        } // GetIndexByVal()
        
        /// <summary>
        /// Builds the calibration input from the detections on the selected images, calls
        /// cbCalibrate, and stores and shows the result. Each image's corner points are packed one
        /// image after another into ImagePointsX and ImagePointsY. Within an image, the points of
        /// each detected board follow in board order. Each detected board takes (width - 1) *
        /// (height - 1) slots.
        /// </summary>
        public void RunCalibration()		// запуск процесса калибровки
        {
	        int calib_images = GetSelectedImageCount();
	        int boards = cbGetBoardCount();

	        int[] IntrinsicImagesCount = new int[calib_images];	// кол-ва углов найденных сеток по каждому изображению
	        
	        int sum_images_count = 0;	// кол-во углов найденных сеток по всем изображениям
	        
	        int i = 0;
	        int j = 0;
	        
	        bool all_ok = true;
	        
	        string error_caption = rm.GetString("error_title", culture);
	        
	        string[] DT;
	        
	        cbTabCtrl.SelectedTab = CalibratePage;
	        
	        // With fewer than two images a message is shown and all_ok is cleared. The arrays
	        // below are still built, but no cb* calibration call runs.
	        if (all_ok == true && calib_images < 2)
	        {
		        string message = rm.GetString("TooLittleImages", culture);
	            MessageBox.Show(message, error_caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
	            all_ok = false;
	        }
	        
	        this.Cursor = Cursors.WaitCursor;

	        int[] ImagesID = new int[calib_images];		// массив id выбранных изображений
	        int[][] AllIntrinsicCoordsCount = new int[calib_images][];	// кол-ва углов, по каждому изображению, для каждой сетки
	        int[][] AllDetectedMask = new int[calib_images][];	// маски по каждому изображению, для каждой сетки
	        for (i = 0; i < calib_images; i++)
	        {
		        AllIntrinsicCoordsCount[i] = new int[boards];
		        AllDetectedMask[i] = new int[boards];
	        }
	        // ImagesID is passed to GetImagesID, and its entries are then used below as image ids.
	        GetImagesID(ImagesID);
	        
			int[] ImageWidth = new int[1];
			int[] ImageHeight = new int[1];
	        
	        int max_grid = 0;
	        
	        int[] GridsMask = new int[boards];		// массив значимости сеток для калибровки
	        foreach (int image_id in ImagesID)
	        {
		        // The image's position in ImagesID indexes IntrinsicImagesCount. With duplicate
		        // ids, the first position is used.
		        int image_pos = GetIndexByVal(ImagesID, image_id);
		        cbGetDetectedMask(image_id, GridsMask);
		        for (int n = 0; n < boards; n++)
		        {
			        // The corner count of board n. Example: width 9 and height 7 give 8 * 6 = 48
			        // corners. It is added only when the mask says the board was found on this
			        // image, but max_grid tracks the largest board whether found or not.
			        int max = (cbGetBoardWidth(n) - 1) * (cbGetBoardHeight(n) - 1);
			        if (GridsMask[n] == 1)	// если на изображении было найдено поле для данной сетки
			        {
				        IntrinsicImagesCount[image_pos] += max;	// расчет общего кол-ва найденных углов для данного изображения
			        }
			        if (max > max_grid)
			        {
				        max_grid = max;
			        }
		        }
		        sum_images_count += IntrinsicImagesCount[image_pos];
	        }

	        double[] ImagePointsX = new double[sum_images_count];		// массив координат углов по X
	        double[] ImagePointsY = new double[sum_images_count];		// массив координат углов по Y
	        double[] DeviationsX = new double[1];
	        double[] DeviationsY = new double[1];
	        
	        m_iSelCalibType[0] = GetCbTypeIndex();	// тип шаблона шахматной доски
	        
	        int[] HolesCount = new int[calib_images];
	        // Sized for every image holding the largest board's corners, so any board's per-image
	        // points fit.
	        double[] AllPointsX = new double[calib_images * max_grid];
	        double[] AllPointsY = new double[calib_images * max_grid];
	        int[] AllIsCalibrated = new int[calib_images];
	        int[] FilledPointsCount = new int[calib_images];	// кол-ва уже скопированных углов по каждому изображению
	        int p_offset = 0;	// смещение для массивов AllPointsX, AllPointsY
	       
	        for (j = 0; j < boards; j++)
	        {
	        	if (all_ok == true)
	        	{
		        	// After the first board whose detection info cannot be read, the remaining
		        	// boards are skipped and calibration does not run.
		        	all_ok = GetDetectionInfo(calib_images, j, ImagesID, HolesCount, ImageWidth, ImageHeight, AllPointsX, AllPointsY, AllIsCalibrated);
	        	}
	        	if (all_ok == true)
	        	{
		        	// image_offset marks where each image's segment starts, and
		        	// FilledPointsCount[i] advances inside that segment board by board. Example:
		        	// boards of 35 and 12 corners found on both of two images give segments of 47.
		        	// Board 0 fills 0..34 and 47..81, and board 1 fills 35..46 and 82..93.
		        	int image_offset = 0;	// смещение для массивов ImagePointsX, ImagePointsY
		        	for (i = 0; i < calib_images; i++)
		        	{
			        	AllIntrinsicCoordsCount[i][j] = HolesCount[i];
			        	AllDetectedMask[i][j] = AllIsCalibrated[i];
			        	if (AllIsCalibrated[i] == 1)	// если сетка найдена на изображении
			        	{			        	
			        		for (int k = 0; k < AllIntrinsicCoordsCount[i][j]; k++)
			        		{
			        			ImagePointsX[image_offset + FilledPointsCount[i] + k] = AllPointsX[p_offset + k];
			        			ImagePointsY[image_offset + FilledPointsCount[i] + k] = AllPointsY[p_offset + k];
			        		} // for (int k = 0; k < AllIntrinsicCoordsCount[i][j]; k++)
			        		// Advances by the board's full corner count, the same amount
			        		// IntrinsicImagesCount summed. This keeps each image's segment exactly
			        		// filled.
			        		FilledPointsCount[i] += (cbGetBoardWidth(j) - 1) * (cbGetBoardHeight(j) - 1);
			        	} // if (AllIsCalibrated[i] == 1)
			        	// The source offset advances by HolesCount[i] for every image, found or
			        	// not, matching how the detection info packs each image's points.
			        	p_offset += AllIntrinsicCoordsCount[i][j];
			        	image_offset += IntrinsicImagesCount[i];
		        	} // for (i = 0; i < calib_images; i++)
		        	// The source offset is reset because each board's detection info is a new
		        	// packed array.
		        	p_offset = 0;
	        	} // if (all_ok == true)
	        } // for (j = 0; j < boards; j++)
        	
        	if (all_ok == true)
	        {
		        int[] calib_all_grids_widths = new int[boards];
		        int[] calib_all_grids_heights = new int[boards];
		        double[] FieldSizes = new double[boards];
		        
		        for (int j1 = 0; j1 < boards; j1++)
		        {
			        calib_all_grids_widths[j1] = cbGetBoardWidth(j1);
			        calib_all_grids_heights[j1] = cbGetBoardHeight(j1);
			        FieldSizes[j1] = cbGetFieldSize(j1);
			    } // for (j1 = 0; j1 < boards; j1++)		    
			    // Flattened image-major, so image k, board j1 sits at k * boards + j1. Example:
			    // with 2 boards, image 1, board 0 is at 2.
			    int[] calib_all_images_counts = new int[calib_images * boards];
			    int[] calib_all_images_all_grids_mask = new int[calib_images * boards];
			    for (int k = 0; k < calib_images; k++)
			    {
				    for (int j1 = 0; j1 < boards; j1++)
				    {
					    calib_all_images_counts[k * boards + j1] = AllIntrinsicCoordsCount[k][j1];
					    calib_all_images_all_grids_mask[k * boards + j1] = AllDetectedMask[k][j1];
				    } // for (int j1 = 0; j1 < boards; j1++)
			    } // for (k = 0; k < calib_images; k++)
			    
			    int are_ok = cbCalibrate(
				    boards, 
				    calib_all_grids_widths, 
				    calib_all_grids_heights, 
				    FieldSizes, 
				    calib_images,
				    calib_all_images_counts, 
				    calib_all_images_all_grids_mask, 
				    ImageWidth[0],
				    ImageHeight[0],
				    ImagePointsX, 
				    ImagePointsY,
				    m_iSelCalibType[0]);
		        // A result of 0 marks failure. No parameters are read or stored after that, and no
		        // message is shown here.
		        if (are_ok == 0)
		        {
			        all_ok = false;
		        }
	        } // if (all_ok == true)
	        if (all_ok == true)
	        {
		        double[] IntrinsicParamsFx = new double[1];
		        double[] IntrinsicParamsFy = new double[1];
		        double[] IntrinsicParamsCx = new double[1];
		        double[] IntrinsicParamsCy = new double[1];
		        double[] IntrinsicParamsKc = new double[4];
		        double[] ProjExtrinsicParams = new double[8];
		        
		        cbGetCameraPars(
			        IntrinsicParamsFx, 
			        IntrinsicParamsFy, 
			        IntrinsicParamsCx, 
			        IntrinsicParamsCy, 
			        IntrinsicParamsKc, 
			        ProjExtrinsicParams);
		        cbGetAllImagesError(DeviationsX, DeviationsY);
		        DT = new string[1];
		        DT[0] = DateTime.Now.ToString();
		        
		        // Only element 0 is set, to the number of calibrated images, and the other
		        // elements stay zero.
		        int[] ImagesIDCount = new int[calib_images];
		        ImagesIDCount[0] = calib_images;
		        
		        CalibProj.AddCalibResult(
			        IntrinsicParamsFx, 
			        IntrinsicParamsFy, 
			        IntrinsicParamsCx, 
			        IntrinsicParamsCy,	
			        DeviationsX, 
			        DeviationsY, 
			        IntrinsicParamsKc, 
			        ProjExtrinsicParams, 
			        DT,
			        m_iSelCalibType,
			        ImagesIDCount);
			        
		        ShowCalibrationResult(
			        IntrinsicParamsFx, 
			        IntrinsicParamsFy, 
			        IntrinsicParamsCx, 
			        IntrinsicParamsCy,	
			        DeviationsX, 
			        DeviationsY, 
			        IntrinsicParamsKc, 
			        ProjExtrinsicParams, 
			        DT, 
			        m_iSelCalibType,
			        ImagesIDCount);
		    } // if (all_ok == true)
	        if (all_ok == true)
	        {
		        // Each image's reprojection buffers are sized to its corner count. The loop passes
		        // the position i to cbGetReprojectionPoints but keys the picture box by the image
		        // id.
		        for (i = 0; i < ImagesID.Length; i++)
		        {
					double[] ReprojErrorX = new double[IntrinsicImagesCount[i]];
			        double[] ReprojErrorY = new double[IntrinsicImagesCount[i]];
			        if (cbGetReprojectionPoints(i, ReprojErrorX, ReprojErrorY) == 1)
			        {
				        PicBox.SetReprojPoints(ReprojErrorX, ReprojErrorY, ImagesID[i]);
			        }
		        } // for (i = 0; i < ImagesID.Length; i++)
		        
				// Per-image errors get one entry for each board detected on that image. A first
				// entry of -1 is taken as no data, and the error tables are then left unchanged
				// for that image id.
				for (i = 0; i < ImagesID.Length; i++)
				{
					int DetectedBoardCount = 0;
					// DetectedBoardCount adds up the detected-board mask flags, so it is one entry per
					// detected board on the image, not one per corner.
					for (j = 0; j < boards; j++)
					{
						DetectedBoardCount += AllDetectedMask[i][j];
					}
					DeviationsX = new double[DetectedBoardCount];
					DeviationsY = new double[DetectedBoardCount];
					cbGetImageErrors(i, DeviationsX, DeviationsY);
					if (DeviationsX[0] != -1 && DeviationsY[0] != -1)
					{
						m_dImageErrorX[ImagesID[i]] = new ArrayList();
						m_dImageErrorY[ImagesID[i]] = new ArrayList();
						m_dImageErrorX[ImagesID[i]] = DeviationsX;
						m_dImageErrorY[ImagesID[i]] = DeviationsY;
					}
				} // for (i = 0; i < ImagesID.Length; i++)
	        } // if (all_ok == true)
	        
	        // Runs on success and failure alike, so the cursor is restored and the project is
	        // marked changed in both cases.
	        this.Cursor = Cursors.Default;
	        bSaveUpdate = true;
	        AllDlgItemsManager();
        } //RunCalibration()
        
        /// <summary>
        /// Refreshes ImagesID before the query, so the ids passed match the current selection.
        /// Returns false when cbGetDetectionInfo returns 0, which RunCalibration treats as a failed
        /// board.
        /// </summary>
        protected bool GetDetectionInfo(
	        int ImageCount, 
	        int BoardNumber, 
	        int[] ImagesID, 
	        int[] PointCounts, 
	        int[] ImageWidth, 
	        int[] ImageHeight, 
	        double[] ImagePointsX, 
	        double[] ImagePointsY, 
	        int[] DetectedMask)
        {
	        bool ret_val = true;
	        
	        if (ret_val == true)
	        {
		        GetImagesID(ImagesID);
		        if (cbGetDetectionInfo(ImageCount, BoardNumber, ImagesID, PointCounts, ImageWidth, ImageHeight, ImagePointsX, ImagePointsY, DetectedMask) == 0)
		        {
			        ret_val = false;
		        }
	        }
	        return ret_val;
        } // GetDetectionInfo()
        
        /// <summary>
        /// Resets the status bar to the localized NoDataValue text.
        /// </summary>
        public void ClearCalibrationText()
        {

	        CalibStatusBar.Text = rm.GetString("NoDataValue", culture);
        }
    } // public class CalibrationForm
} // namespace CalibrationToolbox
