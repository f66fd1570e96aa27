using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace CalibrationToolbox
{
	public partial class CalibrationForm : Form
	{
		#region Intialization of Components
		/// <summary>
		/// Menu Index values and toolbar button ImageIndex values must match their positions in
		/// AddRange and ToolbarImageList.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibrationForm));
			this.ToolboxMenu = new System.Windows.Forms.MainMenu(this.components);
			this.FileMenu = new System.Windows.Forms.MenuItem();
			this.NewProjectMenu = new System.Windows.Forms.MenuItem();
			this.OpenProjectMenu = new System.Windows.Forms.MenuItem();
			this.SaveProjectMenu = new System.Windows.Forms.MenuItem();
			this.SaveAsMenu = new System.Windows.Forms.MenuItem();
			this.CloseProjectMenu = new System.Windows.Forms.MenuItem();
			this.Separator2 = new System.Windows.Forms.MenuItem();
			this.LanguageMenu = new System.Windows.Forms.MenuItem();
			this.EnglishMenu = new System.Windows.Forms.MenuItem();
			this.RussianMenu = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.ExitMenu = new System.Windows.Forms.MenuItem();
			this.ObjDetectMenu = new System.Windows.Forms.MenuItem();
			this.ObjSizeMenu = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.AddImageMenu = new System.Windows.Forms.MenuItem();
			this.RemoveImageMenu = new System.Windows.Forms.MenuItem();
			this.RemoveAllImagesMenu = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.ImportFromVideoMenu = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.CheckAllMenu = new System.Windows.Forms.MenuItem();
			this.UnCheckAllMenu = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.DetectionMethodMenu = new System.Windows.Forms.MenuItem();
			this.SqrDetMenu = new System.Windows.Forms.MenuItem();
			this.HolesDetMenu = new System.Windows.Forms.MenuItem();
			this.OpenCVDetMenu = new System.Windows.Forms.MenuItem();
			this.CombDetMenu = new System.Windows.Forms.MenuItem();
			this.ResizeMethodMenu = new System.Windows.Forms.MenuItem();
			this.NeverResizeMenu = new System.Windows.Forms.MenuItem();
			this.AlwaysResizeMenu = new System.Windows.Forms.MenuItem();
			this.IffailureResizeMenu = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.DetectImageMenu = new System.Windows.Forms.MenuItem();
			this.DetectAllMenu = new System.Windows.Forms.MenuItem();
			this.CalibrationMainMenu = new System.Windows.Forms.MenuItem();
			this.FieldSizeMenu = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.CbTypeMenu = new System.Windows.Forms.MenuItem();
			this.NativeCbTypeMenu = new System.Windows.Forms.MenuItem();
			this.ModifCbTypeMenu = new System.Windows.Forms.MenuItem();
			this.NewCbTypeMenu = new System.Windows.Forms.MenuItem();
			this.CalibrationMenu = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.ExportMenu = new System.Windows.Forms.MenuItem();
			this.ZhangExportMenu = new System.Windows.Forms.MenuItem();
			this.WH_ExportMenu = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.ExportExtrinsicParsMenu = new System.Windows.Forms.MenuItem();
			this.ExportExtrinsicPars_II_Menu = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.ExportIntrinsicParsMenu = new System.Windows.Forms.MenuItem();
			this.ExportIntrinsicDistortMenu = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.ExportTransitionParsMenu = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.ExportCovariationMenu = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.ExportSpecialMenu = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.ClearResultsMenu = new System.Windows.Forms.MenuItem();
			this.UndistortMainMenu = new System.Windows.Forms.MenuItem();
			this.UndistortSelImItem = new System.Windows.Forms.MenuItem();
			this.UndistortMenuItem = new System.Windows.Forms.MenuItem();
			this.HelpMainMenu = new System.Windows.Forms.MenuItem();
			this.HelpMenu = new System.Windows.Forms.MenuItem();
			this.AboutMenu = new System.Windows.Forms.MenuItem();
			this.ToolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this.CalibStatusBar = new System.Windows.Forms.StatusBar();
			this.CalibHelpProvider = new System.Windows.Forms.HelpProvider();
			this.cbProgressBar = new System.Windows.Forms.ProgressBar();
			this.StopButton = new System.Windows.Forms.Button();
			this.ImagesLabel = new System.Windows.Forms.Label();
			this.ImageTree = new CalibrationToolbox.MyTreeView();
			this.ImagesToolbar = new CalibrationToolbox.WToolBar();
			this.NewProjectBut = new System.Windows.Forms.ToolBarButton();
			this.OpenProjectBut = new System.Windows.Forms.ToolBarButton();
			this.SaveProjectBut = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.AddImageBut = new System.Windows.Forms.ToolBarButton();
			this.RemoveImageBut = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.ImportFromVideoBut = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.DetectButton = new System.Windows.Forms.ToolBarButton();
			this.DetectAllButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.CalibrateBut = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.ZoomInButton = new System.Windows.Forms.ToolBarButton();
			this.ZoomOutButton = new System.Windows.Forms.ToolBarButton();
			this.FitButton = new System.Windows.Forms.ToolBarButton();
			this.cbTabCtrl = new System.Windows.Forms.TabControl();
			this.ObjDetectPage = new CalibrationToolbox.MyTabPage();
			this.CalibratePage = new System.Windows.Forms.TabPage();
			this.ResultsList = new System.Windows.Forms.ListView();
			this.ReprojectPage = new CalibrationToolbox.MyTabPage();
			this.m_CalibrateText = new System.Windows.Forms.Label();
			this.DensityPage = new CalibrationToolbox.MyTabPage();
			this.m_CalibrateText2 = new System.Windows.Forms.Label();
			this.HelperTab = new System.Windows.Forms.TabPage();
			this.HelperText = new System.Windows.Forms.RichTextBox();
			this.cbTabCtrl.SuspendLayout();
			this.CalibratePage.SuspendLayout();
			this.ReprojectPage.SuspendLayout();
			this.DensityPage.SuspendLayout();
			this.HelperTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// ToolboxMenu
			// 
			this.ToolboxMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.FileMenu,
																						this.ObjDetectMenu,
																						this.CalibrationMainMenu,
																						this.UndistortMainMenu,
																						this.HelpMainMenu});
			// 
			// FileMenu
			// 
			this.FileMenu.Index = 0;
			this.FileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.NewProjectMenu,
																					 this.OpenProjectMenu,
																					 this.SaveProjectMenu,
																					 this.SaveAsMenu,
																					 this.CloseProjectMenu,
																					 this.Separator2,
																					 this.LanguageMenu,
																					 this.menuItem10,
																					 this.ExitMenu});
			this.FileMenu.Text = "File";
			// 
			// NewProjectMenu
			// 
			this.NewProjectMenu.Index = 0;
			this.NewProjectMenu.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.NewProjectMenu.Text = "New";
			this.NewProjectMenu.Click += new System.EventHandler(this.NewProjectMenuItem_Click);
			// 
			// OpenProjectMenu
			// 
			this.OpenProjectMenu.Index = 1;
			this.OpenProjectMenu.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.OpenProjectMenu.Text = "Open";
			this.OpenProjectMenu.Click += new System.EventHandler(this.OpenProjectMenuItem_Click);
			// 
			// SaveProjectMenu
			// 
			this.SaveProjectMenu.Enabled = false;
			this.SaveProjectMenu.Index = 2;
			this.SaveProjectMenu.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.SaveProjectMenu.Text = "Save";
			this.SaveProjectMenu.Click += new System.EventHandler(this.SaveProjectMenu_Click);
			// 
			// SaveAsMenu
			// 
			this.SaveAsMenu.Enabled = false;
			this.SaveAsMenu.Index = 3;
			this.SaveAsMenu.Text = "Save As...";
			this.SaveAsMenu.Click += new System.EventHandler(this.SaveAsMenu_Click);
			// 
			// CloseProjectMenu
			// 
			this.CloseProjectMenu.Enabled = false;
			this.CloseProjectMenu.Index = 4;
			this.CloseProjectMenu.Text = "Close";
			this.CloseProjectMenu.Click += new System.EventHandler(this.CloseProjectMenuItem_Click);
			// 
			// Separator2
			// 
			this.Separator2.Index = 5;
			this.Separator2.Text = "-";
			// 
			// LanguageMenu
			// 
			this.LanguageMenu.Index = 6;
			this.LanguageMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.EnglishMenu,
																						 this.RussianMenu});
			this.LanguageMenu.Text = "Language";
			// 
			// EnglishMenu
			// 
			this.EnglishMenu.Index = 0;
			this.EnglishMenu.Text = "English";
			this.EnglishMenu.Click += new System.EventHandler(this.EnglishMenu_Click);
			// 
			// RussianMenu
			// 
			this.RussianMenu.Index = 1;
			this.RussianMenu.Text = "Russian";
			this.RussianMenu.Click += new System.EventHandler(this.RussianMenu_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 7;
			this.menuItem10.Text = "-";
			// 
			// ExitMenu
			// 
			this.ExitMenu.Index = 8;
			this.ExitMenu.Text = "Exit";
			this.ExitMenu.Click += new System.EventHandler(this.ExitMenu_Click);
			// 
			// ObjDetectMenu
			// 
			this.ObjDetectMenu.Index = 1;
			this.ObjDetectMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.ObjSizeMenu,
																						   this.menuItem6,
																						   this.AddImageMenu,
																						   this.RemoveImageMenu,
																						   this.RemoveAllImagesMenu,
																						   this.menuItem5,
																						   this.ImportFromVideoMenu,
																						   this.menuItem7,
																						   this.CheckAllMenu,
																						   this.UnCheckAllMenu,
																						   this.menuItem1,
																						   this.DetectionMethodMenu,
																						   this.ResizeMethodMenu,
																						   this.menuItem2,
																						   this.DetectImageMenu,
																						   this.DetectAllMenu});
			this.ObjDetectMenu.Text = "Object detection";
			// 
			// ObjSizeMenu
			// 
			this.ObjSizeMenu.Index = 0;
			this.ObjSizeMenu.Text = "Set object size";
			this.ObjSizeMenu.Click += new System.EventHandler(this.ObjSizeMenu_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.Text = "-";
			// 
			// AddImageMenu
			// 
			this.AddImageMenu.Index = 2;
			this.AddImageMenu.Text = "Add Image";
			this.AddImageMenu.Click += new System.EventHandler(this.AddImageMenu_Click);
			// 
			// RemoveImageMenu
			// 
			this.RemoveImageMenu.Index = 3;
			this.RemoveImageMenu.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.RemoveImageMenu.Text = "Remove image";
			this.RemoveImageMenu.Click += new System.EventHandler(this.RemoveImageMenu_Click);
			// 
			// RemoveAllImagesMenu
			// 
			this.RemoveAllImagesMenu.Index = 4;
			this.RemoveAllImagesMenu.Text = "Remove all images";
			this.RemoveAllImagesMenu.Click += new System.EventHandler(this.RemoveAllImagesMenu_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 5;
			this.menuItem5.Text = "-";
			// 
			// ImportFromVideoMenu
			// 
			this.ImportFromVideoMenu.Index = 6;
			this.ImportFromVideoMenu.Text = "Import from video...";
			this.ImportFromVideoMenu.Click += new System.EventHandler(this.ImportFromVideoMenu_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 7;
			this.menuItem7.Text = "-";
			// 
			// CheckAllMenu
			// 
			this.CheckAllMenu.Index = 8;
			this.CheckAllMenu.Text = "Check All";
			this.CheckAllMenu.Click += new System.EventHandler(this.CheckAllMenu_Click);
			// 
			// UnCheckAllMenu
			// 
			this.UnCheckAllMenu.Index = 9;
			this.UnCheckAllMenu.Text = "Uncheck All";
			this.UnCheckAllMenu.Click += new System.EventHandler(this.UnCheckAllMenu_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 10;
			this.menuItem1.Text = "-";
			// 
			// DetectionMethodMenu
			// 
			this.DetectionMethodMenu.Index = 11;
			this.DetectionMethodMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.SqrDetMenu,
																								this.HolesDetMenu,
																								this.OpenCVDetMenu,
																								this.CombDetMenu});
			this.DetectionMethodMenu.Text = "Detection method";
			// 
			// SqrDetMenu
			// 
			this.SqrDetMenu.Index = 0;
			this.SqrDetMenu.Text = "Squares method";
			this.SqrDetMenu.Click += new System.EventHandler(this.SqrDetMenu_Click);
			// 
			// HolesDetMenu
			// 
			this.HolesDetMenu.Index = 1;
			this.HolesDetMenu.MergeOrder = 1;
			this.HolesDetMenu.Text = "Holes method";
			this.HolesDetMenu.Click += new System.EventHandler(this.HolesDetMenu_Click);
			// 
			// OpenCVDetMenu
			// 
			this.OpenCVDetMenu.Index = 2;
			this.OpenCVDetMenu.Text = "OpenCV Native";
			this.OpenCVDetMenu.Click += new System.EventHandler(this.OpenCVDetMenu_Click);
			// 
			// CombDetMenu
			// 
			this.CombDetMenu.Checked = true;
			this.CombDetMenu.Index = 3;
			this.CombDetMenu.Text = "Combinated method";
			this.CombDetMenu.Click += new System.EventHandler(this.CombDetMenu_Click);
			// 
			// ResizeMethodMenu
			// 
			this.ResizeMethodMenu.Index = 12;
			this.ResizeMethodMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.NeverResizeMenu,
																							 this.AlwaysResizeMenu,
																							 this.IffailureResizeMenu});
			this.ResizeMethodMenu.Text = "Reduce resolution before detecting";
			this.ResizeMethodMenu.Click += new System.EventHandler(this.ResizeMethodMenu_Click);
			// 
			// NeverResizeMenu
			// 
			this.NeverResizeMenu.Index = 0;
			this.NeverResizeMenu.Text = "No";
			this.NeverResizeMenu.Click += new System.EventHandler(this.NeverResizeMenu_Click);
			// 
			// AlwaysResizeMenu
			// 
			this.AlwaysResizeMenu.Index = 1;
			this.AlwaysResizeMenu.Text = "Always";
			this.AlwaysResizeMenu.Click += new System.EventHandler(this.AlwaysResizeMenu_Click);
			// 
			// IffailureResizeMenu
			// 
			this.IffailureResizeMenu.Checked = true;
			this.IffailureResizeMenu.Index = 2;
			this.IffailureResizeMenu.Text = "If failure with source size";
			this.IffailureResizeMenu.Click += new System.EventHandler(this.IffailureResizeMenu_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 13;
			this.menuItem2.Text = "-";
			// 
			// DetectImageMenu
			// 
			this.DetectImageMenu.Index = 14;
			this.DetectImageMenu.Text = "Detect image";
			this.DetectImageMenu.Click += new System.EventHandler(this.DetectImageMenu_Click);
			// 
			// DetectAllMenu
			// 
			this.DetectAllMenu.Index = 15;
			this.DetectAllMenu.Text = "Detect all";
			this.DetectAllMenu.Click += new System.EventHandler(this.DetectAllMenu_Click);
			// 
			// CalibrationMainMenu
			// 
			this.CalibrationMainMenu.Index = 2;
			this.CalibrationMainMenu.MdiList = true;
			this.CalibrationMainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.FieldSizeMenu,
																								this.menuItem8,
																								this.CbTypeMenu,
																								this.CalibrationMenu,
																								this.menuItem4,
																								this.ExportMenu,
																								this.menuItem3,
																								this.ClearResultsMenu});
			this.CalibrationMainMenu.Text = "Calibration";
			// 
			// FieldSizeMenu
			// 
			this.FieldSizeMenu.Index = 0;
			this.FieldSizeMenu.Text = "Set square size";
			this.FieldSizeMenu.Click += new System.EventHandler(this.FieldSizeMenu_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 1;
			this.menuItem8.Text = "-";
			// 
			// CbTypeMenu
			// 
			this.CbTypeMenu.Index = 2;
			this.CbTypeMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.NativeCbTypeMenu,
																					   this.ModifCbTypeMenu,
																					   this.NewCbTypeMenu});
			this.CbTypeMenu.Text = "Calibration type";
			// 
			// NativeCbTypeMenu
			// 
			this.NativeCbTypeMenu.Index = 0;
			this.NativeCbTypeMenu.Text = "Native OpenCV";
			this.NativeCbTypeMenu.Click += new System.EventHandler(this.NativeCbTypeMenu_Click);
			// 
			// ModifCbTypeMenu
			// 
			this.ModifCbTypeMenu.Index = 1;
			this.ModifCbTypeMenu.Text = "Modified OpenCV";
			this.ModifCbTypeMenu.Click += new System.EventHandler(this.ModifCbTypeMenu_Click);
			// 
			// NewCbTypeMenu
			// 
			this.NewCbTypeMenu.Index = 2;
			this.NewCbTypeMenu.Text = "New OpenCV";
			this.NewCbTypeMenu.Click += new System.EventHandler(this.NewCbTypeMenu_Click);
			// 
			// CalibrationMenu
			// 
			this.CalibrationMenu.Index = 3;
			this.CalibrationMenu.Text = "Calibrate";
			this.CalibrationMenu.Click += new System.EventHandler(this.CalibrationMenuItem_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 4;
			this.menuItem4.Text = "-";
			// 
			// ExportMenu
			// 
			this.ExportMenu.Index = 5;
			this.ExportMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.ZhangExportMenu,
																					   this.WH_ExportMenu,
																					   this.menuItem9,
																					   this.ExportExtrinsicParsMenu,
																					   this.ExportExtrinsicPars_II_Menu,
																					   this.menuItem11,
																					   this.ExportIntrinsicParsMenu,
																					   this.ExportIntrinsicDistortMenu,
																					   this.menuItem12,
																					   this.ExportTransitionParsMenu,
																					   this.menuItem13,
																					   this.ExportCovariationMenu,
																					   this.menuItem14,
																					   this.ExportSpecialMenu});
			this.ExportMenu.Text = "Export calibration data";
			// 
			// ZhangExportMenu
			// 
			this.ZhangExportMenu.Index = 0;
			this.ZhangExportMenu.Text = "Zhang format";
			this.ZhangExportMenu.Click += new System.EventHandler(this.ZhangExportMenu_Click);
			// 
			// WH_ExportMenu
			// 
			this.WH_ExportMenu.Index = 1;
			this.WH_ExportMenu.Text = "Willson and Heikkila format";
			this.WH_ExportMenu.Click += new System.EventHandler(this.WH_ExportMenu_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 2;
			this.menuItem9.Text = "-";
			// 
			// ExportExtrinsicParsMenu
			// 
			this.ExportExtrinsicParsMenu.Index = 3;
			this.ExportExtrinsicParsMenu.Text = "Extrinsic camera parameters";
			this.ExportExtrinsicParsMenu.Click += new System.EventHandler(this.ExportExtrinsicParsMenu_Click);
			// 
			// ExportExtrinsicPars_II_Menu
			// 
			this.ExportExtrinsicPars_II_Menu.Index = 4;
			this.ExportExtrinsicPars_II_Menu.Text = "Extrinsic camera parameters (Format II)";
			this.ExportExtrinsicPars_II_Menu.Click += new System.EventHandler(this.ExportExtrinsicPars_II_Menu_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 5;
			this.menuItem11.Text = "-";
			// 
			// ExportIntrinsicParsMenu
			// 
			this.ExportIntrinsicParsMenu.Index = 6;
			this.ExportIntrinsicParsMenu.Text = "Intrinsic camera parameters";
			this.ExportIntrinsicParsMenu.Click += new System.EventHandler(this.ExportIntrinsicParsMenu_Click);
			// 
			// ExportIntrinsicDistortMenu
			// 
			this.ExportIntrinsicDistortMenu.Index = 7;
			this.ExportIntrinsicDistortMenu.Text = "Intrinsic camera parameters with distortion";
			this.ExportIntrinsicDistortMenu.Click += new System.EventHandler(this.ExportIntrinsicDistortMenu_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 8;
			this.menuItem12.Text = "-";
			// 
			// ExportTransitionParsMenu
			// 
			this.ExportTransitionParsMenu.Index = 9;
			this.ExportTransitionParsMenu.Text = "Parameters of transition between boards";
			this.ExportTransitionParsMenu.Click += new System.EventHandler(this.ExportTransitionParsMenu_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 10;
			this.menuItem13.Text = "-";
			// 
			// ExportCovariationMenu
			// 
			this.ExportCovariationMenu.Index = 11;
			this.ExportCovariationMenu.Text = "Covariation matrix";
			this.ExportCovariationMenu.Click += new System.EventHandler(this.ExportCovariationMenu_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 12;
			this.menuItem14.Text = "-";
			// 
			// ExportSpecialMenu
			// 
			this.ExportSpecialMenu.Index = 13;
			this.ExportSpecialMenu.Text = "Export calibration parameters (special format)";
			this.ExportSpecialMenu.Click += new System.EventHandler(this.ExportSpecialMenu_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 6;
			this.menuItem3.Text = "-";
			// 
			// ClearResultsMenu
			// 
			this.ClearResultsMenu.Index = 7;
			this.ClearResultsMenu.Text = "Clear results";
			this.ClearResultsMenu.Click += new System.EventHandler(this.ClearResultsMenu_Click);
			// 
			// UndistortMainMenu
			// 
			this.UndistortMainMenu.Index = 3;
			this.UndistortMainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.UndistortSelImItem,
																							  this.UndistortMenuItem});
			this.UndistortMainMenu.Text = "&Undistort";
			// 
			// UndistortSelImItem
			// 
			this.UndistortSelImItem.Index = 0;
			this.UndistortSelImItem.Text = "Undistort selected image";
			this.UndistortSelImItem.Click += new System.EventHandler(this.UndistortSelImItem_Click);
			// 
			// UndistortMenuItem
			// 
			this.UndistortMenuItem.Index = 1;
			this.UndistortMenuItem.Text = "Undistort directory";
			this.UndistortMenuItem.Click += new System.EventHandler(this.UndistortMenuItem_Click);
			// 
			// HelpMainMenu
			// 
			this.HelpMainMenu.Index = 4;
			this.HelpMainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.HelpMenu,
																						 this.AboutMenu});
			this.HelpMainMenu.Text = "Help";
			// 
			// HelpMenu
			// 
			this.HelpMenu.Index = 0;
			this.HelpMenu.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.HelpMenu.Text = "Help";
			this.HelpMenu.Click += new System.EventHandler(this.HelpMenu_Click);
			// 
			// AboutMenu
			// 
			this.AboutMenu.Index = 1;
			this.AboutMenu.Text = "About";
			this.AboutMenu.Click += new System.EventHandler(this.AboutMenu_Click);
			// 
			// ToolbarImageList
			// 
			this.ToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ToolbarImageList.ImageStream")));
			this.ToolbarImageList.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(254)));
			this.ToolbarImageList.Images.SetKeyName(0, "NewProject 1_41.png");
			this.ToolbarImageList.Images.SetKeyName(1, "OpenProject 1_107.png");
			this.ToolbarImageList.Images.SetKeyName(2, "SaveProject 1_23.png");
			this.ToolbarImageList.Images.SetKeyName(3, "AllImage 1_106.png");
			this.ToolbarImageList.Images.SetKeyName(4, "DeleteImage 1_110.png");
			this.ToolbarImageList.Images.SetKeyName(5, "Pattern.png");
			this.ToolbarImageList.Images.SetKeyName(6, "MultiPattern.png");
			this.ToolbarImageList.Images.SetKeyName(7, "Camera 1_5.png");
			this.ToolbarImageList.Images.SetKeyName(8, "ZoomIn.ico");
			this.ToolbarImageList.Images.SetKeyName(9, "ZoomOut.ico");
			this.ToolbarImageList.Images.SetKeyName(10, "ZoomFit.ico");
			this.ToolbarImageList.Images.SetKeyName(11, "Video 1_137.png");
			this.ToolbarImageList.Images.SetKeyName(12, "");
			this.ToolbarImageList.Images.SetKeyName(13, "");
			this.ToolbarImageList.Images.SetKeyName(14, "");
			this.ToolbarImageList.Images.SetKeyName(15, "");
			this.ToolbarImageList.Images.SetKeyName(16, "");
			this.ToolbarImageList.Images.SetKeyName(17, "");
			this.ToolbarImageList.Images.SetKeyName(18, "");
			this.ToolbarImageList.Images.SetKeyName(19, "");
			this.ToolbarImageList.Images.SetKeyName(20, "");
			this.ToolbarImageList.Images.SetKeyName(21, "");
			this.ToolbarImageList.Images.SetKeyName(22, "");
			this.ToolbarImageList.Images.SetKeyName(23, "ZoomFitDisabled.ico");
			this.ToolbarImageList.Images.SetKeyName(24, "ZoomInDisabled.ico");
			this.ToolbarImageList.Images.SetKeyName(25, "ZoomOutDisabled.ico");
			// 
			// CalibStatusBar
			// 
			this.CalibStatusBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CalibStatusBar.Dock = System.Windows.Forms.DockStyle.None;
			this.CalibStatusBar.Location = new System.Drawing.Point(4, 398);
			this.CalibStatusBar.Name = "CalibStatusBar";
			this.CalibStatusBar.Size = new System.Drawing.Size(378, 20);
			this.CalibStatusBar.SizingGrip = false;
			this.CalibStatusBar.TabIndex = 3;
			this.CalibStatusBar.Text = "No data...";
			// 
			// CalibHelpProvider
			// 
			this.CalibHelpProvider.HelpNamespace = "D:\\Science\\ChessFinder\\CVGChessDetect\\Toolbox_Net\\Help\\ALLETIX_camera_calibration.chm";
			// 
			// cbProgressBar
			// 
			this.cbProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cbProgressBar.Location = new System.Drawing.Point(432, 398);
			this.cbProgressBar.Name = "cbProgressBar";
			this.cbProgressBar.Size = new System.Drawing.Size(222, 20);
			this.cbProgressBar.TabIndex = 4;
			// 
			// StopButton
			// 
			this.StopButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.StopButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.StopButton.Location = new System.Drawing.Point(388, 398);
			this.StopButton.Name = "StopButton";
			this.StopButton.Size = new System.Drawing.Size(40, 20);
			this.StopButton.TabIndex = 0;
			this.StopButton.Text = "Stop";
			this.StopButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.StopButton_MouseMove);
			this.StopButton.Click += new System.EventHandler(this.StopButton_Click);
			// 
			// ImagesLabel
			// 
			this.ImagesLabel.Location = new System.Drawing.Point(4, 44);
			this.ImagesLabel.Name = "ImagesLabel";
			this.ImagesLabel.Size = new System.Drawing.Size(140, 16);
			this.ImagesLabel.TabIndex = 5;
			this.ImagesLabel.Text = "Images";
			// 
			// ImageTree
			// 
			this.ImageTree.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.ImageTree.CheckBoxes = true;
			this.ImageTree.ForeColor = System.Drawing.SystemColors.WindowText;
			this.ImageTree.HideSelection = false;
			this.ImageTree.Location = new System.Drawing.Point(4, 60);
			this.ImageTree.Name = "ImageTree";
			this.ImageTree.ShowLines = false;
			this.ImageTree.ShowPlusMinus = false;
			this.ImageTree.ShowRootLines = false;
			this.ImageTree.Size = new System.Drawing.Size(140, 333);
			this.ImageTree.TabIndex = 1;
			this.ImageTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.ImageTree_AfterCheck);
			this.ImageTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ImageTree_AfterSelect);
			// 
			// ImagesToolbar
			// 
			this.ImagesToolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.ImagesToolbar.AutoSize = false;
			this.ImagesToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							 this.NewProjectBut,
																							 this.OpenProjectBut,
																							 this.SaveProjectBut,
																							 this.toolBarButton1,
																							 this.AddImageBut,
																							 this.RemoveImageBut,
																							 this.toolBarButton2,
																							 this.ImportFromVideoBut,
																							 this.toolBarButton3,
																							 this.DetectButton,
																							 this.DetectAllButton,
																							 this.toolBarButton4,
																							 this.CalibrateBut,
																							 this.toolBarButton5,
																							 this.ZoomInButton,
																							 this.ZoomOutButton,
																							 this.FitButton});
			this.ImagesToolbar.ButtonSize = new System.Drawing.Size(36, 36);
			this.ImagesToolbar.Divider = false;
			this.ImagesToolbar.Dock = System.Windows.Forms.DockStyle.None;
			this.ImagesToolbar.DropDownArrows = true;
			this.ImagesToolbar.ImageList = this.ToolbarImageList;
			this.ImagesToolbar.Location = new System.Drawing.Point(4, 0);
			this.ImagesToolbar.Name = "ImagesToolbar";
			this.ImagesToolbar.ShowToolTips = true;
			this.ImagesToolbar.Size = new System.Drawing.Size(605, 41);
			this.ImagesToolbar.TabIndex = 0;
			this.ImagesToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ImagesToolbar_ButtonClick);
			// 
			// NewProjectBut
			// 
			this.NewProjectBut.ImageIndex = 0;
			this.NewProjectBut.Name = "NewProjectBut";
			this.NewProjectBut.ToolTipText = "New Project";
			// 
			// OpenProjectBut
			// 
			this.OpenProjectBut.ImageIndex = 1;
			this.OpenProjectBut.Name = "OpenProjectBut";
			this.OpenProjectBut.ToolTipText = "Open Project";
			// 
			// SaveProjectBut
			// 
			this.SaveProjectBut.ImageIndex = 2;
			this.SaveProjectBut.Name = "SaveProjectBut";
			this.SaveProjectBut.ToolTipText = "Save Project";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Name = "toolBarButton1";
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// AddImageBut
			// 
			this.AddImageBut.ImageIndex = 3;
			this.AddImageBut.Name = "AddImageBut";
			this.AddImageBut.ToolTipText = "Add Image";
			// 
			// RemoveImageBut
			// 
			this.RemoveImageBut.ImageIndex = 4;
			this.RemoveImageBut.Name = "RemoveImageBut";
			this.RemoveImageBut.ToolTipText = "Remove Image";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Name = "toolBarButton2";
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ImportFromVideoBut
			// 
			this.ImportFromVideoBut.ImageIndex = 11;
			this.ImportFromVideoBut.Name = "ImportFromVideoBut";
			this.ImportFromVideoBut.ToolTipText = "Import From Video";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Name = "toolBarButton3";
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// DetectButton
			// 
			this.DetectButton.ImageIndex = 5;
			this.DetectButton.Name = "DetectButton";
			// 
			// DetectAllButton
			// 
			this.DetectAllButton.ImageIndex = 6;
			this.DetectAllButton.Name = "DetectAllButton";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Name = "toolBarButton4";
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// CalibrateBut
			// 
			this.CalibrateBut.ImageIndex = 7;
			this.CalibrateBut.Name = "CalibrateBut";
			// 
			// toolBarButton5
			// 
			this.toolBarButton5.Name = "toolBarButton5";
			this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ZoomInButton
			// 
			this.ZoomInButton.ImageIndex = 8;
			this.ZoomInButton.Name = "ZoomInButton";
			// 
			// ZoomOutButton
			// 
			this.ZoomOutButton.ImageIndex = 9;
			this.ZoomOutButton.Name = "ZoomOutButton";
			// 
			// FitButton
			// 
			this.FitButton.ImageIndex = 10;
			this.FitButton.Name = "FitButton";
			// 
			// cbTabCtrl
			// 
			this.cbTabCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cbTabCtrl.Controls.Add(this.ObjDetectPage);
			this.cbTabCtrl.Controls.Add(this.CalibratePage);
			this.cbTabCtrl.Controls.Add(this.ReprojectPage);
			this.cbTabCtrl.Controls.Add(this.DensityPage);
			this.cbTabCtrl.Controls.Add(this.HelperTab);
			this.cbTabCtrl.ItemSize = new System.Drawing.Size(93, 18);
			this.cbTabCtrl.Location = new System.Drawing.Point(152, 44);
			this.cbTabCtrl.Name = "cbTabCtrl";
			this.cbTabCtrl.SelectedIndex = 0;
			this.CalibHelpProvider.SetShowHelp(this.cbTabCtrl, true);
			this.cbTabCtrl.Size = new System.Drawing.Size(502, 349);
			this.cbTabCtrl.TabIndex = 1;
			this.cbTabCtrl.SelectedIndexChanged += new System.EventHandler(this.cbTabCtrl_SelectedIndexChanged);
			// 
			// ObjDetectPage
			// 
			this.ObjDetectPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ObjDetectPage.Location = new System.Drawing.Point(4, 22);
			this.ObjDetectPage.Name = "ObjDetectPage";
			this.ObjDetectPage.Size = new System.Drawing.Size(494, 323);
			this.ObjDetectPage.TabIndex = 0;
			this.ObjDetectPage.Text = "Calibration object";
			this.ObjDetectPage.Paint += new System.Windows.Forms.PaintEventHandler(this.ObjDetectPage_Paint);
			// 
			// CalibratePage
			// 
			this.CalibratePage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.CalibratePage.Controls.Add(this.ResultsList);
			this.CalibratePage.Location = new System.Drawing.Point(4, 22);
			this.CalibratePage.Name = "CalibratePage";
			this.CalibratePage.Size = new System.Drawing.Size(494, 323);
			this.CalibratePage.TabIndex = 1;
			this.CalibratePage.Text = "Results";
			// 
			// ResultsList
			// 
			this.ResultsList.Alignment = System.Windows.Forms.ListViewAlignment.SnapToGrid;
			this.ResultsList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ResultsList.FullRowSelect = true;
			this.ResultsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.ResultsList.HideSelection = false;
			this.ResultsList.LabelEdit = true;
			this.ResultsList.Location = new System.Drawing.Point(4, 4);
			this.ResultsList.MultiSelect = false;
			this.ResultsList.Name = "ResultsList";
			this.ResultsList.Size = new System.Drawing.Size(486, 315);
			this.ResultsList.TabIndex = 2;
			this.ResultsList.UseCompatibleStateImageBehavior = false;
			this.ResultsList.View = System.Windows.Forms.View.Details;
			this.ResultsList.DoubleClick += new System.EventHandler(this.ResultsList_DoubleClick);
			// 
			// ReprojectPage
			// 
			this.ReprojectPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ReprojectPage.Controls.Add(this.m_CalibrateText);
			this.ReprojectPage.Location = new System.Drawing.Point(4, 22);
			this.ReprojectPage.Name = "ReprojectPage";
			this.ReprojectPage.Size = new System.Drawing.Size(494, 323);
			this.ReprojectPage.TabIndex = 3;
			this.ReprojectPage.Text = "Reproject";
			this.ReprojectPage.Paint += new System.Windows.Forms.PaintEventHandler(this.ReprojectPage_Paint);
			// 
			// m_CalibrateText
			// 
			this.m_CalibrateText.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.m_CalibrateText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_CalibrateText.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.m_CalibrateText.ForeColor = System.Drawing.Color.IndianRed;
			this.m_CalibrateText.Location = new System.Drawing.Point(38, 138);
			this.m_CalibrateText.Name = "m_CalibrateText";
			this.m_CalibrateText.Size = new System.Drawing.Size(416, 80);
			this.m_CalibrateText.TabIndex = 0;
			this.m_CalibrateText.Text = "Please run calibration...";
			this.m_CalibrateText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CalibrateText.Visible = false;
			// 
			// DensityPage
			// 
			this.DensityPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.DensityPage.Controls.Add(this.m_CalibrateText2);
			this.DensityPage.Location = new System.Drawing.Point(4, 22);
			this.DensityPage.Name = "DensityPage";
			this.DensityPage.Size = new System.Drawing.Size(494, 323);
			this.DensityPage.TabIndex = 5;
			this.DensityPage.Text = "Point density ";
			this.DensityPage.Paint += new System.Windows.Forms.PaintEventHandler(this.DensityPage_Paint);
			// 
			// m_CalibrateText2
			// 
			this.m_CalibrateText2.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.m_CalibrateText2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_CalibrateText2.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.m_CalibrateText2.ForeColor = System.Drawing.Color.IndianRed;
			this.m_CalibrateText2.Location = new System.Drawing.Point(38, 138);
			this.m_CalibrateText2.Name = "m_CalibrateText2";
			this.m_CalibrateText2.Size = new System.Drawing.Size(416, 80);
			this.m_CalibrateText2.TabIndex = 1;
			this.m_CalibrateText2.Text = "Please run calibration...";
			this.m_CalibrateText2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CalibrateText2.Visible = false;
			// 
			// HelperTab
			// 
			this.HelperTab.Controls.Add(this.HelperText);
			this.HelperTab.Location = new System.Drawing.Point(4, 22);
			this.HelperTab.Name = "HelperTab";
			this.HelperTab.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.HelperTab.Size = new System.Drawing.Size(494, 323);
			this.HelperTab.TabIndex = 4;
			this.HelperTab.Text = "How To...";
			// 
			// HelperText
			// 
			this.HelperText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.HelperText.Font = new System.Drawing.Font("Times New Roman", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.HelperText.Location = new System.Drawing.Point(4, 4);
			this.HelperText.Name = "HelperText";
			this.HelperText.ReadOnly = true;
			this.HelperText.Size = new System.Drawing.Size(486, 315);
			this.HelperText.TabIndex = 2;
			this.HelperText.Text = "";
			// 
			// CalibrationForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.CausesValidation = false;
			this.ClientSize = new System.Drawing.Size(658, 429);
			this.Controls.Add(this.ImagesLabel);
			this.Controls.Add(this.cbProgressBar);
			this.Controls.Add(this.CalibStatusBar);
			this.Controls.Add(this.StopButton);
			this.Controls.Add(this.ImageTree);
			this.Controls.Add(this.ImagesToolbar);
			this.Controls.Add(this.cbTabCtrl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.ToolboxMenu;
			this.MinimumSize = new System.Drawing.Size(620, 465);
			this.Name = "CalibrationForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ALLETIX Camera Calibration Toolbox  v.0.72 beta";
			this.Load += new System.EventHandler(this.CalibrationForm_Load);
			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.Form_MouseWheel);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CalibrationForm_Closing);
			this.Resize += new System.EventHandler(this.CalibrationForm_Resize);
			this.cbTabCtrl.ResumeLayout(false);
			this.CalibratePage.ResumeLayout(false);
			this.ReprojectPage.ResumeLayout(false);
			this.DensityPage.ResumeLayout(false);
			this.HelperTab.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion	
	}
}
