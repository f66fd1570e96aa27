/*
 * Lets the user edit the width and height of several chessboards, one board at a time. It accepts
 * them only when every board is valid and no two are alike. Init hands in the caller's width and
 * height arrays, and edits are written straight into them. Each change of board in BoardsList runs
 * UpdateBoardSize, which saves the edit boxes into the board shown before and then shows the newly
 * chosen one. OK_Click runs the same save for the board on screen, compares every pair of boards,
 * and only then closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace CalibrationToolbox
{
	public class BoardSize : System.Windows.Forms.Form
	{
		// the interface language
		private System.Globalization.CultureInfo culture;

		private System.Windows.Forms.TextBox EditWidth;
		private System.Windows.Forms.TextBox EditHeight;

		public int m_iBoardCount = 1;
		/// <summary>
		/// Index of the board whose values are in the edit boxes; -1 until the first selection, so
		/// the first save stores nothing.
		/// </summary>
		private int iPreviousBoard = -1;

		public int[] m_iBoardWidth;	//chessboard width
		public int[] m_iBoardHeight;	//chessbiard height
	
		private bool bWasError; // to prevent infinite loop when parsing was incorrect

		private System.Windows.Forms.Button OK_but;
		private System.Windows.Forms.Label ObjSizeLabel;
		private System.Windows.Forms.Button CancelBut;
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.ComboBox BoardsList;
		private System.ComponentModel.Container components;

		public BoardSize(System.Globalization.CultureInfo new_culture)
		{
			//
			// Required for Windows Form Designer support
			//
				InitializeComponent();
				culture = new_culture;
			}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BoardSize));
			this.OK_but = new System.Windows.Forms.Button();
			this.CancelBut = new System.Windows.Forms.Button();
			this.ObjSizeLabel = new System.Windows.Forms.Label();
			this.EditWidth = new System.Windows.Forms.TextBox();
			this.EditHeight = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.BoardsList = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// OK_but
			// 
			this.OK_but.Location = new System.Drawing.Point(141, 8);
			this.OK_but.Name = "OK_but";
			this.OK_but.Size = new System.Drawing.Size(64, 23);
			this.OK_but.TabIndex = 0;
			this.OK_but.Text = "OK";
			this.OK_but.Click += new System.EventHandler(this.OK_Click);
			// 
			// CancelBut
			// 
			this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBut.Location = new System.Drawing.Point(141, 40);
			this.CancelBut.Name = "CancelBut";
			this.CancelBut.Size = new System.Drawing.Size(64, 23);
			this.CancelBut.TabIndex = 1;
			this.CancelBut.Text = "Cancel";
			this.CancelBut.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// ObjSizeLabel
			// 
			this.ObjSizeLabel.Location = new System.Drawing.Point(8, 8);
			this.ObjSizeLabel.Name = "ObjSizeLabel";
			this.ObjSizeLabel.Size = new System.Drawing.Size(120, 16);
			this.ObjSizeLabel.TabIndex = 2;
			this.ObjSizeLabel.Text = "Object size";
			// 
			// EditWidth
			// 
			this.EditWidth.Location = new System.Drawing.Point(8, 62);
			this.EditWidth.MaxLength = 2;
			this.EditWidth.Name = "EditWidth";
			this.EditWidth.Size = new System.Drawing.Size(56, 20);
			this.EditWidth.TabIndex = 3;
			this.EditWidth.Text = "5";
			// 
			// EditHeight
			// 
			this.EditHeight.Location = new System.Drawing.Point(72, 62);
			this.EditHeight.MaxLength = 2;
			this.EditHeight.Name = "EditHeight";
			this.EditHeight.Size = new System.Drawing.Size(56, 20);
			this.EditHeight.TabIndex = 4;
			this.EditHeight.Text = "6";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(5, 36);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(59, 20);
			this.label1.TabIndex = 6;
			this.label1.Text = "¹";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// BoardsList
			// 
			this.BoardsList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.BoardsList.FormattingEnabled = true;
			this.BoardsList.Location = new System.Drawing.Point(72, 36);
			this.BoardsList.Name = "BoardsList";
			this.BoardsList.Size = new System.Drawing.Size(56, 21);
			this.BoardsList.TabIndex = 8;
			this.BoardsList.SelectedIndexChanged += new System.EventHandler(this.BoardsList_SelectedIndexChanged);
			// 
			// BoardSize
			// 
			this.AcceptButton = this.OK_but;
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBut;
			this.ClientSize = new System.Drawing.Size(208, 98);
			this.Controls.Add(this.BoardsList);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.EditHeight);
			this.Controls.Add(this.EditWidth);
			this.Controls.Add(this.ObjSizeLabel);
			this.Controls.Add(this.CancelBut);
			this.Controls.Add(this.OK_but);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "BoardSize";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Object size";
			this.Load += new System.EventHandler(this.BoardSize_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		// function to (safety) update board dimensions when closing the dialog
		private void OK_Click(object sender, System.EventArgs e)
		{
			string sMsgText;
			ResourceManager rm = new ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);
			string sCaption = rm.GetString("error_title", culture);
		
			// A failed save resets SelectedIndex to the board already selected, which raises no
			// SelectedIndexChanged, so the flag it set is still on and is cleared here so the next
			// save is not skipped.
			if (UpdateBoardSize() == false) 
			{
				bWasError = false;
				return;
			}
			// Boards match when their sides agree in either orientation, so 5x6 and 6x5 count as
			// equal; the message names both boards 1-based, e.g. indexes 0 and 2 give "1, 3".
			for (int i = 0; i < m_iBoardCount; i++)
				for (int j = i + 1; j < m_iBoardCount; j++)
					if ((Math.Max(m_iBoardWidth[i], m_iBoardHeight[i]) == Math.Max(m_iBoardWidth[j], m_iBoardHeight[j])) &&
						(Math.Min(m_iBoardWidth[i], m_iBoardHeight[i]) == Math.Min(m_iBoardWidth[j], m_iBoardHeight[j])))
					{
						sMsgText = rm.GetString("EqualBoards", culture);
						sMsgText += " " + (i + 1).ToString() + ", " + (j + 1).ToString();
						MessageBox.Show(sMsgText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}

			DialogResult = DialogResult.OK;
			Close();
		}

		private void Cancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		
		/// <summary>
		/// Keeps references to the caller's arrays, not copies, so saved edits land in them; the
		/// height array is read with the same indexes as the width array.
		/// </summary>
		public void Init(int[] in_iBoardWidth, int[] in_iBoardHeight)
		{
			m_iBoardCount = in_iBoardWidth.Length;
			m_iBoardWidth = in_iBoardWidth;
			m_iBoardHeight = in_iBoardHeight;
		}

		private void BoardSize_Load(object sender, System.EventArgs e)
		{
			// Shows the first board's values before any selection is made.
			EditWidth.Text = Convert.ToString(m_iBoardWidth[0]);
			EditHeight.Text = Convert.ToString(m_iBoardHeight[0]);

			UpdateResourceLanguage();
		}

		public void UpdateResourceLanguage()
		{
			ResourceManager rm = new ResourceManager("CalibrationToolbox.myRes", typeof(BoardSize).Assembly);
			this.Text = rm.GetString("BoardSizeDlgTitle", culture);
			ObjSizeLabel.Text = rm.GetString("BoardSizeText", culture);
			CancelBut.Text = rm.GetString("CancelButText", culture);
		}

		// updates the data from interface
		private bool UpdateBoardSize()
		{

			int iCurSelection = -1;
			string sWidth, sHeight;
			int iWidth, iHeight;
			string sMsgText;
			ResourceManager rm = new ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);
			string sCaption = rm.GetString("error_title", culture);

			// A failed save set this flag and reset SelectedIndex, which re-enters here through
			// SelectedIndexChanged; skipping once keeps the rejected text in the boxes for
			// correction and stops the reset from repeating.
			if (bWasError) 
			{
				bWasError = false;
				return true;
			}

			// The selected item's text is read as a 1-based board number, e.g. "2" gives index 1.
			iCurSelection = Convert.ToInt32(BoardsList.SelectedItem.ToString()) - 1;//control the index!!

			// saving the contents of previous board
			if(iPreviousBoard != -1)
			{
				sWidth = EditWidth.Text;
				sHeight = EditHeight.Text;
				try
				{
					iWidth = Convert.ToInt32(sWidth);
					iHeight = Convert.ToInt32(sHeight);
				}
				catch
				{
					sMsgText = rm.GetString("BadBoardSize", culture);
					MessageBox.Show(sMsgText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					bWasError = true;
					BoardsList.SelectedIndex = iPreviousBoard;
					return false;
				}
				// Both sides must be positive and one must be odd while the other is even: 5x6
				// passes, while 5x7 or 6x8 fail.
				if (iWidth % 2 == iHeight % 2 || iWidth <= 0 || iHeight <= 0) 
				{
					sMsgText = rm.GetString("BadBoardSize", culture);
					MessageBox.Show(sMsgText, sCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					bWasError = true;
					BoardsList.SelectedIndex = iPreviousBoard;
					return false;
				}
				m_iBoardWidth[iPreviousBoard] = iWidth;
				m_iBoardHeight[iPreviousBoard] = iHeight;
			}

			// updating previous board index
			iPreviousBoard = iCurSelection;

			// showing the contents of new board
			EditWidth.Text = m_iBoardWidth[iCurSelection].ToString();
			EditHeight.Text = m_iBoardHeight[iCurSelection].ToString();

			return true;
		}

		private void BoardsList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateBoardSize();
		}
	}
}
