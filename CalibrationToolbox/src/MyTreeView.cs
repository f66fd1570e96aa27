/*
 * A tree view whose background painting can be switched off through SetPaintBackgroundMode, which
 * works the same way as in MyTabPage.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace CalibrationToolbox
{
	/// <summary>
	/// Summary description for MyTreeView.
	/// </summary>
	public class MyTreeView : TreeView
	{
		private System.ComponentModel.Container components;
		private bool bPaint = true; 

		public MyTreeView()
		{
			InitializeComponent();
			// This static setting turns off the cross-thread access check for every control in the
			// process, not only this tree.
			Control.CheckForIllegalCrossThreadCalls = false;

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
			// With bPaint false the background is not erased before the tree is drawn.
			if (bPaint) base.OnPaintBackground(pevent); 
		}

		public void SetPaintBackgroundMode(bool new_value)
		{
			bPaint = new_value; 
		}


	}
}
