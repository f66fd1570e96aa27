using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PictureBoxEx
{
	/// <summary>
	/// Zoomable, scrollable image view: construction, drawing rectangles and loading from a stream.
	/// </summary>
	public partial class PictureBoxEx
	{
        public PictureBoxEx()
        {
            InitializeComponent();
            m_Image = null;
            m_iCurrentZoomIndex = 0;
            m_fZoomFactor = 1.0f;
            // -1 means there is no previous zoom level yet.
            m_fPrevZoomFactor = -1;
            m_ihScrollPos = 0;
            m_ivScrollPos = 0;
            m_bPan = false;
            m_WinRect = RectangleF.Empty;
            m_ImRect = RectangleF.Empty;
        }

        /// <summary>
        /// Loads the image from a stream and refreshes the control. The image is copied, so the
        /// caller may close the stream afterwards.
        /// </summary>
        /// <param name="in_Stream">A stream holding an image file</param>
        /// <param name="in_iZoomIndex">Sets zoom for this image. If 0 then fit to window</param>
        /// <returns>True if the stream holds a valid image.</returns>
        public bool LoadImage(ref Stream in_Stream, int in_iZoomIndex)
        {
            try
            {
                using (System.Drawing.Image Image = System.Drawing.Image.FromStream(in_Stream))
                    LoadImage(new Bitmap(Image), in_iZoomIndex);
            }
            catch(Exception ex)
            {
                // As with a file, a failure leaves the control without an image.
                UnloadImage();
                System.Windows.Forms.MessageBox.Show(ex.Message, ex.Source, 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calculates the visible part of the image (m_ImRect) from the scroll positions and the
        /// zoom factor, and where it is drawn in the control (m_WinRect). An image smaller than
        /// the view is centred.
        /// </summary>
        private void CalculateDrawingSettings()
        {
            if (m_Image == null) return;
            // the area left for the image beside the visible scroll bars
            float fWWin = Width - (vScrBar.Visible ? vScrBar.Width : 0);
            float fHWin = Height - (hScrBar.Visible ? hScrBar.Height : 0);
            // the bars border that area on the right and at the bottom
            vScrBar.Left = (int)fWWin;
            hScrBar.Top = (int)fHWin;
            ScrollCorner.Location = new Point((int)fWWin, (int)fHWin);
            float fWZoom = m_Image.Width * m_fZoomFactor;
            float fHZoom = m_Image.Height * m_fZoomFactor;

            if (fWZoom <= fWWin)
            {
                m_WinRect.X = (fWWin - fWZoom) / 2;
                m_WinRect.Width = fWZoom;
                m_ImRect.X = 0;
                m_ImRect.Width = m_Image.Width;
            }
            else
            {
                m_WinRect.X = 0;
                m_WinRect.Width = fWWin;
                m_ImRect.X = m_ihScrollPos / m_fZoomFactor;
                m_ImRect.Width = fWWin / m_fZoomFactor;
            }

            if (fHZoom <= fHWin)
            {
                m_WinRect.Y = (fHWin - fHZoom) / 2;
                m_WinRect.Height = fHZoom;
                m_ImRect.Y = 0;
                m_ImRect.Height = m_Image.Height;
            }
            else
            {
                m_WinRect.Y = 0;
                m_WinRect.Height = fHWin;
                m_ImRect.Y = m_ivScrollPos / m_fZoomFactor;
                m_ImRect.Height = fHWin / m_fZoomFactor;
            }
        }
	}//class
}//namespace
