/*
 * Replaces the toolbar's button look with its own painting, double buffered to avoid flicker.
 * After the base paint, each non-separator button is drawn as a 3D button. A button looks pressed
 * while the left mouse button is held over it, unless SetButtonsState(true) was called. Its
 * ImageList image is then drawn inset, greyed if the button is disabled. The mouse state is read
 * when painting rather than tracked from events.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalibrationToolbox
{
	public class WToolBar : System.Windows.Forms.ToolBar
	{
		/// <summary>
		/// When true, buttons never look pressed; it is false until SetButtonsState sets it.
		/// </summary>
		private bool m_bAlwaysNormalState;
		private System.ComponentModel.Container components = null;

		//------------------------------------------------------------
		public WToolBar()
		{
			InitializeComponent();
			
			//turn on double buffering
			this.SetStyle( 
				ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | 
				ControlStyles.DoubleBuffer, true );
		}

		//------------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		//------------------------------------------------------------
		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion


		//------------------------------------------------------------
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			
			Point cursorPoint = PointToClient(Control.MousePosition);

			foreach  (ToolBarButton btn in this.Buttons)
			{
				bool hot = btn.Rectangle.Contains(cursorPoint);

				if(btn.Style != ToolBarButtonStyle.Separator)
				{
					this.DrawButton(e.Graphics, hot, btn.Rectangle, btn);
				}
			}			
		}

		//------------------------------------------------------------
		void DrawButton(Graphics g, bool hot, Rectangle buttonRect, ToolBarButton btn)
		{
			// Shrinking by one pixel keeps the right and bottom edges inside the button area.
			buttonRect = new Rectangle(buttonRect.X,buttonRect.Y,buttonRect.Width-1,buttonRect.Height-1);
			
			Point cursorPoint = PointToClient(Control.MousePosition);

			// The pressed look comes from the current mouse position and buttons, read at paint
			// time.
			bool depressed = ( MouseButtons == MouseButtons.Left && btn.Rectangle.Contains(cursorPoint));

			if (depressed && !m_bAlwaysNormalState)
			{
				ControlPaint.DrawButton(g, buttonRect, ButtonState.Pushed);
			}
			else
			{
				ControlPaint.DrawButton(g, buttonRect, ButtonState.Normal);
			}

			
			// An image is drawn only when the button's index points inside the image list.
			if(btn.ImageIndex>-1 && this.ImageList!=null && this.ImageList.Images.Count>btn.ImageIndex)
			{
				// The image list hands out a new copy of the image on each call, which is
				// disposed once drawn.
				System.Drawing.Image img = this.ImageList.Images[btn.ImageIndex];

				if(!btn.Enabled)
				{
					ControlPaint.DrawImageDisabled(g, img, buttonRect.X+2, buttonRect.Y+2, Color.Transparent);
					img.Dispose();
					return;
				}

				if (depressed && !m_bAlwaysNormalState)
				{
					// While the left button is held over an enabled button that may look pressed,
					// the image box is moved one pixel down and right and made square from the
					// height, so the icon appears to sink.
					buttonRect = new Rectangle(buttonRect.X+1,buttonRect.Y+1,buttonRect.Height,buttonRect.Height);
				}

				int iInset = 2, iShrink = 6;
				// For example, a 24x22 box becomes 18x16 at offset 2,2. When pressed it is first
				// made 22x22 at offset 1,1, then becomes 16x16 at offset 3,3.
				buttonRect = new Rectangle(buttonRect.X+iInset, buttonRect.Y+iInset, buttonRect.Width-iShrink, buttonRect.Height-iShrink);
				
				g.DrawImage(img, buttonRect);
				img.Dispose();
			}

		}

		//------------------------------------------------------------
		public void SetButtonsState(bool new_value)
		{
			// This does not repaint; the change shows on the next paint.
			m_bAlwaysNormalState = new_value;
		}
	}
}
