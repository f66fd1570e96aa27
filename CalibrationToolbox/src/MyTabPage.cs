/*
 * A tab page that can skip painting its background: while SetPaintBackgroundMode(false) is in
 * effect, OnPaintBackground does nothing.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace CalibrationToolbox
{
	/// <summary>
	/// Summary description for MyTabPage.
	/// </summary>
	public class MyTabPage : TabPage
	{
		private System.ComponentModel.Container components;
		private bool bPaint = true; 

		public MyTabPage()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		// paint the backgound/do not paint
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// Skipping the base call leaves the old background unerased, so it is not redrawn
			// under the page's own painting.
			if (bPaint) base.OnPaintBackground(pevent); 
		}

		public void SetPaintBackgroundMode(bool new_value)
		{
			bPaint = new_value; 
		}


	}
}
