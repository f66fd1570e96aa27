#region Using directives

using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Reflection;

#endregion

namespace CalibrationToolbox
{
	public class FieldSize : System.Windows.Forms.Form
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button OK_but;
		private System.Windows.Forms.TextBox FieldSizeEdit;
		private System.Windows.Forms.Label ChessFieldText;
		private System.Windows.Forms.Button CancelBut;
		CultureInfo culture;
		public double m_dFieldSizeValue;
		private System.Windows.Forms.Label BoardNumberText;
		/// <summary>
		/// Zero-based index of the board whose value the text box currently shows; -1 until the
		/// first selection, so that first change stores nothing.
		/// </summary>
		int iPreviousBoard = -1;
		public System.Windows.Forms.ComboBox BoardsList;
		/// <summary>
		/// Per-board square sizes, indexed by zero-based board number. The caller's array is kept
		/// by reference, so writes here reach the caller even if the dialog is cancelled.
		/// </summary>
		public double[] m_dFieldSizes;
		/// <summary>
		/// Set when a bad entry forces the selection back, so the call that this triggers skips its
		/// own validation.
		/// </summary>
		bool bWasError;

		private System.ComponentModel.Container components = null;


		public FieldSize(CultureInfo new_culture)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			culture = new_culture;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FieldSize));
			this.ChessFieldText = new System.Windows.Forms.Label();
			this.FieldSizeEdit = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.CancelBut = new System.Windows.Forms.Button();
			this.OK_but = new System.Windows.Forms.Button();
			this.BoardNumberText = new System.Windows.Forms.Label();
			this.BoardsList = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// ChessFieldText
			// 
			this.ChessFieldText.Location = new System.Drawing.Point(8, 40);
			this.ChessFieldText.Name = "ChessFieldText";
			this.ChessFieldText.Size = new System.Drawing.Size(100, 23);
			this.ChessFieldText.TabIndex = 0;
			this.ChessFieldText.Text = "Chess square size";
			// 
			// FieldSizeEdit
			// 
			this.FieldSizeEdit.Location = new System.Drawing.Point(8, 64);
			this.FieldSizeEdit.MaxLength = 7;
			this.FieldSizeEdit.Name = "FieldSizeEdit";
			this.FieldSizeEdit.Size = new System.Drawing.Size(72, 20);
			this.FieldSizeEdit.TabIndex = 1;
			this.FieldSizeEdit.Text = "30.0";
			this.FieldSizeEdit.TextChanged += new System.EventHandler(this.FieldSizeEdit_TextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(88, 68);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(32, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "(mm)";
			// 
			// CancelBut
			// 
			this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBut.Location = new System.Drawing.Point(167, 60);
			this.CancelBut.Name = "CancelBut";
			this.CancelBut.Size = new System.Drawing.Size(64, 23);
			this.CancelBut.TabIndex = 4;
			this.CancelBut.Text = "Cancel";
			this.CancelBut.Click += new System.EventHandler(this.CancelBut_Click);
			// 
			// OK_but
			// 
			this.OK_but.Location = new System.Drawing.Point(167, 8);
			this.OK_but.Name = "OK_but";
			this.OK_but.Size = new System.Drawing.Size(64, 23);
			this.OK_but.TabIndex = 3;
			this.OK_but.Text = "OK";
			this.OK_but.Click += new System.EventHandler(this.OK_but_Click);
			// 
			// BoardNumberText
			// 
			this.BoardNumberText.AutoSize = true;
			this.BoardNumberText.Location = new System.Drawing.Point(8, 9);
			this.BoardNumberText.Name = "BoardNumberText";
			this.BoardNumberText.Size = new System.Drawing.Size(76, 13);
			this.BoardNumberText.TabIndex = 6;
			this.BoardNumberText.Text = "Board number:";
			// 
			// BoardsList
			// 
			this.BoardsList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.BoardsList.FormattingEnabled = true;
			this.BoardsList.Location = new System.Drawing.Point(105, 8);
			this.BoardsList.Name = "BoardsList";
			this.BoardsList.Size = new System.Drawing.Size(53, 21);
			this.BoardsList.TabIndex = 7;
			this.BoardsList.SelectedIndexChanged += new System.EventHandler(this.BoardsList_SelectedIndexChanged);
			// 
			// FieldSize
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(237, 92);
			this.Controls.Add(this.BoardsList);
			this.Controls.Add(this.BoardNumberText);
			this.Controls.Add(this.CancelBut);
			this.Controls.Add(this.OK_but);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.FieldSizeEdit);
			this.Controls.Add(this.ChessFieldText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FieldSize";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Square size";
			this.Load += new System.EventHandler(this.FieldSize_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		/// <summary>
		/// Writes into the shared array; the index must lie within the array.
		/// </summary>
		private void SetFieldSize(int in_iBoardNumber,double in_dValue)
		{
			m_dFieldSizes[in_iBoardNumber] = in_dValue;
		}

		private void FieldSize_Load(object sender, System.EventArgs e)
		{
			// The board list has not been handled yet, so this shows only the value the caller
			// placed in m_dFieldSizeValue.
			FieldSizeEdit.Text = Convert.ToString(m_dFieldSizeValue);
			UpdateResourceLanguage();
		}

		public void SetFieldSizes(double[] in_dFieldSizes)
		{
			m_dFieldSizes = in_dFieldSizes;
		}
		private void OK_but_Click(object sender, System.EventArgs e)
		{
			if(!UpdateFieldSize())
			{
				// Re-selecting the same board raises no change event, so the flag is cleared here
				// instead.
				bWasError = false;
				return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void CancelBut_Click(object sender, System.EventArgs e)
		{
			// The designer sets this button's DialogResult to Cancel; values already stored for
			// other boards stay in the array.
			Close();
		}
		public void UpdateResourceLanguage()
		{
			ResourceManager rm = new ResourceManager("CalibrationToolbox.myRes",typeof(BoardSize).Assembly);
			this.Text = rm.GetString("FieldSizeDlgTitle",culture);
			ChessFieldText.Text = rm.GetString("ChessFieldText",culture);
			CancelBut.Text = rm.GetString("CancelButText",culture);
			BoardNumberText.Text = rm.GetString("BoardNumberText",culture);
		}

		private bool UpdateFieldSize()
		{
			int iBoardNumberNow = -1;
			double dValue = 0;
			string info,temp_str;
			ResourceManager rm = new ResourceManager("CalibrationToolbox.myRes",typeof(FieldSize).Assembly);
			string mes_title = rm.GetString("error_title",culture);
			// Caught here is the re-entrant call made when the catch or the range check below sets
			// SelectedIndex.
			if(bWasError)
			{
				bWasError = false;
				return true;
			}
			// Requires a selected item whose text is a one-based number; "3" gives 2.
			iBoardNumberNow = Convert.ToInt32(BoardsList.SelectedItem.ToString()) - 1;
			if(iPreviousBoard != -1)
			{
				temp_str = FieldSizeEdit.Text;
				// Commas become points and spaces are dropped, so "12,5" becomes "12.5" and "1
				// 000" becomes "1000" before the en-US parse.
				temp_str = temp_str.Replace(",",".");
				temp_str = temp_str.Replace(" ","");
				try
				{
					NumberFormatInfo nfi = new CultureInfo("en-US",false).NumberFormat;
					dValue = Convert.ToDouble(temp_str,nfi);
				}
				catch
				{
					info = rm.GetString("BadFieldFormat",culture);
					MessageBox.Show(info, mes_title,
						MessageBoxButtons.OK, MessageBoxIcon.Information);
					bWasError = true;
					// This raises SelectedIndexChanged again, so the text goes back to the
					// previous board.
					BoardsList.SelectedIndex = iPreviousBoard;
					return false;
				}
				if(dValue <= 0)
				{
					info = rm.GetString("BadFieldFormat",culture);
					MessageBox.Show(info, mes_title,
						MessageBoxButtons.OK, MessageBoxIcon.Information);
					bWasError = true;
					BoardsList.SelectedIndex = iPreviousBoard;
					return false;
				}
				// The edited value belongs to the board shown before the change, not the newly
				// selected one.
				SetFieldSize(iPreviousBoard,dValue);
			}
			iPreviousBoard = iBoardNumberNow;
			// Loads the newly selected board's stored size into the public field and the text box.
			m_dFieldSizeValue = m_dFieldSizes[BoardsList.SelectedIndex];
			FieldSizeEdit.Text = Convert.ToString(m_dFieldSizeValue);
			return true;
		}

		private void BoardsList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateFieldSize();
		}

		private void FieldSizeEdit_TextChanged(object sender, System.EventArgs e)
		{
		}
	}
}
