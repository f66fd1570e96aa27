/*
 * Keeps a list of images, given as file paths or "Frame N" labels, in parallel lists of per-board
 * detected points, reprojected points and an enabled flag. It shows one image at a time through
 * the base picture box and paints points over it. AddImage appends to every list and RemoveImage
 * removes the same index from every list, so one index means one image in all of them. The Paint
 * handler draws according to the mode set by SetDrawMode. In detected mode it needs PointAlign
 * set, and nonzero, for each board it draws.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using PictureBoxEx;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;

namespace CalibrationToolbox
{
	public class CalibPictureBox : PictureBoxEx.PictureBoxEx
	{ 
		// List of image paths
		private ArrayList m_sImageFiles;
		// List of image statuses
		private ArrayList m_bImageStatus;
		// List of indexes of points for point picking
		private ArrayList m_iPointAlign = new ArrayList();
		// Detected point coordinates [by images] [by boards] [by points]
		private ArrayList m_vDetectedPointsX;
		/// <summary>
		/// Holds the Y arrays matching m_vDetectedPointsX slot for slot, one inner list per image
		/// and one array or null per board.
		/// </summary>
		private ArrayList m_vDetectedPointsY;
		// Reprojected point coordinates
		private ArrayList m_vReprojPointsX;
		/// <summary>
		/// Holds one array or null per image, with no split by board.
		/// </summary>
		private ArrayList m_vReprojPointsY;
		// Colors used for drawing points
		private Color[] colors = new Color[] {Color.FromArgb(0,0,255),
											  Color.FromArgb(0,128,255),
											  Color.FromArgb(0,200,200),
											  Color.FromArgb(0,255,0),
											  Color.FromArgb(200,200,0),
											  Color.FromArgb(255,0,0),
											  Color.FromArgb(255,0,255)};


		/// <summary>
		/// The values are passed around as uint through SetDrawMode, so a number outside these
		/// three makes Paint draw nothing.
		/// </summary>
		private enum DRAWING_MODE 
		{
			DETECTED_POINTS,
			REPROJECT_POINTS,
			POINTS_DENSITY
		};

		/// <summary>
		/// This is null until SetCulture is called; ResourceManager then looks strings up in the
		/// current UI culture.
		/// </summary>
		private System.Globalization.CultureInfo culture;
		private System.String m_sErrorTitle;
		private System.Resources.ResourceManager rm;

		// Index to image which is shown
		private int m_iActiveImageId = -1;
		private uint m_eDrawingMode;

		// Board number of last drawed points
		private int m_iCurrentBoard;
		
		private System.ComponentModel.Container components = null;

		public CalibPictureBox()
		{
			InitializeComponent();

			// Create the resource manager to load strings from the resources file.
			rm = new System.Resources.ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);
			// This runs before any SetCulture call, and SetCulture does not reload this title.
			m_sErrorTitle = rm.GetString("error_title", this.culture);
		
			m_sImageFiles = new ArrayList();
			m_vDetectedPointsX = new ArrayList();
			m_vDetectedPointsY = new ArrayList();
			m_vReprojPointsX = new ArrayList();
			m_vReprojPointsY = new ArrayList();
			m_bImageStatus = new ArrayList();
			// Detected points are drawn until SetDrawMode changes the mode.
			m_eDrawingMode = (uint)DRAWING_MODE.DETECTED_POINTS;
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Paint += new PaintEventHandler(Calib_Paint);
		}
		#endregion

		public void SetCulture(System.Globalization.CultureInfo new_culture)
		{
			culture = new_culture;
		}
		/*! Inserts image path to the end of list */
		public bool AddImage(String in_sPathToImage)
		{
			bool flag = true;
			// If the file is missing, no list changes and the method returns false.
			if (!File.Exists(in_sPathToImage))
				flag = false;

			if (flag)
			{
				// Each image starts with one null board slot, so index 0, which GetDetectedPoints
				// reads, exists before any detection; Clone gives X and Y their own lists.
				ArrayList tmp = new ArrayList();
				tmp.Add(null);
			
				m_sImageFiles.Add(in_sPathToImage);
				m_vDetectedPointsX.Add(tmp.Clone());
				m_vDetectedPointsY.Add(tmp.Clone());
				m_vReprojPointsX.Add(null);
				m_vReprojPointsY.Add(null);
				m_bImageStatus.Add(true);
			}

			return flag;
		}

		public bool AddImage(int in_iFrameNumber)
		{
			// The label is not checked against any file, so this overload always adds the image
			// and returns true.
			m_sImageFiles.Add("Frame " + in_iFrameNumber.ToString());
			
			ArrayList tmp = new ArrayList();
			tmp.Add(null);
			m_vDetectedPointsX.Add(tmp.Clone());
			m_vDetectedPointsY.Add(tmp.Clone());
			m_vReprojPointsX.Add(null);
			m_vReprojPointsY.Add(null);
			m_bImageStatus.Add(true);

			return true;
		}

		/*! Loads image from file on given position*/
		public bool ShowImage(int in_iImageId)
		{
			bool bFlag = true; //return value
		
			// Check of valid input
			if (in_iImageId >= m_sImageFiles.Count)
				bFlag = false;

			// If the image is active, don't show again
			if (bFlag && m_iActiveImageId != in_iImageId)
			{
				String sPathToImage = (String)m_sImageFiles[in_iImageId];
				// The active id is set before loading; if the load fails it is reset to -1 below,
				// so Paint draws nothing.
				m_iActiveImageId = in_iImageId;
				bFlag = this.LoadImage(sPathToImage, this.GetFitZoomIndex());
			}

			if (!bFlag)
				m_iActiveImageId = -1;

			return bFlag;
		}

		public bool ShowImage(ref Stream img, int in_iImageId)
		{
			this.LoadImage(ref img, this.GetFitZoomIndex());
			m_iActiveImageId = in_iImageId;
			return true;
		}

		/*! Removes the image from list*/
		public void RemoveImage(int in_iImageId)
		{
			bool bFlag = true;

			// Check of valid input
			if (in_iImageId >= m_sImageFiles.Count)
				bFlag = false;
		
			if (bFlag)
			{
				// The shown picture is unloaded below, so no image stays active; a later ShowImage
				// of any index loads it again.
				m_sImageFiles.RemoveAt(in_iImageId);
				// Removing the same index from each list keeps them aligned; every later image
				// moves down one index, so ids held by callers above it shift.
				m_vDetectedPointsX.RemoveAt(in_iImageId);
				m_vDetectedPointsY.RemoveAt(in_iImageId);
				m_vReprojPointsX.RemoveAt(in_iImageId);
				m_vReprojPointsY.RemoveAt(in_iImageId);
				m_bImageStatus.RemoveAt(in_iImageId);
				m_iActiveImageId = -1;
				this.UnloadImage();
			}
		}

		public void SetDetectedPoints(double[] in_dX, double[] in_dY, int in_iImageID, int in_iBoardNumber)
		{
			if (in_iImageID >= m_vDetectedPointsX.Count)
				return;
			
			// Check if item on given position exist if no create empty until there is one
			int iCountBoards = ((ArrayList)m_vDetectedPointsX[in_iImageID]).Count;
			// Grows the board list with null slots so the board index is valid.
			if (in_iBoardNumber > iCountBoards - 1)
			{
				// For example, with one slot and board 2 the loop runs 2 - 1 + 1 = 2 times, giving
				// three slots, and index 2 becomes valid.
				for (int i = 0; i < in_iBoardNumber - iCountBoards + 1; i++)
				{
					((ArrayList)m_vDetectedPointsX[in_iImageID]).Add(null);
					((ArrayList)m_vDetectedPointsY[in_iImageID]).Add(null);
				}
			}
			
			// Set the point
			if (in_dX == null)
				((ArrayList)m_vDetectedPointsX[in_iImageID])[in_iBoardNumber] = null;
			else
				((ArrayList)m_vDetectedPointsX[in_iImageID])[in_iBoardNumber] = in_dX.Clone();
				
			// Both arrays are stored as clones, so later changes to the caller's arrays do not
			// reach the drawn points.
			if (in_dY == null)
				((ArrayList)m_vDetectedPointsY[in_iImageID])[in_iBoardNumber] = null;
			else
				((ArrayList)m_vDetectedPointsY[in_iImageID])[in_iBoardNumber] = in_dY.Clone();
		}

		// Returns the detected points of the first board of the image
		public bool GetDetectedPoints(ref double[] out_dX, ref double[] out_dY, int in_iImageID)
		{
			// Only board 0 is read; an image id outside the list makes the ArrayList indexer
			// throw.
			out_dX = (double[])((ArrayList)m_vDetectedPointsX[in_iImageID])[0];
			out_dY = (double[])((ArrayList)m_vDetectedPointsY[in_iImageID])[0];
			
			if (out_dX != null && out_dY != null) 
				return true;
			else
				return false;
		}
				
		public void SetReprojPoints(double[] in_dX, double[] in_dY, int in_iImageID)
		{
			// A new call replaces the earlier reprojection of that image.
			if (in_iImageID >= m_vReprojPointsX.Count)
				return;

			if (in_dX == null)
				m_vReprojPointsX[in_iImageID] = null;
			else
				m_vReprojPointsX[in_iImageID] = in_dX.Clone();

			if (in_dY == null)
				m_vReprojPointsY[in_iImageID] = null;
			else
				m_vReprojPointsY[in_iImageID] = in_dY.Clone();
		}

		/*! Called when a control needs to be drawn */
		protected void Calib_Paint(object sender, PaintEventArgs e)
		{
			double[] dX = null;
			double[] dY = null;
			Graphics graph = e.Graphics;
			graph.SmoothingMode = SmoothingMode.AntiAlias;
			
			// Check that an image is shown
			if (m_iActiveImageId >= m_sImageFiles.Count || m_iActiveImageId == -1)
				return;

			// Points are drawn only for the active image, except in density mode, which covers all
			// images.
			switch (m_eDrawingMode)
			{
				// Draw detected points
				case (uint)DRAWING_MODE.DETECTED_POINTS:
					for (int i=0; i<((ArrayList)m_vDetectedPointsX[m_iActiveImageId]).Count; i++)
					{
						if (((ArrayList)m_vDetectedPointsX[m_iActiveImageId])[i] != null)
						{
							if (((ArrayList)m_vDetectedPointsX[m_iActiveImageId])[i] is double[])
							{
								dX = (double[])((ArrayList)m_vDetectedPointsX[m_iActiveImageId])[i];
								dY = (double[])((ArrayList)m_vDetectedPointsY[m_iActiveImageId])[i];
								if (dX != null && dY != null)
								{
									// m_iCurrentBoard is set before each DrawPoints call, so the
									// colour uses that board's PointAlign. After painting it keeps
									// the last board drawn, which the CurrentBoard and PointAlign
									// properties then see.
									m_iCurrentBoard = i;
									DrawPoints(dX, dY, graph);
								}
							}
						}
						
					}
					break;
				// Draw reprojected points
				
				case (uint)DRAWING_MODE.REPROJECT_POINTS:
					dX = (double[])m_vReprojPointsX[m_iActiveImageId];
					dY = (double[])m_vReprojPointsY[m_iActiveImageId];
					if (dX != null && dY != null)
						DrawPoints(dX, dY, graph);
					break;
				// Draw the density of points of all images
				case (uint)DRAWING_MODE.POINTS_DENSITY:
					DrawDensityPoints(graph);
					break;
			}
		}

		public void DrawPoints(double[] in_dX, double[] in_dY, Graphics in_graph)
		{
			double[] drawing_dX;
			double[] drawing_dY;

			bool bDrawFromArray = false;

			Pen Pen1;

			// In reprojection mode points become small red dots with no connecting lines.
			if (this.m_eDrawingMode == (uint)DRAWING_MODE.REPROJECT_POINTS)
				bDrawFromArray = true;

			float x1 = 0;
			float y1 = 0;
			float x2 = 0;
			float y2 = 0;

			// A disabled image draws nothing.
			if (!this.GetImageStatus(m_iActiveImageId))
				return;

			// Convert the data to screen coordinations
			if (in_dX != null && in_dY != null)
			{
				// If the X and Y arrays differ in length, nothing is drawn.
				if (in_dX.Length != in_dY.Length)
					return;

				drawing_dX = new double[in_dX.Length];
				drawing_dY = new double[in_dX.Length];
				// The base class fills the two new arrays with window positions, so the drawing
				// follows the current zoom and pan.
				ConvertImageToWindow(in_dX, in_dY, drawing_dX , drawing_dY);
				
				// Draw the lines
				if (!bDrawFromArray)
				{
					for (int i=0; i < in_dX.Length; i++)
					{
						x1 = (float)drawing_dX[i];
						y1 = (float)drawing_dY[i];
						
						Pen LinePen;
						// Groups of PointAlign consecutive points share a colour, cycling through
						// the seven colours. With PointAlign 5, point 12 gives 12/5 = 2, which is
						// colour 2, and point 37 gives 7 % 7 = 0, colour 0. A zero PointAlign
						// makes this division throw.
						LinePen = new Pen(colors[(i/(int)m_iPointAlign[m_iCurrentBoard])%colors.Length], 2);

						// Draws a circle of 8 pixels across, centred on the point, with an X cross
						// inside it.
						in_graph.DrawEllipse(LinePen, x1-4, y1-4, 8, 8);
						in_graph.DrawLine(LinePen, x1-3, y1-3, x1+3, y1+3);
						in_graph.DrawLine(LinePen, x1-3, y1+3, x1+3, y1-3);
					
						if (i != 0)
						{
							// Each point is joined to the one before, so the line follows the
							// order of the array.
							in_graph.DrawLine(LinePen, x2, y2, x1, y1);
						}
						LinePen.Dispose();
					
						x2 = x1;
						y2 = y1;
					}
					// Returns here, so detected points never reach the dot drawing below.
					return;
				}

				// Draw the array of points from array
				Pen1 = new Pen(System.Drawing.Color.Red, 1);
				for (int i=0; i < in_dX.Length; i++)
				{
					// Subtracting 1 centres the 2-pixel dot on the point.
					in_graph.DrawEllipse(Pen1, (float)(drawing_dX[i]-1), (float)(drawing_dY[i]-1), 2, 2);
				}
				Pen1.Dispose();
			}
		}
	
		public void SetDrawMode(uint in_mode)
		{
			// This does not repaint; the new mode shows on the next paint.
			m_eDrawingMode = in_mode;
		}
	
		public int CurrentBoard
		{
			get {return m_iCurrentBoard;}
			set {m_iCurrentBoard = value;}
		}

		public int PointAlign
		{
			// This throws if no value was ever set for the current board.
			get { return (int)m_iPointAlign[m_iCurrentBoard]; }
			set 
			{ 
				// Pads the list with zeros up to the current board. For example, with one entry
				// and board 3, iCountBoards is 0 and the loop adds 3 zeros, making index 3 valid.
				// A board left at 0 makes the detected-points drawing divide by zero.
				int iCountBoards = m_iPointAlign.Count-1;
				if (m_iCurrentBoard > iCountBoards)
				{
					for (int i = 0; i < m_iCurrentBoard - iCountBoards; i ++)
					{
						m_iPointAlign.Add(0);
					}
				}
				m_iPointAlign[m_iCurrentBoard] = value; 
			}
		}

		public void DrawDensityPoints(Graphics in_graph)
		{
			double[] dX = null;
			double[] dY = null;

			double[] drawing_dX;
			double[] drawing_dY;

			float x;
			float y;

			Pen PenRed;
			
			PenRed = new Pen(System.Drawing.Color.Red, 2);

			// Every board of every enabled image is drawn, whichever image is active.
			for (int j = 0; j < m_sImageFiles.Count; j++)
			{
				for (int i=0; i<((ArrayList)m_vDetectedPointsX[j]).Count; i++)
				{
					dX = (double[])((ArrayList)m_vDetectedPointsX[j])[i];
					dY = (double[])((ArrayList)m_vDetectedPointsY[j])[i];
					if (dX != null && dY != null && this.GetImageStatus(j))
					{
						drawing_dX = new double[dX.Length];
						drawing_dY = new double[dX.Length];
						
						// Convert image to window coordianates
						ConvertImageToWindow(dX, dY, drawing_dX, drawing_dY);

						// Draw points
						for (int k = 0; k < dX.Length; k ++)
						{
							x = (float)drawing_dX[k];
							y = (float)drawing_dY[k];
							// The 1-pixel ellipse starts at the point rather than being centred on
							// it.
							in_graph.DrawEllipse(PenRed, x, y, 1, 1);
						}
					
					}
				}
			}
			PenRed.Dispose();
				
		}

		public void SetImageStatus(int in_iImageId, bool in_bImageStatus)
		{
			if (in_iImageId >= m_sImageFiles.Count) 
				return;
			m_bImageStatus[in_iImageId] = in_bImageStatus;
			// The refresh repaints at once, so a disabled image's points disappear.
			this.Refresh();
		}

		public bool GetImageStatus(int in_iImageId)
		{
			// Ids past the end read as disabled instead of throwing.
			if (in_iImageId >= m_sImageFiles.Count) 
				return false;
			return (bool)m_bImageStatus[in_iImageId];
		}

	}
}
