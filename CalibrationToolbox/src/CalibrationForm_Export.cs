/*
 * Writes calibration results from the native module to text files. Each menu handler follows the
 * same path: it checks that there is data, asks for a destination, fetches arrays through the cb*
 * calls or GetExportInfo, then writes with the shared nfi format so decimals use a point. The
 * point exports (Zhang and WH) write one file per selected image. They index flat arrays in which
 * each image holds iNbPointsPerView corner entries, laid out board by board and row by row. The
 * per-image exports share an overwrite prompt, and a directory one of them creates is deleted
 * again if it ends up empty.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;
using System.Resources;

namespace CalibrationToolbox
{
	public partial class CalibrationForm : Form
	{
		/// <summary>
		/// Exports point data with the default suffix "Zhang" as two files per selected image:
		/// NAME_SUFFIX_2D.txt holding dScPoints pairs and NAME_SUFFIX_3D.txt holding dWPoints
		/// pairs, where NAME is the image file name without extension. All 2D files are written
		/// first, then all 3D files. A write error stops every file still to come.
		/// </summary>
		void ZhangExportMenu_Click(object sender, System.EventArgs e)
		{
			int iSelImageCount = GetSelectedImageCount();
			int iMaskIndex = 0;
			int iNbPointsPerView = 0;
			double[] dScPointsX;
			double[] dScPointsY;
			// Each stage runs only while bProceed is true. A failed check, a cancelled dialog or a
			// write error clears it, and every later stage is skipped until the cursor reset at
			// the end.
			bool bProceed = true;
			int[] iCorresImageID;
			double[] dWPointsX;
			double[] dWPointsY;
			ExportCalibData ExportForm;

			string sExportDirectory = "";
			string sBaseFileSuffix = "";
			
			string sFilePath;
			string sSaveProjectMessageBoxText;
			string sErrorTitle = rm.GetString("error_title", culture);
			string sMessage;
			string sSaveProjectTitle = rm.GetString("SaveProjectQuestionTitle", culture);
			string sAlwaysText = rm.GetString("ask_again", culture);
			string sOverwrite = rm.GetString("yes_text", culture);
			string sCancel = rm.GetString("no_text", culture);
			StringBuilder lpImPath = new StringBuilder(m_iStrSize);

			//====== Get geometry data ===
			int iNumbTemplates = CalibrationForm.cbGetBoardCount();
			int iNumbCol = CalibrationForm.cbGetBoardWidth(0);
			int iNumbRow = CalibrationForm.cbGetBoardHeight(0);

			//====== point coordinates ===
			FileInfo Fileout;
			StreamWriter sw = null;
			int iPointIndex;
			int iTemplateOffset;

			double valX;
			double valY;

			MessageBoxDialog MBox = new MessageBoxDialog();
			bool bMultipleAsk = false;
			// Starts true, so a missing file or the first answer decides. It keeps its value
			// between images and between the 2D and 3D passes.
			bool bProceedSave = true;
			DialogResult dlgRes;
			
			//-----------------------------------

			DirectoryInfo di = null;
			
			//-----------------------------------
			
			this.Cursor = Cursors.WaitCursor;
			
			if (bProceed)
			{
				// With no selected image every array would be empty, so the export stops with a
				// message before any dialog opens.
				if (iSelImageCount == 0)
				{
					bProceed = false;
					sMessage=rm.GetString("NoDataExport", culture);
					MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}

			//=====
			if (bProceed)
			{
				//=== Get export information and infile info ========
				CalibrationForm.cbGetImagePath(0, lpImPath);
				
				ExportForm = new ExportCalibData(culture);
				// The proposed directory is that of image 0's file, read into lpImPath by the call
				// just above.
				ExportForm.m_sExportDirectory = Path.GetDirectoryName(lpImPath.ToString());
				ExportForm.m_sBaseFileSuffix = "Zhang";
						
				if (ExportForm.ShowDialog(this) == DialogResult.OK)
				{
					sExportDirectory = ExportForm.m_sExportDirectory;
					// A trailing backslash is added so that later plain concatenation forms valid
					// paths. For example, "D:\calib" becomes "D:\calib\", and with image "img01"
					// and suffix "Zhang" the first file is "D:\calib\img01_Zhang_2D.txt".
					if (sExportDirectory.Substring(sExportDirectory.Length - 1, 1) != "\\")
						sExportDirectory += "\\";

					sBaseFileSuffix = ExportForm.m_sBaseFileSuffix;
				}
				else
				{
					bProceed = false;
				}
			}
			
			if (bProceed)
			{
				for (int iterTemplates = 0; iterTemplates < iNumbTemplates; iterTemplates++)
				{
					// A board of width w and height h contributes (w-1)*(h-1) corners. For
					// example, boards 8x6 and 5x4 give 7*5 + 4*3 = 35 + 12 = 47 points per view.
					iNbPointsPerView += (CalibrationForm.cbGetBoardWidth(iterTemplates)-1) * (CalibrationForm.cbGetBoardHeight(iterTemplates)-1);
				}
				
				// One detected flag per (image, board) pair, read as iDetectedMask[i * iNumbTemplates +
				// j]; the point arrays hold iNbPointsPerView entries per selected image.
				int[] iDetectedMask = new int[iSelImageCount * iNumbTemplates];
				dScPointsX = new double[iSelImageCount * iNbPointsPerView];
				dScPointsY = new double[iSelImageCount * iNbPointsPerView];
				dWPointsX = new double[iSelImageCount * iNbPointsPerView];
				dWPointsY = new double[iSelImageCount * iNbPointsPerView];
				iCorresImageID = new int[iSelImageCount];
						
				// di is set only when the directory is created here, so the clean-up at the end
				// never removes a folder that already existed.
				if (bProceed && !Directory.Exists(sExportDirectory))
				{
					try
					{
						di = Directory.CreateDirectory(sExportDirectory);
					}
					catch (Exception ex)
					{
						sMessage = ex.Message;
						MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						bProceed = false;
					}
				}

				if (bProceed)
				{
					// GetExportInfo receives the arrays sized above. A false result ends the
					// export before any file is opened.
					bProceed = GetExportInfo(iCorresImageID, iDetectedMask, dScPointsX, dScPointsY, dWPointsX, dWPointsY);
				}
				
				if (bProceed)
				{
					// nfi is a shared field. A point as decimal separator and no group separator
					// make the "E" output independent of the user's culture; for example, 1234.5
					// is written as 1.234500E+003.
					nfi.NumberDecimalSeparator = ".";
					nfi.NumberGroupSeparator = "";

					//-- point coordinates ---------
					for (int i = 0; i < iSelImageCount; i++)
					{
						if (!bProceed)
							break;
						
						iPointIndex = 0;

						//==== get output file name =============
						CalibrationForm.cbGetImagePath(iCorresImageID[i], lpImPath);
						// Output names come from the image file, not from its position, so two
						// selected images with the same file name in different folders write to
						// the same path.
						sFilePath = sExportDirectory + Path.GetFileNameWithoutExtension(lpImPath.ToString());
						sFilePath = sFilePath + "_" + sBaseFileSuffix;

						//=== Message confirm overwrite file ========
						if (File.Exists(sFilePath + "_2D.txt") && !bMultipleAsk)
						{
							sSaveProjectMessageBoxText = rm.GetString("FileExists1", culture) + Path.GetFileNameWithoutExtension(sFilePath + "_2D.txt") + rm.GetString("FileExists2", culture);
							dlgRes = MBox.ShowDialog(sSaveProjectTitle, sSaveProjectMessageBoxText, sAlwaysText, sOverwrite, sCancel, ref bMultipleAsk);
							if (dlgRes == DialogResult.Cancel)
								bProceedSave = false;
							else
								bProceedSave = true;
						}
						//=== Message box ========
						
						if (bProceedSave || !File.Exists(sFilePath + "_2D.txt"))
						{
							Fileout = new FileInfo(sFilePath + "_2D.txt");

							try
							{
								// CreateText replaces an existing file, so overwriting needs no
								// separate delete.
								sw = Fileout.CreateText();
								// The offset advances by each board's corner count whether or not
								// the board was detected, so every board keeps the same block
								// position in every image.
								iTemplateOffset = 0;
								for (int j = 0; j < iNumbTemplates; j++)
								{
									iMaskIndex = i * iNumbTemplates + j;
									int iBoardDetected = iDetectedMask[iMaskIndex];

									// A board not found in this image is skipped, as in the 3D
									// file, so the two files keep their rows in step.
									for (int jj = 0; iBoardDetected == 1 && jj < CalibrationForm.cbGetBoardHeight(j)-1; jj++)
									{
										for (int ii = 0; ii < CalibrationForm.cbGetBoardWidth(j)-1; ii++)
										{
											// For example, with 47 points per view (boards 8x6 and
											// 5x4), image i=2, board j=1, row jj=1, column ii=3:
											// 2*47 + 35 + 1*4 + 3 = 136.
											iPointIndex = i * iNbPointsPerView + iTemplateOffset + (jj * (CalibrationForm.cbGetBoardWidth(j)-1)) + ii;
											sw.Write("  ");
											// The used-board flag is 1 here, so the coordinate is
											// written as it is.
											valX = dScPointsX[iPointIndex] * iBoardDetected;
											sw.Write(valX.ToString("E", nfi));
											sw.Write("  ");
											valY = dScPointsY[iPointIndex] * iBoardDetected;
											sw.Write(valY.ToString("E", nfi));
										}
										// One text line per corner row, so a board of width w
										// gives w-1 coordinate pairs on each line.
										sw.Write(sw.NewLine);
									}
									iTemplateOffset += (CalibrationForm.cbGetBoardWidth(j)-1) * (CalibrationForm.cbGetBoardHeight(j)-1);
								}
								sw.Close();
							}
							catch (Exception ex)
							{
								sMessage = ex.Message;
								// The writer is closed before the message to release the partly
								// written file. The cleared bProceed then breaks the loop at the
								// next image.
								if (sw != null) sw.Close();
								MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								bProceed = false;
							}
						}
					} //-- for

					// The 3D pass runs only if every 2D file was written or skipped without error.
					if (bProceed)
					{
						nfi.NumberDecimalSeparator = ".";
						nfi.NumberGroupSeparator = "";

						//-- point coordinates ---------
						for (int i = 0; i < iSelImageCount; i++)
						{
							if (!bProceed)
								break;

							iPointIndex = 0;

							//==== get output file name =============
							CalibrationForm.cbGetImagePath(iCorresImageID[i], lpImPath);
							sFilePath = sExportDirectory + Path.GetFileNameWithoutExtension(lpImPath.ToString());
							sFilePath = sFilePath + "_" + sBaseFileSuffix;

							//=== Message confirm overwrite file ========
							if (File.Exists(sFilePath + "_3D.txt") && !bMultipleAsk)
							{
								sSaveProjectMessageBoxText = rm.GetString("FileExists1", culture) + Path.GetFileNameWithoutExtension(sFilePath + "_3D.txt") + rm.GetString("FileExists2", culture);
								dlgRes = MBox.ShowDialog(sSaveProjectTitle, sSaveProjectMessageBoxText, sAlwaysText, sOverwrite, sCancel, ref bMultipleAsk);
								if (dlgRes == DialogResult.Cancel)
									bProceedSave = false;
								else
									bProceedSave = true;
							}
							//=== Message box ========
							
							if (bProceedSave || !File.Exists(sFilePath + "_3D.txt"))
							{
								Fileout = new FileInfo(sFilePath + "_3D.txt");
								
								try
								{
									sw = Fileout.CreateText();
									iTemplateOffset = 0;

									for (int j = 0; j < iNumbTemplates; j++)
									{
										// As in the 2D file, a board not found in this image is
										// skipped entirely here.
										if (iDetectedMask[i * iNumbTemplates + j] == 1)
										{
											for (int jj = 0; jj < CalibrationForm.cbGetBoardHeight(j)-1; jj++)
											{
												for (int ii = 0; ii < CalibrationForm.cbGetBoardWidth(j)-1; ii++)
												{
													// Same layout as the 2D pass, so row k of a board in
													// the 3D file matches row k in the 2D file.
													iPointIndex = iNbPointsPerView * i + iTemplateOffset + (jj * (CalibrationForm.cbGetBoardWidth(j)-1)) + ii;
													sw.Write("  ");
													sw.Write(dWPointsX[iPointIndex].ToString("E", nfi));
													sw.Write("  ");
													sw.Write(dWPointsY[iPointIndex].ToString("E", nfi));
												}
												sw.Write(sw.NewLine);
											}
										}
										iTemplateOffset += (CalibrationForm.cbGetBoardWidth(j)-1) * (CalibrationForm.cbGetBoardHeight(j)-1);
									}
									sw.Close();
								}
								catch (Exception ex)
								{
									sMessage = ex.Message;
									if (sw != null) sw.Close();
									MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
									bProceed = false;
								}
							}
						}
					} //-- if bProceed
				}
			} //-----

			// Removes a directory created by this export when no file ended up in it, for example
			// after every overwrite was declined or the first write failed.
			if (di != null && di.GetFiles().Length == 0)
			{
				di.Delete();
			}

			this.Cursor = Cursors.Default;
		}
		
		/// <summary>
		/// Exports point data with the default suffix "WH" as one file NAME_SUFFIX.txt per selected
		/// image. Each line holds one corner in five columns: the dWPoints X and Y, a fixed 0, then
		/// the dScPoints x and y. The proposed directory comes from MySettings, and the chosen one
		/// is stored back there.
		/// </summary>
		void WH_ExportMenu_Click(object sender, System.EventArgs e)
		{
			int iSelImageCount = GetSelectedImageCount();
			int iNbPointsPerView = 0;
			double[] dScPointsX;
			double[] dScPointsY;
			bool bProceed = true;
			int[] iCorresImageID;
			double[] dWPointsX;
			double[] dWPointsY;
			
			ExportCalibData ExportForm;
			string sExportDirectory = "";
			string sBaseFileSuffix = "";
			string sFilePath;
			
			StringBuilder lpImPath = new StringBuilder(m_iStrSize);
			//====== Get geometry data ===
			int iNumbTemplates = CalibrationForm.cbGetBoardCount();
			int iNumbCol = CalibrationForm.cbGetBoardWidth(0);
			int iNumbRow = CalibrationForm.cbGetBoardHeight(0);

			FileInfo Fileout;
			StreamWriter sw = null;
			
			int iPointIndex;
			int iTemplateOffset;
			double valZ;
			
			//====== ERROR MESSAGE =================
			double valX = 0, valY;
			string sMessage;
			string sErrorTitle = rm.GetString("error_title", culture);
			string sSaveProjectTitle = rm.GetString("SaveProjectQuestionTitle", culture);
			string sAlwaysText = rm.GetString("ask_again", culture);
			string sSaveProjectMessageBoxText;
			MessageBoxDialog MBox = new MessageBoxDialog();
			bool bMultipleAsk = false;
			bool bProceedSave;
			DialogResult dlgRes;

			string sOverwrite = rm.GetString("yes_text", culture);
			string sCancel = rm.GetString("no_text", culture);
			
			//-----------------------------------
			DirectoryInfo di = null;
			
			
			//-----------------------------------
			
			this.Cursor = Cursors.WaitCursor;
			
			if (bProceed)
			{
				if (iSelImageCount == 0)
				{
					bProceed = false;
					sMessage=rm.GetString("NoDataExport", culture);
					MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}

			//=====
			if (bProceed)
			{
				//=== Get export information and infile info ========
				ExportForm = new ExportCalibData(culture);
				ExportForm.m_sExportDirectory = MySettings.GetSelDir();
				ExportForm.m_sBaseFileSuffix = "WH";
				
				if (ExportForm.ShowDialog(this) == DialogResult.OK)
				{
					// The chosen directory is stored as given, before the trailing backslash is
					// added below.
					MySettings.SetSelDir(ExportForm.m_sExportDirectory);

					sExportDirectory = ExportForm.m_sExportDirectory;
					if (sExportDirectory.Substring(sExportDirectory.Length - 1, 1) != "\\")
						sExportDirectory += "\\";
					sBaseFileSuffix = ExportForm.m_sBaseFileSuffix;
				}
				else
				{
					bProceed = false;
				}
			}
			
			if (bProceed)
			{
				for (int iterTemplates = 0; iterTemplates < iNumbTemplates; iterTemplates++)
				{
					iNbPointsPerView += (CalibrationForm.cbGetBoardWidth(iterTemplates)-1) * (CalibrationForm.cbGetBoardHeight(iterTemplates)-1);
				}
				
				int[] iDetectedMask = new int[iSelImageCount * iNumbTemplates];
				dScPointsX = new double[iSelImageCount * iNbPointsPerView];
				dScPointsY = new double[iSelImageCount * iNbPointsPerView];
				dWPointsX = new double[iSelImageCount * iNbPointsPerView];
				dWPointsY = new double[iSelImageCount * iNbPointsPerView];
				iCorresImageID = new int[iSelImageCount];

				
				if (bProceed && !Directory.Exists(sExportDirectory))
				{
					try
					{
						di = Directory.CreateDirectory(sExportDirectory);
					}
					catch (Exception ex)
					{
						sMessage = ex.Message;
						MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						bProceed = false;
					}
				}

				if (bProceed)
				{
					bProceed = GetExportInfo(iCorresImageID, iDetectedMask, dScPointsX, dScPointsY, dWPointsX, dWPointsY);
				}
				
				if (bProceed)
				{
					nfi.NumberDecimalSeparator = ".";
					nfi.NumberGroupSeparator = "";

					// The prompt state is set again here, so the loop starts with a prompt for the
					// first existing file.
					bMultipleAsk = false;
					bProceedSave = true;
											
					for (int i = 0; i < iSelImageCount; i++)
					{
						if (!bProceed)
						{
							break;
						}
						
						CalibrationForm.cbGetImagePath(iCorresImageID[i], lpImPath);
						sFilePath = sExportDirectory + Path.GetFileNameWithoutExtension(lpImPath.ToString());
						sFilePath = sFilePath + "_" + sBaseFileSuffix;
						// Fileout is built before the prompt but only opened if the write goes
						// ahead.
						Fileout = new FileInfo(sFilePath + ".txt");

						if (File.Exists(sFilePath + ".txt") && !bMultipleAsk)
						{
							sSaveProjectMessageBoxText = rm.GetString("FileExists1", culture) + Path.GetFileNameWithoutExtension(sFilePath + ".txt") + rm.GetString("FileExists2", culture);
							dlgRes = MBox.ShowDialog(sSaveProjectTitle, sSaveProjectMessageBoxText, sAlwaysText, sOverwrite, sCancel, ref bMultipleAsk);
							if (dlgRes == DialogResult.Cancel)
								bProceedSave = false;
							else
								bProceedSave = true;
						}
						
						if (bProceedSave || !File.Exists(sFilePath + ".txt"))
						{
							try
							{
								sw = Fileout.CreateText();
								iPointIndex = 0;
								iTemplateOffset = 0;
								
								for (int j = 0; j < iNumbTemplates; j++)
								{
									// Boards not detected in this image write no lines, but the
									// offset below still advances past their block.
									if (iDetectedMask[i * iNumbTemplates + j] == 1)
									{
										for (int jj = 0; jj < CalibrationForm.cbGetBoardHeight(j)-1; jj++)
										{
											for (int ii = 0; ii < CalibrationForm.cbGetBoardWidth(j)-1; ii++)
											{
												iPointIndex = i * iNbPointsPerView + iTemplateOffset + (jj * (CalibrationForm.cbGetBoardWidth(j)-1)) + ii;
												sw.Write("  ");
												sw.Write(dWPointsX[iPointIndex].ToString("E", nfi));
												sw.Write("  ");
												sw.Write(dWPointsY[iPointIndex].ToString("E", nfi));
												sw.Write("  ");
												// The third column is written as 0 for every point.
												valZ = 0;
												sw.Write(valZ.ToString("E", nfi));
												sw.Write("  ");
												valX = dScPointsX[iPointIndex];
												sw.Write(valX.ToString("E", nfi));
												sw.Write("  ");
												valY = dScPointsY[iPointIndex];
												sw.Write(valY.ToString("E", nfi));
												sw.Write(sw.NewLine);
											}
										}
									}
									// Same product as in the per-view count, with the factors
									// swapped, so the offset matches the block layout.
									iTemplateOffset += (CalibrationForm.cbGetBoardHeight(j)-1) * (CalibrationForm.cbGetBoardWidth(j)-1);
								}
								sw.Close();
							}
							catch (Exception ex)
							{
								sMessage = ex.Message;
								if (sw != null) sw.Close();
								MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								bProceed = false;
							}
						}
					} //-- for
				}
			}
			
			if (di != null && di.GetFiles().Length == 0)
			{
				di.Delete();
			}

			this.Cursor = Cursors.Default;
		}
		
		/// <summary>
		/// Writes extrinsic parameters to one file chosen in a save dialog. There is one line per
		/// selected image: three dTransVect values, then three dRotationVect values, separated by
		/// two spaces.
		/// </summary>
		void ExportExtrinsicParsMenu_Click(object sender, System.EventArgs e)
		{
			int iSelImageCount = GetSelectedImageCount();
			double[] dTransVect;
			double[] dRotationVect;
			bool bProceed = true;

			FileInfo Fileout;
			StreamWriter sw = null;
			string sLine;
			SaveFileDialog saveFileDialog;
			
			string sErrorTitle = rm.GetString("error_title", culture);
			string sMessage;
			
			this.Cursor = Cursors.WaitCursor;
			
			if (bProceed)
			{
				// A calibration status of 0 is treated as no result to export.
				if (iSelImageCount == 0 || CalibrationForm.cbGetCalibrationStatus() == 0)
				{
					bProceed = false;
					sMessage = rm.GetString("NoDataExport", culture);
					MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}

			// The module writes every image of the last calibration, which the selection may no
			// longer match.
			dTransVect = new double[Math.Max(iSelImageCount, ImageTree.Nodes.Count)*3];
			dRotationVect = new double[Math.Max(iSelImageCount, ImageTree.Nodes.Count)*3];
			saveFileDialog = new SaveFileDialog();
			
			// A return of 0 from the module is treated as no data and stops the export.
			if (bProceed && CalibrationForm.cbGetExtrinsicPars(dTransVect, dRotationVect) == 0)
			{
				bProceed = false;
				sMessage=rm.GetString("NoDataExport", culture);
				MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			
			if (bProceed)
			{
				saveFileDialog.Filter = "Text Files|*.txt";
				saveFileDialog.FilterIndex = 1;
				saveFileDialog.FileName = "ExtrinsicCameraPars.txt";
				saveFileDialog.InitialDirectory = MySettings.GetSelDir();

				// A dialog closed without OK ends the export while the file name box holds text;
				// the name was preset just above.
				if ((saveFileDialog.ShowDialog() != DialogResult.OK) && (saveFileDialog.FileName.Length > 0))
					bProceed = false;
			}

			// Remembers the chosen folder so later dialogs open there.
			if (bProceed)
				MySettings.SetSelDir(Path.GetDirectoryName(saveFileDialog.FileName));
		
			if (bProceed)
			{
				// No digit count is set here, so "N" uses whatever NumberDecimalDigits the shared
				// nfi holds; other exports in this class set it to 6.
				nfi.NumberDecimalSeparator = ".";
				nfi.NumberGroupSeparator = "";
				
				Fileout = new FileInfo(saveFileDialog.FileName);
				
				try
				{
					sw = Fileout.CreateText();
					
					for (int i = 0; i < iSelImageCount; i++)
					{
						// Image i reads elements 3i to 3i+2 of each vector; for example, image 1
						// uses indices 3, 4 and 5.
						sLine = dTransVect[i*3].ToString("N", nfi) + "  ";
						sLine = sLine + dTransVect[i*3+1].ToString("N", nfi) + "  ";
						sLine = sLine + dTransVect[i*3+2].ToString("N", nfi) + "  ";
						sLine = sLine + dRotationVect[i*3].ToString("N", nfi) + "  ";
						sLine = sLine + dRotationVect[i*3+1].ToString("N", nfi) + "  ";
						sLine += dRotationVect[i * 3 + 2].ToString("N", nfi);
						sw.Write(sLine);
						sw.Write(sw.NewLine);
					}
					sw.Close();
				}
				catch (Exception ex)
				{
					sMessage = ex.Message;
					if (sw != null) sw.Close();
					MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					bProceed = false;
				}
			}
			
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Writes one 4x4 dInvExtrMat matrix per selected image to files named base plus a
		/// one-based counter, such as Extrinsic1.txt. It shares the overwrite prompt, directory
		/// creation and clean-up with the point exports. A module failure on any image stops the
		/// remaining files.
		/// </summary>
		void ExportExtrinsic()
		{
			int iSelectedImageCount = GetSelectedImageCount();
			double[] dTransVect;
			double[] dRotationMatrix;
			double[] dInvExtrMat;
			bool bProceed = true;

			FileInfo Fileout;
			StreamWriter sw = null;
			string sLine, sFilePath;
			string sErrorTitle = rm.GetString("error_title", culture);
			string sMessage;

			//==== Export parameters ======
			string sBaseFile = "";
			string sExpPath = "";
			
			ExportCalibData ExpForm;
			
			int[] iUsedIndex;
			StringBuilder lpImPath = new StringBuilder(m_iStrSize);

			//=== bool on confirmation on override message box ======
			bool bProceedSave, bMultipleAsk = false;
			string sSaveProjectMessageBox;
			string sSaveProjectTitle;
			string sAlwaysText, sOverwrite, sCancel;
			MessageBoxDialog MBox = new MessageBoxDialog();
			DialogResult dlgRes;

			DirectoryInfo di = null;
			
			//------------------------------------
			
			this.Cursor = Cursors.WaitCursor;
			
			if (bProceed)
			{
				if (iSelectedImageCount == 0 || CalibrationForm.cbGetCalibrationStatus() == 0)
				{
					bProceed = false;
					sMessage = rm.GetString("NoDataExport", culture);
					MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}

			//=+=
			dTransVect = new double[3];
			dRotationMatrix = new double[9];
			dInvExtrMat = new double[16];
			// GetImagesID fills iUsedIndex with the image IDs in selection order, one slot per
			// selected image.
			iUsedIndex = new int[iSelectedImageCount];

			if (bProceed)
			{
				if (bProceed)
				{
					//=== Get export information and infile info ========
					CalibrationForm.cbGetImagePath(0, lpImPath);
					ExpForm = new ExportCalibData(culture);
					ExpForm.m_sExportDirectory = Path.GetDirectoryName(lpImPath.ToString());
					ExpForm.m_sBaseFileSuffix = "Extrinsic";
					
					if (ExpForm.ShowDialog(this) == DialogResult.OK)
					{
						sExpPath = ExpForm.m_sExportDirectory;
						if (sExpPath.Substring(sExpPath.Length - 1, 1) != "\\")
							sExpPath += "\\";
						sBaseFile = ExpForm.m_sBaseFileSuffix;
						// GetDirectoryName on a path with a trailing backslash yields the folder
						// itself; for example, "D:\out\" gives "D:\out".
						MySettings.SetSelDir(Path.GetDirectoryName(sExpPath));
					}
					else
					{
						bProceed = false;
					}
				}
			}

			if (bProceed && !Directory.Exists(sExpPath))
			{
				//=== Create directory ============
				try
				{
					di = Directory.CreateDirectory(sExpPath);
				}
				catch (Exception ex)
				{
					sMessage = ex.Message;
					MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					bProceed = false;
				}
			}
			
			if (bProceed)
			{
				nfi.NumberDecimalSeparator = ".";
				nfi.NumberGroupSeparator = "";
				// Six decimals are set in the shared nfi, and they stay set for later exports that
				// do not change them.
				nfi.NumberDecimalDigits = 6;

				GetImagesID(iUsedIndex);
				
				//-- Init boolean -------------
				bMultipleAsk = false; //init to false
				bProceedSave = true; //if not test will check file on disk
				//--- Messages to show ---------
				sSaveProjectTitle = rm.GetString("SaveProjectQuestionTitle", culture);
				
				sAlwaysText = rm.GetString("ask_again", culture);
				sOverwrite = rm.GetString("yes_text", culture);
				sCancel = rm.GetString("no_text", culture);

				for (int i = 0; i < iSelectedImageCount; i++)
				{
					if (!bProceed)
						break;
					
					// Parameters are fetched by position i in the selection, filling the
					// translation, the 3x3 rotation and the 4x4 dInvExtrMat arrays allocated once
					// above and reused for each image.
					if (bProceed && CalibrationForm.cbGetExtrinsicImagePars(i, dTransVect, dRotationMatrix, dInvExtrMat) == 0)
					{
						bProceed = false;
						sMessage = rm.GetString("NoDataExport", culture);
						MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}

					if (bProceed)
					{
						CalibrationForm.cbGetImagePath(iUsedIndex[i], lpImPath);
						// The name uses a one-based counter, not the image name; for example, i=2
						// with base "Extrinsic" gives "D:\out\Extrinsic3.txt".
						sFilePath = sExpPath + sBaseFile + (i+1).ToString() + ".txt";

						//=== Message confirm overwrite file ========
						if (File.Exists(sFilePath) && !bMultipleAsk)
						{
							sSaveProjectMessageBox = rm.GetString("FileExists1", culture) + Path.GetFileNameWithoutExtension(sFilePath) + rm.GetString("FileExists2", culture);
							dlgRes = MBox.ShowDialog(sSaveProjectTitle, sSaveProjectMessageBox, sAlwaysText, sOverwrite, sCancel, ref bMultipleAsk);
							if (dlgRes == DialogResult.Cancel)
								bProceedSave = false;
							else
								bProceedSave = true;
						}

						//=== output file ========
						if (bProceedSave || !File.Exists(sFilePath))
						{
							Fileout = new FileInfo(sFilePath);
							
							try
							{
								sw = Fileout.CreateText();

								// dInvExtrMat is read row-major, so row r is elements 4r to 4r+3,
								// written as one line of four values.
								for (int row = 0; row < 4; row++)
								{
									sLine = dInvExtrMat[row * 4].ToString("N", nfi) + "  ";
									sLine = sLine + dInvExtrMat[row * 4 + 1].ToString("N", nfi) + "  ";
									sLine = sLine + dInvExtrMat[row * 4 + 2].ToString("N", nfi) + "  ";
									sLine += dInvExtrMat[row * 4 + 3].ToString("N", nfi);
									sw.Write(sLine);
									sw.Write(sw.NewLine);
								}
								sw.Close();
							}
							catch (Exception ex)
							{
								sMessage = ex.Message;
								if (sw != null) sw.Close();
								MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								bProceed = false;
							}
						}
					}
				}
			}


			if (di != null && di.GetFiles().Length == 0)
			{
				di.Delete();
			}

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Menu handler that runs the per-image 4x4 extrinsic export.
		/// </summary>
		void ExportExtrinsicPars_II_Menu_Click(object sender, System.EventArgs e)
		{
			ExportExtrinsic();
		}

		/// <summary>
		/// Overload that writes the plain intrinsic file.
		/// </summary>
		void ExportIntrinsic(bool isDistortion)
		{
			ExportIntrinsic(isDistortion, false);
		}

		/// <summary>
		/// Writes intrinsic data to one file chosen in a save dialog. The plain form is the 3x3
		/// matrix with focal lengths and principal point. The extended form writes labelled
		/// sections: zero view and projection matrices, the same 3x3 matrix, four distortion
		/// values, a zero position, and image 0's 4x4 dInvExtrMat.
		/// </summary>
		void ExportIntrinsic(bool isDistortion, bool in_bIsExtended)
		{
			bool bProceed = true;

			FileInfo Fileout;
			StreamWriter sw = null;
			string sLine;
			SaveFileDialog saveFileDialog;
			string sMessage;
			string sErrorTitle = rm.GetString("error_title", culture);
			double[] dXFocLen, dYFocLen, dXPrincPoint, dYPrincPoint;
			double[] dInvExtrMat, dTransVect, dRotationMatrix, dDist, dDistErr;
			// Zero entries in the extended file go through the same "N" format as the other
			// values, giving "0.000000" with six decimals.
			double dZero = 0;

			this.Cursor = Cursors.WaitCursor;
			
			if (bProceed)
			{
				if (CalibrationForm.cbGetCalibrationStatus() == 0)
				{
					bProceed = false;
					sMessage = rm.GetString("NoDataExport", culture);
					MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			
			dXFocLen = new double[1];
			dYFocLen = new double[1];
			dXPrincPoint = new double[1];
			dYPrincPoint = new double[1];
			dTransVect = new double[3];
			dRotationMatrix = new double[9];
			dInvExtrMat = new double[16];
			
			if (bProceed && CalibrationForm.cbGetIntrinsicPars(dXFocLen, dYFocLen, dXPrincPoint, dYPrincPoint) == 0)
			{
				bProceed = false;
				sMessage=rm.GetString("NoDataExport", culture);
				MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			
			// Image 0's extrinsic data is fetched for both forms, so a 0 return stops even the
			// plain export, which does not write it.
			if (bProceed && CalibrationForm.cbGetExtrinsicImagePars(0, dTransVect, dRotationMatrix, dInvExtrMat) == 0)
			{
				bProceed = false;
				sMessage=rm.GetString("NoDataExport", culture);
				MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			saveFileDialog = new SaveFileDialog();
			
			if (bProceed)
			{
				saveFileDialog.Filter = "Text Files|*.txt";
				saveFileDialog.FilterIndex = 1;
				// Only the proposed file name depends on the form; the user can change it in the
				// dialog.
				if (in_bIsExtended)
				{
					saveFileDialog.FileName = "Combined.txt";
				}
				else
				{
					saveFileDialog.FileName = "Intrinsic.txt";
				}
				saveFileDialog.InitialDirectory = MySettings.GetSelDir();

				if ((saveFileDialog.ShowDialog()!=DialogResult.OK) && (saveFileDialog.FileName.Length>0))
					bProceed = false;
			}

			if (bProceed)
				MySettings.SetSelDir(Path.GetDirectoryName(saveFileDialog.FileName));
			
			if (bProceed)
			{
				nfi.NumberDecimalSeparator = ".";
				nfi.NumberGroupSeparator = "";
				
				Fileout = new FileInfo(saveFileDialog.FileName);
				
				try
				{
					sw = Fileout.CreateText();

					// The plain form writes fixed "0" and "1" entries as literals, so only the
					// focal lengths and the principal point follow the nfi digit count.
					if (!in_bIsExtended)
					{
						sLine = dXFocLen[0].ToString("N", nfi) + "  ";
						sLine = sLine + "0  ";
						sLine += dXPrincPoint[0].ToString("N", nfi);
						sw.Write(sLine);
						sw.Write(sw.NewLine);
						
						sLine = "0  ";
						sLine = sLine + dYFocLen[0].ToString("N", nfi) + "  ";
						sLine += dYPrincPoint[0].ToString("N", nfi);
						sw.Write(sLine);
						sw.Write(sw.NewLine);
						
						sLine = "0  0  1";
						sw.Write(sLine);
						sw.Write(sw.NewLine);
					}
					else
					{
						// -- View transformation matrix
						nfi.NumberDecimalDigits = 6;
						sLine = "=== View Transform ===";
						sw.WriteLine(sLine);

						// Four fixed rows of zeros stand in the 4x4 view matrix, and the same is
						// done for the projection matrix below.
						sLine = "0.0 0.0 0.0 0.0";
						for (int i = 0; i < 4; i++)
						{
							sw.WriteLine(sLine);
						}

						// -- Projection transformation matrix
						sLine = "=== Projection Transform ===";
						sw.WriteLine(sLine);

						sLine = "0.0 0.0 0.0 0.0";
						for (int i = 0; i < 4; i++)
						{
							sw.WriteLine(sLine);
						}

						// -- Intrinsic
						sLine = "=== Intrinsic ===";
						sw.WriteLine(sLine);

						// Row 1 is fx 0 cx, row 2 is 0 fy cy, and row 3 is 0 0 1.
						sLine = dXFocLen[0].ToString("N", nfi) + " "
						    + dZero.ToString("N", nfi) + " "
						    + dXPrincPoint[0].ToString("N", nfi);
						sw.WriteLine(sLine);
						sLine = dZero.ToString("N", nfi) + " "
						    + dYFocLen[0].ToString("N", nfi) + " "
						    + dYPrincPoint[0].ToString("N", nfi);
						sw.WriteLine(sLine);
						sLine = dZero.ToString("N", nfi) + " "
						    + dZero.ToString("N", nfi) + " "
							+ (dZero+1).ToString("N", nfi);
						sw.WriteLine(sLine);

						//----- Distortion parameters ---
						dDist = new double[4];
						dDistErr = new double[4];
						
						// Fills four distortion values and four matching dDistErr values; only
						// dDist is written to the file.
						CalibrationForm.cbGetDistortion(dDist, dDistErr);

						//---- Estimated -----------------
						sLine = "=== Distortion ===";
						sw.WriteLine(sLine);
						// The four values go on one line, each followed by a space, including the
						// last.
						sLine = dDist[0].ToString("N", nfi) + " "
						      + dDist[1].ToString("N", nfi) + " "
						      + dDist[2].ToString("N", nfi) + " " + dDist[3].ToString("N", nfi) + " ";
						sw.WriteLine(sLine);

						// -- Camera position
						sLine = "=== Position ===";
						sw.WriteLine(sLine);

						sLine = "0.0 0.0 0.0";
						sw.WriteLine(sLine);
						
						// -- Camera orientation
						sLine = "=== Extrinsic ===";
						sw.WriteLine(sLine);

						// The same row-major 4x4 layout as the per-image extrinsic files, here for
						// image 0.
						for (int i = 0; i < 4; i++)
						{
							sLine = dInvExtrMat[i * 4].ToString("N", nfi) + "  ";
							sLine = sLine + dInvExtrMat[i * 4 + 1].ToString("N", nfi) + "  ";
							sLine = sLine + dInvExtrMat[i * 4 + 2].ToString("N", nfi) + "  ";
							sLine += dInvExtrMat[i * 4 + 3].ToString("N", nfi);
							sw.WriteLine(sLine);
						}
					}
					sw.Close();
				}
				catch (Exception ex)
				{
					sMessage = ex.Message;
					if (sw != null) sw.Close();
					MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					bProceed = false;
				}
			}
			
			this.Cursor = Cursors.Default;
		}



		/// <summary>
		/// Menu handler for the plain 3x3 intrinsic file.
		/// </summary>
		void ExportIntrinsicParsMenu_Click(object sender, System.EventArgs e)
		{
			ExportIntrinsic(false);
		}
		
		/// <summary>
		/// Writes the covariance matrix from the module as a square table, one row per line, with
		/// each value followed by a tab. The size is read first, then the matrix is fetched into a
		/// flat row-major array, and the destination is chosen in a save dialog.
		/// </summary>
		void ExportCovariationMenu_Click(object sender, System.EventArgs e)
		{
			bool bProceed = true;

			FileInfo Fileout;
			StreamWriter sw = null;
			
			SaveFileDialog saveFileDialog;
			string sMessage;
			string sErrorTitle = rm.GetString("error_title", culture);
			double[] dCovMatrix;
			int[] covMatrixSize;
			int iCovMatrixDim = 0;
			
			this.Cursor = Cursors.WaitCursor;
			
			if (bProceed)
			{
				if (CalibrationForm.cbGetCalibrationStatus() == 0)
				{
					bProceed = false;
					sMessage = rm.GetString("NoDataExport", culture);
					MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			
			// A one-element array serves as the output slot for the size.
			covMatrixSize = new int[1];
			if (bProceed && CalibrationForm.cbGetCovariationSize(covMatrixSize) == 0)
			{
				bProceed = false;
				sMessage = rm.GetString("NoDataExport", culture);
				MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			if (bProceed)
			{
				iCovMatrixDim = covMatrixSize[0];
				// A size of zero or less is treated as no data.
				if (iCovMatrixDim <= 0)
				{
					bProceed = false;
					sMessage = rm.GetString("NoDataExport", culture);
					MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}

			// If an earlier step failed, iCovMatrixDim is still 0 and this array is empty; the
			// module is then not called, because bProceed is already false.
			dCovMatrix = new double[iCovMatrixDim * iCovMatrixDim];

			if (bProceed && CalibrationForm.cbGetCovariationMatrix(dCovMatrix) == 0)
			{
				bProceed = false;
				sMessage = rm.GetString("NoDataExport", culture);
				MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			
			saveFileDialog = new SaveFileDialog();

			if (bProceed)
			{
				saveFileDialog.Filter = "Text Files|*.txt";
				saveFileDialog.FilterIndex = 1;
				saveFileDialog.FileName = "CovariationMatrix.txt";
				saveFileDialog.InitialDirectory = MySettings.GetSelDir();

				if ((saveFileDialog.ShowDialog() != DialogResult.OK) && (saveFileDialog.FileName.Length > 0))
					bProceed = false;
			}

			if (bProceed)
				MySettings.SetSelDir(Path.GetDirectoryName(saveFileDialog.FileName));
			
			if (bProceed)
			{
				// Only the decimal separator and the digit count are set here; the group separator
				// is left as the shared nfi holds it.
				nfi.NumberDecimalSeparator = ".";
				nfi.NumberDecimalDigits = 6;

				Fileout = new FileInfo(saveFileDialog.FileName);

				try
				{
					sw = Fileout.CreateText();

					for (int row = 0; row < iCovMatrixDim; row++)
					{
						for (int col = 0; col < iCovMatrixDim; col++)
						{
							// Element (row, col) sits at row*dim + col; for example, with dim 3,
							// row 1 and column 2 read index 5.
							sw.Write(dCovMatrix[row * iCovMatrixDim + col].ToString("N", nfi) + "\t");
						}
						sw.Write(sw.NewLine);
					}
					sw.Close();
				}
				catch (Exception ex)
				{
					sMessage = ex.Message;
					if (sw != null) sw.Close();
					MessageBox.Show(sMessage, sErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					bProceed = false;
				}
			}
			
			this.Cursor = Cursors.Default;
		}
	}
	
}
