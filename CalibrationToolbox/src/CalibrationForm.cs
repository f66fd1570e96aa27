/*
 * Holds the state of one camera-calibration session and declares the native entry points it calls:
 * DetectionManagerMdl.dll for images, video frames, board templates and point detection;
 * CalibrationSolverMdl.dll for solving and reading back camera parameters, errors, reprojections
 * and covariance; UndistortMdl.dll for correcting image files; and kernel32 for INI-file access.
 * The constructor normalises the program directory, reads the interface language through a
 * SettingsReader, and asks for a language when none is stored. It then builds the culture, the
 * calibration project and the picture box in that order. Closing the language dialog without OK
 * ends the process before any of these exist.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Runtime.InteropServices; 
using System.Globalization;

namespace CalibrationToolbox
{
	/// <summary>
	/// Main window of the calibration toolbox.
	/// </summary>
	public partial class CalibrationForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Number format taken from en-US with user overrides turned off (false), so text formatted
		/// or parsed through it keeps a period as decimal separator whatever the machine's regional
		/// settings are.
		/// </summary>
		NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;

		int[]   m_iSelCalibType = {-1, };

		//------------------------Drawing---------------------------	
		bool	m_bDrawPointsMode		= true;
		bool	m_bPaintBackgroundMode	= true;
		bool	m_bPaintMode			= true;

		Color		m_DetectedColor		= Color.FromArgb(51,0,204);
		Color		m_UndetectedColor	= Color.FromArgb(255,102,51);
		Color		m_NeverTryDetect	= Color.Black;

		const int	m_iStrSize = 2048;
		/// <summary>
		/// Looks up resources with base name "CalibrationToolbox.myRes" in the assembly that
		/// defines FieldSize; lookups can pass the culture field to get the language picked in the
		/// constructor.
		/// </summary>
		private System.Resources.ResourceManager rm =
			new System.Resources.ResourceManager("CalibrationToolbox.myRes",
			typeof(CalibrationToolbox.FieldSize).Assembly); 

		/// <summary>
		/// Stays null until the constructor builds it from the stored or chosen language name; the
		/// same object is then handed to the calibration project.
		/// </summary>
		private System.Globalization.CultureInfo culture;
		//---------------------------Project--------------------------------
		ProjectType	 currentProject = ProjectType.PROJECT_START;
		/// <summary>
		/// Created in the constructor from the program directory with a trailing backslash; it
		/// supplies the stored language and saves a newly chosen one.
		/// </summary>
		private     SettingsReader MySettings;
		private string m_sPathToProject;
		string       videoPath = "";

		/// <summary>
		/// Built in the constructor only after the culture exists, because it is given that
		/// culture.
		/// </summary>
		private CalibrationProject CalibProj;

		bool	     bSaveUpdate;

		//----------------------------Image Objects----------------------------
		bool		m_bProjectActive;
		ArrayList	m_sSourceFiles;
		const int	m_iMaxFrameCount = 99;

		//----------User's test-------------------
		ArrayList	m_dImageErrorX;
		/// <summary>
		/// Allocated empty as the constructor's last step, together with m_dImageErrorX, so neither
		/// list exists if the language dialog was cancelled.
		/// </summary>
		ArrayList	m_dImageErrorY;

		string		m_sOutUndistortDir;
		string		m_sBaseUndistortSuffix;

		//--------------------Abort Process-------------------
		bool		m_bStop;
		bool		m_bActiveProcess;

		//----------------------------Controls----------------------------
		private CalibPictureBox PicBox;
		public SourceType currentSource;
		private MyTreeView ImageTree;
		private System.Windows.Forms.MainMenu ToolboxMenu;
		private System.Windows.Forms.ToolBarButton AddImageBut;
		private System.Windows.Forms.ToolBarButton RemoveImageBut;
		private System.Windows.Forms.ToolBarButton ImportFromVideoBut;
		private WToolBar ImagesToolbar;
		private System.Windows.Forms.MenuItem FileMenu;
		private System.Windows.Forms.MenuItem Separator2;
		private System.Windows.Forms.MenuItem ObjSizeMenu;
		private System.Windows.Forms.MenuItem ObjDetectMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem SqrDetMenu;
		private System.Windows.Forms.MenuItem HolesDetMenu;
		private System.Windows.Forms.MenuItem OpenCVDetMenu;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem FieldSizeMenu;
		private System.Windows.Forms.MenuItem DetectImageMenu;
		private System.Windows.Forms.MenuItem DetectAllMenu;
		private System.Windows.Forms.ImageList ToolbarImageList;
		private System.Windows.Forms.MenuItem SaveProjectMenu;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem ExportMenu;
		private System.Windows.Forms.MenuItem ZhangExportMenu;
		private System.Windows.Forms.MenuItem WH_ExportMenu;
		private System.Windows.Forms.StatusBar CalibStatusBar;
		private System.Windows.Forms.HelpProvider CalibHelpProvider;
		private System.Windows.Forms.MenuItem HelpMenu;
		private System.Windows.Forms.MenuItem ExportExtrinsicParsMenu;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem EnglishMenu;
		private System.Windows.Forms.MenuItem RussianMenu;
		private System.Windows.Forms.MenuItem LanguageMenu;
		private System.Windows.Forms.MenuItem ExitMenu;
		private System.Windows.Forms.MenuItem NewProjectMenu;
		private System.Windows.Forms.MenuItem OpenProjectMenu;
		private System.Windows.Forms.MenuItem CloseProjectMenu;
		private System.Windows.Forms.MenuItem DetectionMethodMenu;
		private System.Windows.Forms.MenuItem HelpMainMenu;
		private System.Windows.Forms.MenuItem CalibrationMainMenu;
		private System.Windows.Forms.MenuItem AboutMenu;
		private System.Windows.Forms.MenuItem CalibrationMenu;
		private System.Windows.Forms.MenuItem SaveAsMenu;
		private MyTabPage ObjDetectPage;
		private System.Windows.Forms.TabPage CalibratePage;
		private MyTabPage ReprojectPage;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem AddImageMenu;
		private System.Windows.Forms.MenuItem ImportFromVideoMenu;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem RemoveImageMenu;
		private System.Windows.Forms.ListView ResultsList;
		private System.Windows.Forms.MenuItem CbTypeMenu;
		private System.Windows.Forms.MenuItem NativeCbTypeMenu;
		private System.Windows.Forms.MenuItem ModifCbTypeMenu;
		private System.Windows.Forms.TabControl cbTabCtrl;
		private System.Windows.Forms.TabPage HelperTab;
		private System.Windows.Forms.RichTextBox HelperText;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem ClearResultsMenu;
		private System.Windows.Forms.MenuItem UndistortMainMenu;
		private System.Windows.Forms.MenuItem UndistortMenuItem;
		private System.Windows.Forms.MenuItem CheckAllMenu;
		private System.Windows.Forms.MenuItem UnCheckAllMenu;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem ExportExtrinsicPars_II_Menu;
		private System.Windows.Forms.MenuItem ExportIntrinsicParsMenu;
		private System.Windows.Forms.ProgressBar cbProgressBar;
		private System.Windows.Forms.Button StopButton;
		private System.Windows.Forms.MenuItem UndistortSelImItem;
		private System.Windows.Forms.MenuItem RemoveAllImagesMenu;
		private MyTabPage DensityPage;
		private System.Windows.Forms.MenuItem ExportCovariationMenu;
		private System.Windows.Forms.ToolBarButton NewProjectBut;
		private System.Windows.Forms.ToolBarButton OpenProjectBut;
		private System.Windows.Forms.ToolBarButton SaveProjectBut;
		private System.Windows.Forms.ToolBarButton DetectButton;
		private System.Windows.Forms.ToolBarButton DetectAllButton;
		private System.Windows.Forms.ToolBarButton CalibrateBut;
		private System.Windows.Forms.ToolBarButton ZoomInButton;
		private System.Windows.Forms.ToolBarButton ZoomOutButton;
		private System.Windows.Forms.ToolBarButton FitButton;
		private System.Windows.Forms.Label ImagesLabel;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.Label m_CalibrateText;
		private System.Windows.Forms.Label m_CalibrateText2;
		private System.Windows.Forms.MenuItem ExportIntrinsicDistortMenu;
		private System.Windows.Forms.MenuItem CombDetMenu;
		private System.Windows.Forms.MenuItem NewCbTypeMenu;
		private System.Windows.Forms.MenuItem ResizeMethodMenu;
		private System.Windows.Forms.MenuItem NeverResizeMenu;
		private System.Windows.Forms.MenuItem AlwaysResizeMenu;
		private System.Windows.Forms.MenuItem IffailureResizeMenu;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem ExportTransitionParsMenu;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem ExportSpecialMenu;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Every import in this class uses default marshalling with no CharSet, so string arguments
		/// reach the native code as ANSI strings. The int[] and double[] arguments are passed as
		/// pointers to the array data, and native writes into them show up in the managed arrays.
		/// Only the pointer crosses the boundary, never the length, so every output array must be
		/// allocated by the caller and be large enough for what the native side writes.
		/// </summary>
		[DllImport("DetectionManagerMdl.dll")]
		public static extern int   cbGetBadImageSizeFlag();

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int   cbGetBadImageFormatFlag();

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int  cbAddImage(System.String in_cPathToImage);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern void cbRemoveImage(int in_iImageIndex);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int cbLoadVideo(System.String in_sPathToVideo, int in_iStepLength);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int cbGetFrameCount(System.String in_sPathToVideo);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int cbSetBoardSize(int in_iTemplCount, int[] in_iWidth, int[] in_iHeight);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int cbObjectDetect(int in_iImageIndex, int in_iMethod, int in_iResize, int[] out_bResult);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int cbSetFieldSize(int in_iTemplCount, double[] in_dFieldSize);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern void cbRemoveAllImages();
		//---------------------------------------------------
		[DllImport("DetectionManagerMdl.dll")]
		public static extern int cbGetBoardCount();

		[DllImport("DetectionManagerMdl.dll")]
		public static extern double cbGetFieldSize(int in_iTemplateNumber);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int cbGetBoardWidth(int in_iTemplateNumber);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int cbGetBoardHeight(int in_iTemplateNumber);
		//--------------------------------------------------------------------
		[DllImport("DetectionManagerMdl.dll")]
		public static extern void cbGetImagePath(int in_iImageIndex, System.Text.StringBuilder out_ImPath);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int   cbGetImageStatus(int in_iImageIndex);
		
		/// <summary>
		/// Fills several caller-allocated arrays in one call: point counts, image sizes, point
		/// coordinates and detection masks for the listed image IDs. Each array must be sized for
		/// in_iImageCount images, and the point arrays for all their points.
		/// </summary>
		[DllImport("DetectionManagerMdl.dll")]
		public static extern int   cbGetDetectionInfo(int in_iImageCount, int in_iBoardNumber, int[] in_ImagesID, int[] out_PointCounts, int[] out_iImageWidth, int[] out_iImageHeight,
															 double[] out_PointsX, double[] out_PointsY, int[] out_DetectedMask);
		//--------------------------------------------------------------------
		[DllImport("DetectionManagerMdl.dll")]
		public static extern int cbInsertImage(System.String in_cPathToImage, int in_iIndex);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int  cbGetFrame(int in_iFrameIndex, byte[] buffer);

		[DllImport("DetectionManagerMdl.dll")]
		public static extern int  cbGetFrameSize();

		[DllImport("DetectionManagerMdl.dll")]
		public static extern void cbGetDetectedMask(int in_iImageNumber, int[] out_iMask);

		//---------------------------------Calibration Functions--------------------------	
		//in_iCalibType : calibration type
		[DllImport("CalibrationSolverMdl.dll")]
		public static extern int cbCalibrate(int in_iBoardCount, int[] in_iBoardWidth, int[] in_iBoardHeight, double[] in_dFieldSize,
							int in_iImageCount, int[] in_PointCounts, int[] in_iDetectedMask, 
							int in_iImageWidth, int in_iImageHeight, double[] in_ImagePointsX, double[] in_ImagePointsY, int in_iCalibType);

		/// <summary>
		/// Returns camera parameters and their errors only through the arrays passed in, so each
		/// must already have room for the values written.
		/// </summary>
		[DllImport("CalibrationSolverMdl.dll")]
		public static extern void cbGetCameraPars(double[] out_dF1, double[] out_dF2, double[] out_dPrincipalX, 
												double[] out_dPrincipalY, double[] out_Dist, double[] out_AllParsErrors);

		[DllImport("CalibrationSolverMdl.dll")]
		public static extern void cbGetWorldPoints(int[] in_iBoardWidth, int[] in_iBoardHeight, double[] in_dFieldSize,
			   int in_iImageCount, int in_iBoardCount, int[] in_iDetectedMask,
			   double[] out_WorldPointsX, double[] out_WorldPointsY);

		[DllImport("CalibrationSolverMdl.dll")]
		public static extern int cbGetCalibrationStatus();

		[DllImport("CalibrationSolverMdl.dll")]
		public static extern void cbGetAllImagesError(double[] out_dPixX, double[] out_dPixY);
		[DllImport("CalibrationSolverMdl.dll")]
		public static extern void cbGetImageErrors(int ImageId, double[] out_dPixX, double[] out_dPixY);

		[DllImport("CalibrationSolverMdl.dll")]
		public static extern int cbGetReprojectionPoints(int in_iImageId, double[] out_dRepX, double[] out_dRepY);

		[DllImport("CalibrationSolverMdl.dll")]
		public static extern int cbGetExtrinsicPars(double[] out_dTransVect, double[] out_dRotationVect);
		[DllImport("CalibrationSolverMdl.dll")]
		public static extern int cbGetIntrinsicPars(double[] out_dF1, double[] out_dF2, double[] out_dPrincipalX, 
												double[] out_dPrincipalY);
		[DllImport("CalibrationSolverMdl.dll")]
		public static extern int cbGetExtrinsicImagePars(int in_iImageId, double[] out_TransVect, double[] out_RotationMatrix, double[] out_InverseExtrinsicMat);

		/// <summary>
		/// Writes the covariance dimensions into a caller array; like cbGetCovariationMatrix, it
		/// gets no buffer length, so the matrix array has to match those dimensions.
		/// </summary>
		[DllImport("CalibrationSolverMdl.dll")]
		public static extern int cbGetCovariationSize(int[] out_dCovMatrixSize);

		[DllImport("CalibrationSolverMdl.dll")]
		public static extern int cbGetCovariationMatrix(double[] out_dCovMatrix);

		[DllImport("CalibrationSolverMdl.dll")]
		public static extern void cbGetDistortion(double[] out_Dist, double[] out_DistErr);

		
		[DllImport("CalibrationSolverMdl.dll")]
		public static extern int cbGetTransitionPars(double[] out_dTransVect, double[] out_dRotVect);


		[DllImport("CalibrationSolverMdl.dll")]
		public static extern int cbGetBaseTemplate();

		/// <summary>
		/// Parameters named out_ here are arrays the caller fills and passes in; they set the
		/// camera model, and cbUndistort then reads a source image file and writes the corrected
		/// image to the destination path.
		/// </summary>
		[DllImport("UndistortMdl.dll")]
		public static extern void cbSetUndistortInfo(double[] out_dF1, double[] out_dF2, double[] out_dPrincipalX, 
												double[] out_dPrincipalY, double[] out_Dist);
		[DllImport("UndistortMdl.dll")]
		public static extern int cbUndistort(string in_sSourceFile, string in_sDestFile);

		//------------------------------------Camera Calibration file--------------
		[DllImport("Kernel32.dll")]
		public static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

		/// <summary>
		/// Win32 INI reader: copies the value of key in section, or defaultValue when the key is
		/// absent, into result, writing at most size characters, and returns the number of
		/// characters copied.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32")]
		private static extern int GetPrivateProfileString(String section, String key, String defaultValue, StringBuilder result, int size, String fileName);

		//------------------------------------------------------------------------
		public CalibrationForm(string ExeDir)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// ExeDir must be non-empty: Substring on an empty string throws before any settings
			// are read.
			string sPath = ExeDir;
			// Makes sure the directory ends with a backslash, e.g. "C:\Tools" becomes "C:\Tools\"
			// while "C:\Tools\" is left as it is.
			if(sPath.Substring(sPath.Length - 1, 1) != "\\")
				sPath += "\\";
			MySettings = new SettingsReader(sPath);

			// An empty string means no language has been stored yet, which is the only case that
			// shows the selection dialog.
			string sSelLanguage = MySettings.GetSelLanguage();

			if(sSelLanguage == ""){
				SelectLanguage dLanguage = new SelectLanguage();
				if(dLanguage.ShowDialog() == DialogResult.OK)
				{
					// Index 0 gives "en-US" and index 1 gives "ru-RU"; any other index falls back
					// to "en-US", so sSelLanguage is never empty after an OK.
					switch(dLanguage.m_iSelectLanguageIndex){
						case 0:
							sSelLanguage = "en-US";
							break;
						case 1:
							sSelLanguage = "ru-RU";
							break;
						default:
							sSelLanguage = "en-US";
							break;
					}
					// Saves the chosen name through the settings reader; when a language is
					// already stored, this branch is skipped and nothing is written.
					MySettings.SetSelLanguage(sSelLanguage);
				}
				else
				{
					// Cancelling the dialog ends the program before culture, CalibProj, PicBox and
					// the error lists are created, so no window is shown.
					Environment.Exit(0);
					return;
				}
			}

			// Turns the stored or chosen name into a specific culture; a neutral name such as "ru"
			// would map to a specific one, while a name the platform does not know makes this call
			// throw.
			culture = CultureInfo.CreateSpecificCulture(sSelLanguage);

			CalibProj = new CalibrationProject(culture);
			// The picture box is added to the object-detection page's controls first, and its
			// position, size and tab settings are set afterwards.
			PicBox = new CalibPictureBox();
			
			this.ObjDetectPage.Controls.Add(this.PicBox);
			this.PicBox.Location = new System.Drawing.Point(0, 0);
			this.PicBox.Name = "PicBox";
			this.PicBox.Size = new System.Drawing.Size(200, 200);
			this.PicBox.TabIndex = 0;
			this.PicBox.TabStop = false;
			// The box fills the page and stretches with it.
			this.PicBox.Dock = System.Windows.Forms.DockStyle.Fill;

			// Mouse movement and clicks over the image go to this form's own handlers, which can
			// read the form's drawing and project fields.
			PicBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PicBox_MouseMove);
			PicBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PicBox_MouseDown);
			
			m_dImageErrorX = new ArrayList();
			m_dImageErrorY = new ArrayList();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose (disposing true); the
			// base form's cleanup runs in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

	}
}
