using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PictureBoxEx
{
	public partial class PictureBoxEx : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Slot 0 holds the fit-to-window percentage and is overwritten on every layout pass; slots
        /// 1 and up are fixed percentages in ascending order, which ZoomIn, ZoomOut and the min/max
        /// checks rely on.
        /// </summary>
        private float[] m_fZoomValue = new float[]{1.0f, 5, 10, 25, 50, 75, 100, 125, 150, 200, 300, 400, 600};
        private System.Windows.Forms.VScrollBar vScrBar;
        private System.Windows.Forms.HScrollBar hScrBar;
        private System.Windows.Forms.PictureBox ScrollCorner;
        private System.Drawing.Image m_Image;
        private int m_iCurrentZoomIndex;
        private float m_fZoomFactor, m_fPrevZoomFactor;
        private int m_ihScrollPos;
        private int m_ivScrollPos;
        private bool m_bPan;
        private System.Windows.Forms.Cursor m_PanCursor;
        private System.Drawing.Point m_StartPoint;
        private System.Drawing.Point m_EndPoint;
        private RectangleF m_WinRect;
        private RectangleF m_ImRect;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
                if (m_Image != null)  m_Image.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.vScrBar = new System.Windows.Forms.VScrollBar();
            this.hScrBar = new System.Windows.Forms.HScrollBar();
            this.ScrollCorner = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // vScrBar
            // 
            this.vScrBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.vScrBar.LargeChange = 1;
            this.vScrBar.Location = new System.Drawing.Point(272, 0);
            this.vScrBar.Name = "vScrBar";
            this.vScrBar.Size = new System.Drawing.Size(16, 224);
            this.vScrBar.TabIndex = 0;
            this.vScrBar.Visible = false;
            this.vScrBar.MouseEnter += new System.EventHandler(this.vScrBar_MouseEnter);
            this.vScrBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrBar_Scroll);
            // 
            // hScrBar
            // 
            this.hScrBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.hScrBar.LargeChange = 1;
            this.hScrBar.Location = new System.Drawing.Point(0, 224);
            this.hScrBar.Name = "hScrBar";
            this.hScrBar.Size = new System.Drawing.Size(272, 16);
            this.hScrBar.TabIndex = 1;
            this.hScrBar.Visible = false;
            this.hScrBar.MouseEnter += new System.EventHandler(this.hScrBar_MouseEnter);
            this.hScrBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrBar_Scroll);
            // 
            // ScrollCorner
            // 
            this.ScrollCorner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ScrollCorner.BackColor = System.Drawing.SystemColors.Control;
            this.ScrollCorner.Location = new System.Drawing.Point(272, 224);
            this.ScrollCorner.Name = "ScrollCorner";
            this.ScrollCorner.Size = new System.Drawing.Size(16, 16);
            this.ScrollCorner.TabIndex = 2;
            this.ScrollCorner.TabStop = false;
            this.ScrollCorner.Visible = false;
            this.ScrollCorner.MouseEnter += new System.EventHandler(this.ScrollCorner_MouseEnter);
            // 
            // PictureBoxEx
            // 
            this.Controls.Add(this.ScrollCorner);
            this.Controls.Add(this.hScrBar);
            this.Controls.Add(this.vScrBar);
            this.Name = "PictureBoxEx";
            this.Size = new System.Drawing.Size(288, 240);
            this.Resize += new System.EventHandler(this.PictureBoxEx_Resize);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.PictureBoxEx_Paint);
            this.MouseEnter += new System.EventHandler(this.PictureBoxEx_MouseEnter);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.PictureBoxEx_MouseWheel);
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Main paint routine. Paintes the image using the settings in zoom index variable.
        /// </summary>
        private void PictureBoxEx_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (m_Image == null) return;

            // Draws the source pixels in m_ImRect stretched onto m_WinRect, so both rectangles
            // must be recalculated together whenever scroll position, zoom or size changes.
            e.Graphics.DrawImage(m_Image, m_WinRect, m_ImRect, System.Drawing.GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Loads the image from path and refreshes the control.
        /// </summary>
        /// <param name="in_sPathToImage">A path to image</param>
        /// <param name="in_iZoomIndex">Sets zoom for this image. If 0 then fit to window</param>
        /// <returns>True if pathname is a valid image file.</returns>
        public bool LoadImage(string in_sPathToImage, int in_iZoomIndex)
        {
            try
            {
                // The control owns the image it holds and releases it before taking a new one.
                if (m_Image != null)  m_Image.Dispose();
                // Image.FromFile keeps the file open for as long as the returned image lives.
                m_Image = System.Drawing.Image.FromFile(in_sPathToImage);
                SetZoomIndex(in_iZoomIndex);
                UpdateScrollBarsSize();
            }
            catch(Exception ex)
            {
                // On any failure the control ends up holding no image, shows the error to the user
                // and reports false.
                if (m_Image != null)  m_Image.Dispose();
                m_Image = null;
                System.Windows.Forms.MessageBox.Show(ex.Message, ex.Source, 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
     
        /// <summary>
        /// Loads the image and refreshes the control.
        /// </summary>
        /// <param name="in_Image">An image to load</param>
        /// <param name="in_iZoomIndex">Sets zoom for this image. If 0 then fit to window</param>
        public void LoadImage(Image in_Image, int in_iZoomIndex)
        {
            // The passed image becomes owned by the control and is disposed on the next load or
            // unload, so the caller must not dispose or reuse it.
            if (m_Image != null)  m_Image.Dispose();
            m_Image = in_Image;
            SetZoomIndex(in_iZoomIndex);
            UpdateScrollBarsSize();
        }

        /// <summary>
        /// Release the current image and refreshes the control.
        /// </summary>
        public void UnloadImage()
        {
            if (m_Image != null) m_Image.Dispose();
            m_Image = null;
            // The scroll bars, the corner box and the pan state are reset here because
            // UpdateScrollBarsSize returns at once when there is no image.
            hScrBar.Visible = false;
            vScrBar.Visible = false;
            ScrollCorner.Visible = false;
            m_bPan = false;
            ShowPanCursor(false);
            Refresh();
        }

        /// <summary>
        /// Checks whether m_Image has image.
        /// </summary>
        /// <returns>True if there's an image in m_Image.</returns>
        public bool IsImage()
        {
            if (m_Image != null)
                return true;
            return false;
        }

        /// <summary>
        /// Handles the scroll event for the vertical scroll bar.
        /// </summary>
        private void vScrBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            // update the vertical scroll offset
            m_ivScrollPos = e.NewValue;
            // calculate the image rectangle
            CalculateDrawingSettings();
            Refresh();
        }

        /// <summary>
        /// Handles the scroll event for the horizontal scroll bar.
        /// </summary>
        private void hScrBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {           
            // update the horizontal scroll offset
            m_ihScrollPos = e.NewValue;
            // calculate the image rectangle
            CalculateDrawingSettings();
            Refresh();
        }

        /// <summary>
        /// Update the scroll bar positions and sizes based on the size of the window and image size.
        /// Calcutates the source and destination rectangles.
        /// </summary>
        private void UpdateScrollBarsSize()
        {
            // need the scrollbars
            bool bNeedHScrBar = false;
            bool bNeedVScrBar = false;
            // the width and height of the vertical and horizontal scrollbars
            int iHScroll = 0;
            int iVScroll = 0;
            // the available width/height for the image
            int iWidth, iHeight;

            // if there is no image loaded, get out
            if (m_Image == null) return;
            
            // get current image object
            float fWIm = m_Image.Width;
            float fHIm = m_Image.Height;
            float fWWin = Width;
            float fHWin = Height;
            // store the fit-to-window magnification
            m_fZoomValue[0] = 100.0f * Math.Min(fWWin / fWIm, fHWin / fHIm);
            
            // there is no prev zoom level, use the current zoom level
            if (m_fPrevZoomFactor != -1) m_fPrevZoomFactor = m_fZoomFactor;
            else m_fPrevZoomFactor = m_fZoomValue[m_iCurrentZoomIndex];
            // use the zoom level to figure out the magnification
            m_fZoomFactor = m_fZoomValue[m_iCurrentZoomIndex] / 100.0f;

            // get the available width/height
            iWidth = (int)Math.Round(fWWin - fWIm * m_fZoomFactor);
            iHeight = (int)Math.Round(fHWin - fHIm * m_fZoomFactor);
            // if we don't have enough horizontal space, we'll need horizontal and vertical scrollbars
            if ((iWidth < 0) && (iHeight < 0))
                bNeedVScrBar = bNeedHScrBar = true;
            // if we don't have enough vertical space but enough horizontal connect the vert scrollbar
            if ((iWidth >= 0) && (iHeight < 0))
            {
                // The vertical bar takes width away, so a horizontal bar is also needed when the
                // spare width is smaller than the bar.
                bNeedVScrBar = true;
                if (iWidth >= vScrBar.Width)
                    bNeedHScrBar = false;
                else bNeedHScrBar = true;
            }
            // if we don't have enough horizontal space put the horizontal scrollbar
            if ((iWidth < 0) && (iHeight >= 0))
            {
                // The horizontal bar takes height away, so a vertical bar is also needed when the
                // spare height is smaller than the bar.
                bNeedHScrBar = true;
                if (iHeight >= hScrBar.Height)
                    bNeedVScrBar = false;
                else bNeedVScrBar = true;
            }
            // do not need any scrollbars
            if ((iWidth > 0) && (iHeight > 0))
                bNeedHScrBar = bNeedVScrBar = false;

            // show or hide the scrollbars before resizing
            hScrBar.Visible = bNeedHScrBar;
            vScrBar.Visible = bNeedVScrBar;

            // get the dimensions of the scroll bars
            if (bNeedHScrBar)
                iHScroll = hScrBar.Height;
            if (bNeedVScrBar)
                iVScroll = vScrBar.Width;

            // enable and size the horizontal scroll bar accordingly
            if (bNeedHScrBar)
            {
                // resize the visible area
                hScrBar.Width = (int)(fWWin - iVScroll);
                // calculate the maximum value so that it will never be displayed beyond the border
                hScrBar.Maximum = (int)(fWIm * m_fZoomFactor - fWWin + iVScroll);
                hScrBar.Minimum = 0;
                float fCenter;
                if (m_WinRect.X == 0) // no previous settings
                // place the image in the middle of the window
                // divide by prev zoom to get the 100% values (the original values that need to be centered)
                // multiply by the current zoom to get the same source center point scaled accordingly
                    fCenter = (m_ihScrollPos + m_WinRect.Width / 2) / m_fPrevZoomFactor;
                else // use image center
                    fCenter = fWIm / 2;
                // This converts the chosen image point to zoomed pixels and subtracts half the
                // visible width so that the point lands mid-view. For example, 500 * 2 = 1000,
                // minus (400 - 16) / 2 = 192, gives a position of 808.
                fCenter *= m_fZoomFactor;
                // The vertical bar's width is excluded because it covers part of the view.
                fCenter -= (fWWin - iVScroll) / 2;
                // we might have shifted out of bounds. SetHScrollPos boundes it
                SetHScrollPos((int)fCenter, false);
            }
            else
                m_ihScrollPos = 0;

            // enable and size the vertical scroll bar accordingly
            if (bNeedVScrBar)
            {
                // resize the visible area
                vScrBar.Height  = (int)(fHWin - iHScroll); 
                // calculate the maximum value 
                vScrBar.Maximum = (int)(fHIm * m_fZoomFactor - fHWin + iHScroll);
                vScrBar.Minimum = 0;
                float fCenter;
                if (m_WinRect.Y == 0) // no previous settings
                // place the image in the middle of the window
                // divide by prev zoom to get the 100% values (the original values that need to be centered)
                // multiply by the current zoom to get the same source center point scaled accordingly
                    fCenter = (m_ivScrollPos + m_WinRect.Height / 2) / m_fPrevZoomFactor;
                else // use image center
                    fCenter = fHIm / 2;
                // This scales the chosen point to the current zoom, then centres it in the visible
                // height left above the horizontal bar.
                fCenter *= m_fZoomFactor;
                fCenter -= (fHWin - iHScroll) / 2; 
                // we might have shifted out of bounds. SetVScrollPos boundes it
                SetVScrollPos((int)fCenter, false);
            }
            else
                m_ivScrollPos = 0;

            // Show the corner box if both scrollbars are visible otherwise hide the corner box.
            if (vScrBar.Visible == true && hScrBar.Visible == true)
                ScrollCorner.Visible = true;
            else 
                ScrollCorner.Visible = false;

            // set the pan state
            if (vScrBar.Visible == true || hScrBar.Visible == true)
                m_bPan = true; // if one of the scrollbars is visible use pan icon
            else m_bPan = false;
            ShowPanCursor(m_bPan);

            // calculate the image rectangle
            CalculateDrawingSettings();

            // The control takes focus so that mouse wheel zooming reaches it after a layout
            // change.
            Focus();
            Refresh();
        }

        /// <summary>
        /// Set horizontal scrollbar position range and focus (update not necessary)
        /// </summary>
        public void SetHScrollPos(int in_iHScrollPos, bool in_bUpdate)
        {
            // The value is clamped because setting ScrollBar.Value outside Minimum..Maximum
            // throws. Both bars use LargeChange 1, so Maximum is also reachable by the user.
            if (in_iHScrollPos > hScrBar.Maximum)
                in_iHScrollPos = hScrBar.Maximum;
            if (in_iHScrollPos < hScrBar.Minimum )
                in_iHScrollPos = hScrBar.Minimum;
            // The field and the bar are kept equal, so later drawing uses the clamped value.
            hScrBar.Value = m_ihScrollPos = in_iHScrollPos;
            if (in_bUpdate) Refresh();
        }

        /// <summary>
        /// Set vertical scrollbar position range and focus (update not necessary)
        /// </summary>
        public void SetVScrollPos(int in_iVScrollPos, bool in_bUpdate)
        {
            if (in_iVScrollPos > vScrBar.Maximum)
                in_iVScrollPos = vScrBar.Maximum;
            if (in_iVScrollPos < vScrBar.Minimum )
                in_iVScrollPos = vScrBar.Minimum;
            vScrBar.Value = m_ivScrollPos = in_iVScrollPos;
            if (in_bUpdate) Refresh();
        }

        /// <summary>
        /// Get the current horizontal scroll bar position, maximum value and minimum value.
        /// </summary>
        public void GetHScrollInfo(out int out_iHScrollPos, out int out_iHScrollMax, out int out_iHScrollMin)
        {
            out_iHScrollMax = hScrBar.Maximum;
            out_iHScrollMin = hScrBar.Minimum;
            out_iHScrollPos = hScrBar.Value;
        }

        /// <summary>
        /// Get the current vertical scroll bar position, maximum value and minimum value.
        /// </summary>
        public void GetVScrollInfo(out int out_iVScrollPos, out int out_iVScrollMax, out int out_iVScrollMin)
        {
            out_iVScrollMax = vScrBar.Maximum;
            out_iVScrollMin = vScrBar.Minimum;
            out_iVScrollPos = vScrBar.Value;
        }

        /// <summary>
        /// Increas the zoom index by one.
        /// </summary>
        public void ZoomIn()
        {
            // don't zoom in if there's no image
            if (m_Image == null) return;
            // From a fixed step, the next table entry is used. At the last entry the index stays
            // put and nothing is redrawn.
            if (m_iCurrentZoomIndex != 0)  
            {
                // increase the zoom index by 1 and make sure we don't exceed the maximum
                if (++m_iCurrentZoomIndex > (m_fZoomValue.Length - 1))
                {
                    m_iCurrentZoomIndex = m_fZoomValue.Length - 1; 
                    return;//in the case we already had the maximum zoom
                }
                UpdateScrollBarsSize();
            }
            else // set the zoom to the first zoom following the fit zoom
            {
                // From fit, the first fixed step above the current fit percentage is chosen. For
                // example, at a fit of 37%, the 50% step is chosen. If none is above, the largest
                // step is used.
                m_iCurrentZoomIndex = 1;
                while (m_iCurrentZoomIndex < m_fZoomValue.Length - 1)
                {
                    if (m_fZoomValue[m_iCurrentZoomIndex] > m_fZoomFactor*100)
                        break;
                    m_iCurrentZoomIndex++;
                }
                UpdateScrollBarsSize();
            }
        }

        /// <summary>
        /// Decrease the zoom index by one.
        /// </summary>
        public void ZoomOut()
        {
            // don't zoom out if there's no image
            if (m_Image == null) return;
            // From a fixed step, the previous entry is used, but never index 0. Leaving fit mode
            // is only possible through Fit or SetZoomIndex(0).
            if (m_iCurrentZoomIndex != 0) 
            {
                // decrease the zoom index by 1 and make sure we don't go below the minimum
                if (--m_iCurrentZoomIndex < 1)
                {
                    m_iCurrentZoomIndex = 1;
                    return; // in case the we already had the minimum zoom
                }
                UpdateScrollBarsSize();
            }
            else // set the zoom to the first zoom below the fit zoom
            {
                // From fit, the search goes down from the largest step to the first one below the
                // fit percentage. If none is lower, it ends at 0 and the view stays fitted.
                m_iCurrentZoomIndex = m_fZoomValue.Length - 1;
                while (m_iCurrentZoomIndex > 0)
                {
                    if (m_fZoomValue[m_iCurrentZoomIndex] < m_fZoomFactor*100)
                        break;
                    m_iCurrentZoomIndex--;
                }
                UpdateScrollBarsSize();
            }
        }

        /// <summary>
        /// Returns the current zoom percentage of 100% and adds % sign.
        /// </summary>
        /// <returns></returns>
        public string GetZoomPercent()
        {
            if (m_Image == null) return "";
            // The percentage is truncated, not rounded, so a factor of 0.999 shows as "99 %".
            return ((int)(100d * m_fZoomFactor)).ToString() + " %";
        }

        /// <summary>
        /// Returns the current zoom percentage of 100%.
        /// </summary>
        /// <returns></returns>
        public float GetZoomPercentF()
        {
            return m_fZoomFactor*100;
        }

        /// <summary>
        /// checks if current zoom index is maximum.
        /// </summary>
        public bool IsMaxZoom()
        {
            if (IsFit()) return false;
            // IsMaxZoom and IsMinZoom both report false in fit mode, so zooming in either
            // direction is still offered there.
            if (m_iCurrentZoomIndex+1 > m_fZoomValue.Length - 1)
                return true;
            return false;
        }

        /// <summary>
        /// checks if current zoom index is minimum other that fit zoom index.
        /// </summary>
        public bool IsMinZoom()
        {
            if (IsFit()) return false;
            if (m_iCurrentZoomIndex-1 < 1)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the maximum zoom index number.
        /// </summary>
        public int GetMaxZoomIndex()
        {
            // This is one past the last valid index, so it is an exclusive bound. With 13 entries
            // it returns 13, while the highest index is 12.
            return m_fZoomValue.Length;
        }

        /// <summary>
        /// Returns the minimum zoom index number.
        /// </summary>
        public int GetMinZoomIndex()
        {
            return 1;
        }

        /// <summary>
        /// Returns the current zoom index.
        /// </summary>
        public int GetCurrentZoomIndex()
        {
            return m_iCurrentZoomIndex;
        }

        /// <summary>
        /// Returns the fit zoom index number.
        /// </summary>
        public int GetFitZoomIndex()
        {
            return 0;
        }

        /// <summary>
        /// sets the zoom index value but not higher or lowwer than allowd values.
        ///<param name="in_iZoomIndex">which zoom level</param>
        /// </summary>
        public void SetZoomIndex(int in_iZoomIndex)
        {
            // Index 0 (fit) is always accepted. Any other index must lie in 1..Length-1, and an
            // out-of-range value is ignored without error or redraw.
            if (in_iZoomIndex != GetFitZoomIndex())
            {
                if (in_iZoomIndex >= GetMaxZoomIndex() 
                    || in_iZoomIndex < GetMinZoomIndex())
                    return;
            }
            m_iCurrentZoomIndex = in_iZoomIndex;
            UpdateScrollBarsSize();
        }

        /// <summary>
        /// Handle MouseWheel by zooming the image.
        /// </summary>
        private void PictureBoxEx_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // One wheel notch reports a Delta of 120. With the common setting of 3 scroll lines,
            // one notch gives 3 zoom steps, and a notch down gives -3.
            int iNumLines = (e.Delta * SystemInformation.MouseWheelScrollLines) / 120;
            if (e.Delta > 0)
            {
                for (int iI = 0; iI < iNumLines; iI++)
                    ZoomIn();
            }
            else
            {
                // A negative count is made positive so that each step calls ZoomOut once. Deltas
                // smaller than a full line give zero steps.
                for (int iI = 0; iI < Math.Abs(iNumLines); iI++) 
                    ZoomOut();
            }
        }

     	/// <summary>
		/// Update the scroll bar positions and sizes in regards to the new size of the window
        /// and recalculate the zoom factor.
		/// </summary>
        private void PictureBoxEx_Resize(object sender, System.EventArgs e)
        {
            // The fit percentage in slot 0 depends on the control size, so it is recomputed on
            // every resize.
            UpdateScrollBarsSize();
        }

        /// <summary>
        /// Return if we're in pan mode.
        /// </summary>
        public bool IsPan()
        {
                return m_bPan;
        }

        /// <summary>
        /// Set the start point for the pan.
        /// </summary>
        public void SetStartPoint(System.Drawing.Point in_point)
        {
            m_StartPoint = in_point;
        }

        /// <summary>
        /// Set the end point for the pan.
        /// </summary>
        public void SetEndPoint(System.Drawing.Point in_point)
        {
            m_EndPoint = in_point;
        }

        /// <summary>
        /// move the image according to the previously set start and end points.
        /// </summary>
        public void MoveImage()
        {
            // Subtracting the drag distance moves the image with the mouse. Dragging 10 px right
            // lowers the scroll position by 10.
            m_ihScrollPos -= m_EndPoint.X - m_StartPoint.X;
            m_ivScrollPos -= m_EndPoint.Y - m_StartPoint.Y;
            // call for the bounded scroll poasition
            SetHScrollPos(m_ihScrollPos, false);
            SetVScrollPos(m_ivScrollPos, false);
            // The start point is advanced, so each call applies only the movement since the
            // previous call.
            m_StartPoint = m_EndPoint;
            CalculateDrawingSettings();
            Refresh();
        }

        /// <summary>
        /// Show the pan cursor or the default cursor.
        /// </summary>
        public void ShowPanCursor(bool in_bState)
        {
            if (in_bState)
            {
                // The cursor is loaded once from a resource named Hand.cur embedded next to this
                // type, and kept for later calls.
                if (m_PanCursor == null)
                    m_PanCursor = new Cursor(this.GetType(), "Hand.cur");
                this.Cursor = m_PanCursor;
            }
            else 
            {
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
		/// change the cursor to be the default cursor, if entered vertical scrollbar.
		/// </summary>
		private void vScrBar_MouseEnter(object sender, System.EventArgs e)
		{
			ShowPanCursor(false);
		}	
		
	    /// <summary>
		/// change the cursor to be the default cursor, if entered horizontal scrollbar.
		/// </summary>
		private void hScrBar_MouseEnter(object sender, System.EventArgs e)
		{
			ShowPanCursor(false);
		}
		
        /// <summary>
		/// change the cursor to be the default cursor, if entered scroll corner.
		/// </summary>
		private void ScrollCorner_MouseEnter(object sender, System.EventArgs e)
		{
			ShowPanCursor(false);
		}	

        /// <summary>
		/// change the cursor to be the pan cursor, if entered the control without the scrollbars.
		/// </summary>
		private void PictureBoxEx_MouseEnter(object sender, System.EventArgs e)
		{
			// Focus is taken on entry so that wheel messages are delivered to this control.
			if (m_bPan) ShowPanCursor(true);
            Focus();
		}	

		/// <summary>
		/// Set zoom index to works fit.
		/// </summary>
        public void Fit()
        {
            m_iCurrentZoomIndex = 0;
            UpdateScrollBarsSize();
        }

        /// <summary>
		/// Is zoom index is fit.
		/// </summary>
        public bool IsFit()
        {
            if (m_iCurrentZoomIndex == 0) return true;
            return false;
        }

        /// <summary>
		/// Converts a list of image coordinates to window coordinates.
		/// Using floats for accuracy.
		/// coordinates received in pixels.
		/// coordinates return in pixels.
		/// Returns false on failure.
		/// out_WinPts must be allocated with the right size by the caller. 
		/// </summary>
        public bool ConvertImageToWindow
            (PointF[] in_ImPts, PointF[] out_WinPts)
        {
            // False is returned with the output untouched when no image is loaded, an array is
            // null, or the lengths differ.
            if (m_Image == null) 
                return false;
            if (in_ImPts == null || out_WinPts == null)
                return false;
            if (in_ImPts.Length != out_WinPts.Length)
                return false;
            for (int iI = 0; iI < in_ImPts.Length; iI++)
                PointImageToWindow(in_ImPts[iI], ref out_WinPts[iI]);
            return true;
        }
     
        /// <summary>
		/// Converts a list of image coordinates to window coordinates.
		/// Using doubles for accuracy.
		/// coordinates received in pixels.
		/// coordinates return in pixels.
		/// Returns false on failure.
		/// all out arrays must be allocated with the right size by the caller. 
		/// </summary>
        public bool ConvertImageToWindow
            (double[] in_ImPtsX, double[] in_ImPtsY, double[] out_WinPtsX, double[] out_WinPtsY)
        {
            if (m_Image == null) 
                return false;
            if (in_ImPtsX == null || in_ImPtsY == null ||
                out_WinPtsX == null || out_WinPtsY == null)
                return false;
            // All four arrays must have the same length as the X input.
            int iLength = in_ImPtsX.Length;
            if (in_ImPtsY.Length != iLength || out_WinPtsX.Length != iLength ||
                out_WinPtsY.Length != iLength)
                return false;
            PointF ptTemp1 = new PointF(0, 0);
            PointF ptTemp2 = new PointF(0, 0);
            for (int iI = 0; iI < in_ImPtsX.Length; iI++)
            {
                ptTemp2.X = (float)in_ImPtsX[iI];
                ptTemp2.Y = (float)in_ImPtsY[iI];
                PointImageToWindow(ptTemp2, ref ptTemp1);
                out_WinPtsX[iI] = ptTemp1.X;
                out_WinPtsY[iI] = ptTemp1.Y;
            }
            return true;
        }

        /// <summary>
		/// Converts image coordinates of a single point (X,Y) to window coordinates.
		/// Using floats for accuracy.
		/// coordintes recieved in pixels
		/// coordintes returned in pixels
		/// </summary>
        protected void PointImageToWindow(PointF in_ImPt, ref PointF out_WinPt)
        {
            // This subtracts the visible source origin, scales, then adds the drawing origin. For
            // example, with ImRect.X 100, a factor of 2 and WinRect.X 0, image x 150 becomes
            // window x 100.
            out_WinPt.X = (in_ImPt.X - m_ImRect.X) * m_fZoomFactor + m_WinRect.X;
            out_WinPt.Y = (in_ImPt.Y - m_ImRect.Y) * m_fZoomFactor + m_WinRect.Y;
        }
    
        /// <summary>
		/// Converts a list of window coordinates to image coordinates.
		/// Using floats for accuracy.
		/// coordinates received in pixels.
		/// coordinates return in pixels.
		/// Returns false on failure.
		/// out_ImPts must be allocated with the right size by the caller. 
		/// </summary>
        public bool ConvertWindowToImage
            (PointF[] in_WinPts, PointF[] out_ImPts)
        {
            if (m_Image == null) 
                return false;
            if (in_WinPts == null || out_ImPts == null)
                return false;
            if (in_WinPts.Length != out_ImPts.Length)
                return false;
            for (int iI = 0; iI < in_WinPts.Length; iI++)
                PointWindowToImage(in_WinPts[iI], ref out_ImPts[iI]);
            return true;
        }
     
        /// <summary>
		/// Converts a list of window coordinates to image coordinates.
		/// Using doubles for accuracy.
		/// coordinates received in pixels.
		/// coordinates return in pixels.
		/// Returns false on failure.
		/// all out arrays must be allocated with the right size by the caller. 
		/// </summary>
        public bool ConvertWindowToImage
            (double[] in_WinPtsX, double[] in_WinPtsY, double[] out_ImPtsX, double[] out_ImPtsY)
        {
            if (m_Image == null) 
                return false;
            if (in_WinPtsX == null || in_WinPtsY == null ||
                out_ImPtsX == null || out_ImPtsY == null)
                return false;
            int iLength = in_WinPtsX.Length;
            if (in_WinPtsY.Length != iLength || out_ImPtsX.Length != iLength ||
                out_ImPtsY.Length != iLength)
                return false;
            // The values pass through float points, so doubles lose precision beyond float range.
            PointF ptTemp1 = new PointF(0, 0);
            PointF ptTemp2 = new PointF(0, 0);
            for (int iI = 0; iI < in_WinPtsX.Length; iI++)
            {
                ptTemp2.X = (float)in_WinPtsX[iI];
                ptTemp2.Y = (float)in_WinPtsY[iI];
                PointWindowToImage(ptTemp2, ref ptTemp1);
                out_ImPtsX[iI] = ptTemp1.X;
                out_ImPtsY[iI] = ptTemp1.Y;
            }
            return true;
        }

        /// <summary>
		/// Converts window coordinates of a single point (X,Y) to image coordinates.
		/// Using floats for accuracy.
		/// coordintes recieved in pixels
		/// coordintes returned in pixels
		/// </summary>
        protected void PointWindowToImage(PointF in_WinPt, ref PointF out_ImPt)
        {
            // This is the exact inverse of PointImageToWindow. For example, window x 100 with the
            // same settings gives back image x 150.
            out_ImPt.X = (in_WinPt.X - m_WinRect.X) / m_fZoomFactor + m_ImRect.X; 
            out_ImPt.Y = (in_WinPt.Y - m_WinRect.Y) / m_fZoomFactor + m_ImRect.Y; 
        }

		/// <summary>
		/// Checks if a point (in window coordinates) is inside the image area on the window. 
		/// </summary>
        public bool PointInImage(int in_iX, int in_iY)
        {
            // The test uses the drawn area only, so points over the empty margin around a smaller
            // image report false.
            return m_WinRect.Contains(new Point(in_iX, in_iY));
        }
     
        /// <summary>
		/// Checks if a point (in window coordinates) is inside the image area on the window. 
		/// </summary>
        public bool PointInImage(float in_fX, float in_fY)
        {
            return m_WinRect.Contains(new PointF(in_fX, in_fY));
        }

        /// <summary>
		/// Checks if a point (in window coordinates) is inside the image area on the window. 
		/// </summary>
        public bool PointInImage(Point in_point)
        {
            return m_WinRect.Contains(in_point);
        }

        /// <summary>
		/// Checks if a point (in window coordinates) is inside the image area on the window. 
		/// </summary>
        public bool PointInImage(PointF in_pointF)
        {
            return m_WinRect.Contains(in_pointF);
        }

	}//class
}//namespace
