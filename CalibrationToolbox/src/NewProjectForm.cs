/*
 * Dialog that collects chessboard calibration settings for one or more templates, one tab per
 * template: the number of squares in each direction and a square's size in millimetres. One group
 * of text boxes is moved into whichever tab is selected and filled from per-template arrays. Each
 * box's TextChanged handler filters the typed text, stores the value for the selected tab and asks
 * for a repaint. The picture box's Paint handler re-reads the boxes, checks the board and draws it
 * with red dimension marks, or shows an error label over it. OK checks every template, refuses two
 * templates with the same board, and closes with DialogResult.OK, leaving the results in the
 * public arrays.
 */
#region Using directives

using PictureBoxEx;
using System;
using System.Globalization;
using System.Resources;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Threading;

#endregion

namespace CalibrationToolbox
{
	public class NewProjectForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// UI language passed to the constructor; every resource string is looked up with it.
		/// </summary>
		private System.Globalization.CultureInfo culture;
		/// <summary>
		/// Localized captions and messages, read from the CalibrationToolbox.myRes resources.
		/// </summary>
		private System.Resources.ResourceManager rm = new 
		System.Resources.ResourceManager("CalibrationToolbox.myRes", typeof(FieldSize).Assembly);
		/// <summary>
		/// Fixed en-US number format, so integers and the preview's square size parse the same
		/// under any user culture.
		/// </summary>
		private NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;

		private System.Windows.Forms.TextBox EditHeight;
		private System.Windows.Forms.TextBox EditWidth;
		private System.Windows.Forms.Button OK_but;
		/// <summary>
		/// Width and height of the template being shown, as last parsed by the TextChanged handlers
		/// or the preview's Paint handler; the preview draws m_iBoardWidth rows of m_iBoardHeight
		/// squares.
		/// </summary>
		public int m_iBoardWidth;
		public int m_iBoardHeight;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox FieldSizeEdit;
		/// <summary>
		/// Square size of the template being shown, in millimetres, as last parsed.
		/// </summary>
		public double m_dFieldSizeValue;
		private System.Windows.Forms.Button CancelBut;
		private System.Windows.Forms.Label ObjSizeLabel;
		private System.Windows.Forms.Label ChessFieldLabel;
		private System.Windows.Forms.GroupBox ObjPropGroupBox;
		private System.Windows.Forms.Label SampleText;
		private System.Windows.Forms.PictureBox pictureBox_CalibrationObject;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Win32 beep, sounded with Default whenever a TextChanged handler refuses or clears text.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("user32.dll", SetLastError=true)]
		public static extern bool MessageBeep(MessageBeepType type);

		/// <summary>
		/// Sound types for MessageBeep; only Default is passed in this form.
		/// </summary>
		public enum MessageBeepType
		{
			Default = -1,
			Ok = 0x00000000,
			Error = 0x00000010,
			Question = 0x00000020,
			Warning = 0x00000030,
			Information = 0x00000040,
		}

		/// <summary>
		/// Whether the last text in the width, height and square-size boxes was accepted. Each
		/// TextChanged handler clears its flag first and sets it only after storing a value, and
		/// the Validating handlers keep the focus in a box whose flag is false.
		/// </summary>
		protected bool m_bIsWidth = true;
		protected bool m_bIsHeight = true;
		protected bool m_bIsFieldSize = true;
		/// <summary>
		/// Label laid over the preview that shows why the board can't be drawn; hidden when it can.
		/// </summary>
		private System.Windows.Forms.Label m_BadSizeText;
		/// <summary>
		/// Number of templates and tabs, from the constructor. Load writes element 0 of each array,
		/// so it must be at least 1.
		/// </summary>
		private int numTemplates;
        private TabPage pageTemplate1;
        private TabControl tabTemplates;
        /// <summary>
        /// One entry per template, indexed like the tabs: filled with 5, 6 and 30 in Load, updated
        /// by the TextChanged handlers for the selected tab, and checked by OK. Callers read them
        /// after OK.
        /// </summary>
        public int[] m_aBoardWidth;
        public int[] m_aBoardHeight;
        public double[] m_aFieldSizeValue;

        /// <summary>
        /// Only stores the culture and template count; the arrays and extra tabs are built in Load,
        /// so nothing that indexes the arrays may run before it.
        /// </summary>
        public NewProjectForm(CultureInfo new_culture, int in_iNumTemplates)
		{
			InitializeComponent();
			culture = new_culture; 
			numTemplates = in_iNumTemplates;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewProjectForm));
            this.EditHeight = new System.Windows.Forms.TextBox();
            this.EditWidth = new System.Windows.Forms.TextBox();
            this.ObjSizeLabel = new System.Windows.Forms.Label();
            this.CancelBut = new System.Windows.Forms.Button();
            this.OK_but = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.FieldSizeEdit = new System.Windows.Forms.TextBox();
            this.ChessFieldLabel = new System.Windows.Forms.Label();
            this.ObjPropGroupBox = new System.Windows.Forms.GroupBox();
            this.SampleText = new System.Windows.Forms.Label();
            this.pictureBox_CalibrationObject = new System.Windows.Forms.PictureBox();
            this.m_BadSizeText = new System.Windows.Forms.Label();
            this.pageTemplate1 = new System.Windows.Forms.TabPage();
            this.tabTemplates = new System.Windows.Forms.TabControl();
            this.ObjPropGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_CalibrationObject)).BeginInit();
            this.pageTemplate1.SuspendLayout();
            this.tabTemplates.SuspendLayout();
            this.SuspendLayout();
            // 
            // EditHeight
            // 
            this.EditHeight.Location = new System.Drawing.Point(16, 64);
            this.EditHeight.MaxLength = 2;
            this.EditHeight.Name = "EditHeight";
            this.EditHeight.Size = new System.Drawing.Size(56, 20);
            this.EditHeight.TabIndex = 9;
            this.EditHeight.Text = "6";
            this.EditHeight.TextChanged += new System.EventHandler(this.EditHeight_TextChanged);
            this.EditHeight.Validating += new System.ComponentModel.CancelEventHandler(this.EditHeight_Validating);
            // 
            // EditWidth
            // 
            this.EditWidth.Location = new System.Drawing.Point(16, 40);
            this.EditWidth.MaxLength = 2;
            this.EditWidth.Name = "EditWidth";
            this.EditWidth.Size = new System.Drawing.Size(56, 20);
            this.EditWidth.TabIndex = 8;
            this.EditWidth.Text = "5";
            this.EditWidth.TextChanged += new System.EventHandler(this.EditWidth_TextChanged);
            this.EditWidth.Validating += new System.ComponentModel.CancelEventHandler(this.EditWidth_Validating);
            // 
            // ObjSizeLabel
            // 
            this.ObjSizeLabel.Location = new System.Drawing.Point(16, 20);
            this.ObjSizeLabel.Name = "ObjSizeLabel";
            this.ObjSizeLabel.Size = new System.Drawing.Size(120, 16);
            this.ObjSizeLabel.TabIndex = 7;
            this.ObjSizeLabel.Text = "Object size";
            // 
            // CancelBut
            // 
            this.CancelBut.CausesValidation = false;
            this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBut.Location = new System.Drawing.Point(344, 221);
            this.CancelBut.Name = "CancelBut";
            this.CancelBut.Size = new System.Drawing.Size(64, 23);
            this.CancelBut.TabIndex = 6;
            this.CancelBut.Text = "Cancel";
            this.CancelBut.Click += new System.EventHandler(this.CancelBut_Click);
            // 
            // OK_but
            // 
            this.OK_but.Location = new System.Drawing.Point(273, 221);
            this.OK_but.Name = "OK_but";
            this.OK_but.Size = new System.Drawing.Size(64, 23);
            this.OK_but.TabIndex = 5;
            this.OK_but.Text = "OK";
            this.OK_but.Click += new System.EventHandler(this.OK_but_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(96, 124);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 16);
            this.label2.TabIndex = 12;
            this.label2.Text = "(mm)";
            // 
            // FieldSizeEdit
            // 
            this.FieldSizeEdit.Location = new System.Drawing.Point(16, 124);
            this.FieldSizeEdit.MaxLength = 6;
            this.FieldSizeEdit.Name = "FieldSizeEdit";
            this.FieldSizeEdit.Size = new System.Drawing.Size(72, 20);
            this.FieldSizeEdit.TabIndex = 11;
            this.FieldSizeEdit.Text = "30.0";
            this.FieldSizeEdit.TextChanged += new System.EventHandler(this.FieldSizeEdit_TextChanged);
            this.FieldSizeEdit.Validating += new System.ComponentModel.CancelEventHandler(this.FieldSizeEdit_Validating);
            // 
            // ChessFieldLabel
            // 
            this.ChessFieldLabel.Location = new System.Drawing.Point(16, 104);
            this.ChessFieldLabel.Name = "ChessFieldLabel";
            this.ChessFieldLabel.Size = new System.Drawing.Size(120, 12);
            this.ChessFieldLabel.TabIndex = 10;
            this.ChessFieldLabel.Text = "Chess square size";
            // 
            // ObjPropGroupBox
            // 
            this.ObjPropGroupBox.Controls.Add(this.ObjSizeLabel);
            this.ObjPropGroupBox.Controls.Add(this.EditWidth);
            this.ObjPropGroupBox.Controls.Add(this.EditHeight);
            this.ObjPropGroupBox.Controls.Add(this.label2);
            this.ObjPropGroupBox.Controls.Add(this.ChessFieldLabel);
            this.ObjPropGroupBox.Controls.Add(this.FieldSizeEdit);
            this.ObjPropGroupBox.Location = new System.Drawing.Point(6, 3);
            this.ObjPropGroupBox.Name = "ObjPropGroupBox";
            this.ObjPropGroupBox.Size = new System.Drawing.Size(158, 181);
            this.ObjPropGroupBox.TabIndex = 13;
            this.ObjPropGroupBox.TabStop = false;
            this.ObjPropGroupBox.Text = "Object properties";
            // 
            // SampleText
            // 
            this.SampleText.Location = new System.Drawing.Point(8, 224);
            this.SampleText.Name = "SampleText";
            this.SampleText.Size = new System.Drawing.Size(248, 16);
            this.SampleText.TabIndex = 15;
            this.SampleText.Text = "The sample of the calibration pattern";
            // 
            // pictureBox_CalibrationObject
            // 
            this.pictureBox_CalibrationObject.BackColor = System.Drawing.Color.White;
            this.pictureBox_CalibrationObject.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox_CalibrationObject.Location = new System.Drawing.Point(8, 4);
            this.pictureBox_CalibrationObject.Name = "pictureBox_CalibrationObject";
            this.pictureBox_CalibrationObject.Size = new System.Drawing.Size(256, 216);
            this.pictureBox_CalibrationObject.TabIndex = 16;
            this.pictureBox_CalibrationObject.TabStop = false;
            this.pictureBox_CalibrationObject.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_CalibrationObject_Paint);
            // 
            // m_BadSizeText
            // 
            this.m_BadSizeText.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_BadSizeText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_BadSizeText.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.m_BadSizeText.ForeColor = System.Drawing.Color.IndianRed;
            this.m_BadSizeText.Location = new System.Drawing.Point(16, 24);
            this.m_BadSizeText.Name = "m_BadSizeText";
            this.m_BadSizeText.Size = new System.Drawing.Size(240, 168);
            this.m_BadSizeText.TabIndex = 18;
            this.m_BadSizeText.Text = "Bad Size";
            this.m_BadSizeText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_BadSizeText.Visible = false;
            // 
            // pageTemplate1
            // 
            this.pageTemplate1.Controls.Add(this.ObjPropGroupBox);
            this.pageTemplate1.Location = new System.Drawing.Point(4, 22);
            this.pageTemplate1.Name = "pageTemplate1";
            this.pageTemplate1.Padding = new System.Windows.Forms.Padding(3);
            this.pageTemplate1.Size = new System.Drawing.Size(234, 190);
            this.pageTemplate1.TabIndex = 0;
            this.pageTemplate1.Text = "Template №1";
            this.pageTemplate1.UseVisualStyleBackColor = true;
            // 
            // tabTemplates
            // 
            this.tabTemplates.Controls.Add(this.pageTemplate1);
            this.tabTemplates.Location = new System.Drawing.Point(270, 4);
            this.tabTemplates.Name = "tabTemplates";
            this.tabTemplates.SelectedIndex = 0;
            this.tabTemplates.Size = new System.Drawing.Size(242, 216);
            this.tabTemplates.TabIndex = 19;
            this.tabTemplates.SelectedIndexChanged += new System.EventHandler(this.tabTemplates_SelectedIndexChanged);
            // 
            // NewProjectForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(521, 263);
            this.Controls.Add(this.tabTemplates);
            this.Controls.Add(this.m_BadSizeText);
            this.Controls.Add(this.pictureBox_CalibrationObject);
            this.Controls.Add(this.SampleText);
            this.Controls.Add(this.CancelBut);
            this.Controls.Add(this.OK_but);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "NewProjectForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New project";
            this.Load += new System.EventHandler(this.NewProjectForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NewProjectForm_FormClosing);
            this.ObjPropGroupBox.ResumeLayout(false);
            this.ObjPropGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_CalibrationObject)).EndInit();
            this.pageTemplate1.ResumeLayout(false);
            this.tabTemplates.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        //update size tabs
        private void tabHandler(object sender, EventArgs e)
        {
            // Runs on the tab control's Click, ControlAdded and SelectedIndexChanged events, so
            // sender is always tabTemplates.
            TabControl selectedTab = (TabControl)sender;
            // There is only one group box; adding it to the selected page takes it off the page it
            // was on, so the same boxes follow the user from tab to tab.
            selectedTab.SelectedTab.Controls.Add(ObjPropGroupBox);
            int index = selectedTab.SelectedIndex;
            // Setting each Text raises that box's TextChanged handler, which parses the value,
            // writes it back to the same array slot and repaints the preview.
            EditWidth.Text = Convert.ToString(m_aBoardWidth[index]);
            EditHeight.Text = Convert.ToString(m_aBoardHeight[index]);
            FieldSizeEdit.Text = Convert.ToString(m_aFieldSizeValue[index]);
        }
          
		private void NewProjectForm_Load(object sender, System.EventArgs e)
		{
            // The arrays must exist before any box's TextChanged runs, since every handler writes
            // into them at the selected tab's index.
            m_aBoardWidth = new int[numTemplates];
            m_aBoardHeight = new int[numTemplates];
            m_aFieldSizeValue = new double[numTemplates];

            // Template 1 gets the same defaults as the designer's text boxes: 5 by 6 squares of 30
            // mm.
            m_aBoardWidth[0] = 5;
            m_aBoardHeight[0] = 6;
            m_aFieldSizeValue[0] = 30;

            // Page captions are this localized prefix plus the 1-based template number;
            // UpdateResourceLanguage names the first page the same way.
            string tmpltName = rm.GetString("TemplateNameCaption", culture);

            // Attached before the loop: adding each page then runs tabHandler through
            // ControlAdded, which puts the group box back into the selected page and reloads its
            // values.
            tabTemplates.Click += new EventHandler(tabHandler);
            tabTemplates.ControlAdded += new ControlEventHandler(tabHandler);

            // Pages 2 to numTemplates are created here, and page 1 comes from the designer. With
            // numTemplates of 3, pages with suffixes 2 and 3 are added and slots 1 and 2 get the
            // defaults.
            for (int i = 2; i <= numTemplates; i++)
            {
                TabPage tempTAB_PAGE = new TabPage(tmpltName + Convert.ToString(i));
                tempTAB_PAGE.Controls.Add(ObjPropGroupBox);
                tabTemplates.TabPages.Add(tempTAB_PAGE);

                m_aBoardWidth[i - 1] = 5;
                m_aBoardHeight[i - 1] = 6;
                m_aFieldSizeValue[i - 1] = 30;
            }

			UpdateResourceLanguage();
		}

		bool VerifyWidthHeight(int w, int h)
		{
			// require odd(w+h)
			int sum = w+h;
			// The odd test compares the real and integer halves of the sum. For 5 and 6, 11/2.0 is
			// 5.5 and 11/2 is 5, so the board passes. For 5 and 5, 5.0 equals 5 and it fails.
			if (((double)sum/2.0 == sum/2) || (w<=0) || (h<=0))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Parses the width and height boxes with the en-US format, then applies VerifyWidthHeight.
		/// A parse failure, such as an empty box, shows the exception's message in a message box
		/// and returns false.
		/// </summary>
		bool VerifyBoardSize()
		{
			string title;

			int Width, Height;
			title = rm.GetString("error_title", culture);

			try
			{
				Width = Convert.ToInt32(EditWidth.Text.ToString(), nfi); 
				Height = Convert.ToInt32(EditHeight.Text.ToString(), nfi); 
			}
			catch (System.Exception problem)
			{
				MessageBox.Show(problem.Message, 
					title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			return VerifyWidthHeight(Width, Height);
		}

		/// <summary>
		/// Accepts any positive square size; zero or less shows the BadFieldFormat message and
		/// returns false.
		/// </summary>
		bool VerifyFieldSize(double d)
		{
			string msg_text;
			string title = rm.GetString("error_title", culture);

			if (d<=0)
			{
				msg_text = rm.GetString("BadFieldFormat", culture);
				MessageBox.Show(msg_text, 
					title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}
			return true;
		}


		private void OK_but_Click(object sender, System.EventArgs e)
		{
            // msgbox

            string title;
            string msg;

            title = rm.GetString("error_title", culture);

            // The checks use the stored arrays, not the text boxes, so every template is checked
            // and not only the one shown. The first bad template is reported by its 1-based
            // number, and the dialog stays open.
            for (int i = 0; i < numTemplates; i++)
            {
                if (!VerifyWidthHeight(m_aBoardWidth[i], m_aBoardHeight[i]))
                {
                    msg = rm.GetString("BadBoardNumber", culture)
                        + Convert.ToString(i + 1) + "\r\n";
                    msg += rm.GetString("BadBoardSize", culture);
                    MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }

            for (int i = 0; i < numTemplates; i++)
            {
                if (!VerifyFieldSize(m_aFieldSizeValue[i]))
                    return;
            }


            // Each board is reduced to (larger, smaller), so a 5x6 and a 6x5 template count as the
            // same board.
            Point[] size = new Point[numTemplates];
            bool areEqual = false;
            int iEqualBoard1 = -1;
            int iEqualBoard2 = -1;

            for (int i = 0; i < numTemplates; i++)
            {
                size[i].X = Math.Max(m_aBoardWidth[i], m_aBoardHeight[i]);
                size[i].Y = Math.Min(m_aBoardWidth[i], m_aBoardHeight[i]);
            }

            for (int i = 0; i < numTemplates; i++)
            {
                for (int j = i + 1; j < numTemplates; j++)
                {
                    // Point equality compares X and Y. The break leaves only the inner loop, so a
                    // later i can overwrite the pair: with three equal boards, 1,2 and then 2,3
                    // are found, and 2, 3 is reported.
                    if (size[i] == size[j])
                    {
                        areEqual = true;
                        iEqualBoard1 = i + 1;
                        iEqualBoard2 = j + 1;
                        break;
                    }
                }
            }

            if (areEqual)
            {
                msg = rm.GetString("EqualBoards", culture) + " " + Convert.ToString(iEqualBoard1) + ", " + Convert.ToString(iEqualBoard2);
                MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

			// Only here does the dialog close with OK; callers then read the public arrays.
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Sets the form's captions from the resources for culture.
		/// </summary>
		public void UpdateResourceLanguage()
		{
			this.Text =  rm.GetString("NewProjectFormDlgTitle", culture);
			CancelBut.Text =  rm.GetString("CancelButText", culture);
            ObjSizeLabel.Text =  rm.GetString("BoardSizeText", culture);
            ChessFieldLabel.Text = rm.GetString("ChessFieldText", culture);
            ObjPropGroupBox.Text = rm.GetString("ObjPropGroupBox", culture);
            SampleText.Text = rm.GetString("CalibSampleText", culture);
            pageTemplate1.Text = rm.GetString("TemplateNameCaption", culture) + "1";
		}

        /// <summary>
        /// Runs on every Invalidate from the TextChanged handlers. The boxes are parsed again here,
        /// so a box left empty or invalid shows its error in the overlay label instead of a board.
        /// </summary>
        private void pictureBox_CalibrationObject_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            try
            {
                m_iBoardWidth = Convert.ToInt32(EditWidth.Text.ToString(), nfi);
                m_iBoardHeight = Convert.ToInt32(EditHeight.Text.ToString(), nfi);
                // The size box takes ',' or '.' as its decimal separator.
                m_dFieldSizeValue = Convert.ToDouble(FieldSizeEdit.Text.Replace(',', '.'), nfi);
            }
            catch (Exception problem)
            {
                // A paint shows no message box, since closing one repaints and would show it again.
                m_BadSizeText.Text = problem.Message;
                m_BadSizeText.Visible = true;
                return;
            }

            // Parsing just succeeded on the same text, so this fails only on the sign or odd-sum
            // check. It must pass before the divisions below, since it rules out a zero count.
            if (!VerifyBoardSize())
            {
                m_BadSizeText.Text = rm.GetString("BadBoardSizeMessage", culture);
                m_BadSizeText.Visible = true;
                return;
            }
            m_BadSizeText.Visible = false;

            // Square side in pixels: m_iBoardHeight columns must fit in the width less 80, and
            // m_iBoardWidth rows in the height less 48, the margins where the red marks go. For 5
            // rows of 6 in the 256 by 216 box, min(176/6, 168/5) = min(29, 33) = 29, and the
            // offset below centres the board at (41, 35).
            int sidesize = Math.Min((pictureBox_CalibrationObject.Width - 80) / m_iBoardHeight,
                (pictureBox_CalibrationObject.Height - 48) / m_iBoardWidth);
            Point offset = new Point(
                (pictureBox_CalibrationObject.Width - m_iBoardHeight * sidesize) / 2,
                (pictureBox_CalibrationObject.Height - m_iBoardWidth * sidesize) / 2);

            SolidBrush blackBrush = new
                SolidBrush(Color.Black);
            // isBlack is not reset per row, so it keeps alternating across rows. Because the sum
            // is odd, either the row length m_iBoardHeight is odd and each row starts on the other
            // colour by itself, or it is even, m_iBoardWidth is odd and odd rows are shifted one
            // square right. For 5 rows of 6, rows 0, 2, 4 fill columns 0, 2, 4 and rows 1, 3 fill
            // columns 1, 3, 5.
            bool isBlack = true;
            int xshift;

            for (int i = 0; i < m_iBoardWidth; i++)
            {
                xshift = 0;
                if (i % 2 == 1 && m_iBoardWidth % 2 == 1)
                    xshift = offset.X + sidesize;
                else
                    xshift = offset.X;

                for (int j = 0; j < m_iBoardHeight; j++)
                {
                    if (isBlack)
                        g.FillRectangle(blackBrush,
                            j * sidesize + xshift,
                            i * sidesize + offset.Y,
                            sidesize, sidesize);
                    isBlack = !isBlack;
                }
            }

            Pen redPen = new Pen(Color.Red);
            SolidBrush redBrush = new SolidBrush(Color.Red);
            System.Drawing.Font Font1 = new Font("Microsoft Sans Serif", 8.25F);
            // Bottom-right corner of the board, not a size; the dimension lines run from offset to
            // it.
            Point size = new Point(offset.X + sidesize * m_iBoardHeight, offset.Y + sidesize * m_iBoardWidth);

            //Lines and arrows
            //height outer line
            g.DrawLine(redPen, offset.X - 8, offset.Y, offset.X - 8, size.Y);
            //UP outer arrow
            g.DrawLine(redPen, offset.X - 8, offset.Y, offset.X - 8 - 4, offset.Y + 4);
            g.DrawLine(redPen, offset.X - 8, offset.Y, offset.X - 8 + 4, offset.Y + 4);
            //DOWN outer arrow
            g.DrawLine(redPen, offset.X - 8, size.Y, offset.X - 8 - 4, size.Y - 4);
            g.DrawLine(redPen, offset.X - 8, size.Y, offset.X - 8 + 4, size.Y - 4);
            //height size
            xshift = (m_iBoardWidth <= 9) ? 10 : 16;
            // The vertical mark is labelled with the row count m_iBoardWidth; xshift, reused here,
            // moves a two-digit number further left of the line.
            g.DrawString(m_iBoardWidth.ToString(), Font1, redBrush,
                (float)(offset.X - 8 - xshift), (float)(pictureBox_CalibrationObject.Height / 2 - 6));
            
            //width outer line
            g.DrawLine(redPen, offset.X, offset.Y - 8, size.X, offset.Y - 8);
            //LEFT outer arrow
            g.DrawLine(redPen, offset.X, offset.Y - 8, offset.X + 4, offset.Y - 8 - 4);
            g.DrawLine(redPen, offset.X, offset.Y - 8, offset.X + 4, offset.Y - 8 + 4);
            //RIGHT outer arrow
            g.DrawLine(redPen, size.X, offset.Y - 8, size.X - 4, offset.Y - 8 - 4);
            g.DrawLine(redPen, size.X, offset.Y - 8, size.X - 4, offset.Y - 8 + 4);
            //width size
            xshift = (m_iBoardHeight <= 9) ? 6 : 12;
            // The horizontal mark above the board is labelled with the column count
            // m_iBoardHeight.
            g.DrawString(m_iBoardHeight.ToString(), Font1, redBrush,
                 (float)(pictureBox_CalibrationObject.Width / 2 - xshift), (float)(offset.Y - 8 - 13));

            //inner square size arrows
            g.DrawLine(redPen, size.X - 1, size.Y - sidesize + 2, size.X - 1, size.Y - 3);
            //UP inner arrow
            g.DrawLine(redPen, size.X - 1, size.Y - sidesize + 2, size.X - 1 - 4, size.Y - sidesize + 2 + 4);
            // The inner marks span the bottom-right square, a few pixels inside its edges, and the
            // square size in mm is written at the board's bottom-right corner.
            g.DrawLine(redPen, size.X - 1, size.Y - sidesize + 2, size.X - 1 + 4, size.Y - sidesize + 2 + 4);
            //DOWN inner arrow
            g.DrawLine(redPen, size.X - 1, size.Y - 3, size.X - 1 - 4, size.Y - 3 - 4);
            g.DrawLine(redPen, size.X - 1, size.Y - 3, size.X - 1 + 4, size.Y - 3 - 4);

            // width inner line
            g.DrawLine(redPen, size.X - sidesize + 2, size.Y - 1, size.X - 3, size.Y - 1);
            //LEFT inner arrow
            g.DrawLine(redPen, size.X - sidesize + 2, size.Y - 1, size.X - sidesize + 2 + 4, size.Y - 1 + 4);
            g.DrawLine(redPen, size.X - sidesize + 2, size.Y - 1, size.X - sidesize + 2 + 4, size.Y - 1 - 4);
            //RIGHT inner arrow
            g.DrawLine(redPen, size.X - 3, size.Y - 1, size.X - 3 - 4, size.Y - 1 - 4);
            g.DrawLine(redPen, size.X - 3, size.Y - 1, size.X - 3 - 4, size.Y - 1 + 4);

            //value
            g.DrawString(m_dFieldSizeValue.ToString(), Font1, redBrush,
                size.X - 3, size.Y - 3);
            // The brushes, pen and font are created on each paint and released here; the early
            // returns above come before any of them is created.
            blackBrush.Dispose();
            redPen.Dispose();
            redBrush.Dispose();
            Font1.Dispose();
        }

        private void EditWidth_Leave(object sender, System.EventArgs e)
        {
            if (!VerifyBoardSize())
            {
                EditWidth.Text = m_iBoardWidth.ToString();
                return;
            }
            pictureBox_CalibrationObject.Invalidate();
        }

        /// <summary>
        /// Accepts one or two digits with no leading zero, so the width is 1 to 99. A refused first
        /// character empties the box, and a refused second one keeps only the first. Either change
        /// re-raises this handler on the new text: for 5x the box becomes 5, the nested run stores
        /// 5 and sets the flag, and this run returns.
        /// </summary>
        private void EditWidth_TextChanged(object sender, System.EventArgs e)
        {
            // Cleared first, so the box can't lose focus if the text turns out to be refused or
            // empty.
            m_bIsWidth = false;

            string changedText = ((TextBox)sender).Text;
            changedText = changedText.Trim();
            if (changedText.Length > 0)
            {
                if (changedText[0] < '1' || changedText[0] > '9')
                {
                    EditWidth.Text = "";
                    EditWidth.Invalidate();
                    MessageBeep(MessageBeepType.Default);
                    return;
                }
                if (changedText.Length == 2)
                {
                    if (changedText[1] < '0' || changedText[1] > '9')
                    {
                        EditWidth.Text = changedText.Substring(0, 1);
                        EditWidth.Invalidate();
                        MessageBeep(MessageBeepType.Default);
                        return;
                    }
                }
                m_iBoardWidth = int.Parse(changedText);
                pictureBox_CalibrationObject.Invalidate();
                m_bIsWidth = true;
                // Stored for the selected tab, so the value follows the template being edited.
                m_aBoardWidth[tabTemplates.SelectedIndex] = m_iBoardWidth;
            }
            else
            {
                // An empty box stays empty with its flag false: Validating keeps the focus in it,
                // and the preview shows the parse error.
                MessageBeep(MessageBeepType.Default);
            }
        }

        /// <summary>
        /// Same filtering as EditWidth_TextChanged, writing the height field, slot and flag.
        /// </summary>
        private void EditHeight_TextChanged(object sender, System.EventArgs e)
        {
            m_bIsHeight = false;

            string changedText = ((TextBox)sender).Text;
            changedText = changedText.Trim();
            if (changedText.Length > 0)
            {
                if (changedText[0] < '1' || changedText[0] > '9')
                {
                    EditHeight.Text = "";
                    EditHeight.Invalidate();
                    MessageBeep(MessageBeepType.Default);
                    return;
                }
                if (changedText.Length == 2)
                {
                    if (changedText[1] < '0' || changedText[1] > '9')
                    {
                        EditHeight.Text = changedText.Substring(0, 1);
                        EditHeight.Invalidate();
                        MessageBeep(MessageBeepType.Default);
                        return;
                    }
                }
                m_iBoardHeight = int.Parse(changedText);
                pictureBox_CalibrationObject.Invalidate();
                m_bIsHeight = true;
                m_aBoardHeight[tabTemplates.SelectedIndex] = m_iBoardHeight;
            }
            else
            {
                MessageBeep(MessageBeepType.Default);
            }
        }

        /// <summary>
        /// Accepts up to six characters: a nonzero first digit, then digits with at most one ',' or
        /// '.'. Each refused character cuts the text before it. The loop goes on and good stays
        /// false, so this run stores nothing and the rewritten text is handled by the nested run it
        /// triggers.
        /// </summary>
        private void FieldSizeEdit_TextChanged(object sender, System.EventArgs e)
        {
            m_bIsFieldSize = false;

            string changedText = ((TextBox)sender).Text;
            changedText = changedText.Trim();
            if (changedText.Length > 0)
            {
                if (changedText[0] < '1' || changedText[0] > '9')
                {
                    FieldSizeEdit.Text = "";
                    FieldSizeEdit.Invalidate();
                    MessageBeep(MessageBeepType.Default);
                    return;
                }

                bool good = true;
                bool dot_inserted = false;
                int dot_pos = -1;

                for (int i = 1; i < Math.Min(changedText.Length, 6); i++)
                {
                    if (changedText[i] == ',' || changedText[i] == '.')
                    {
                        if (dot_inserted)
                        {
                            FieldSizeEdit.Text = changedText.Substring(0, i);
                            FieldSizeEdit.Invalidate();
                            good = false;
                            MessageBeep(MessageBeepType.Default);
                        }
                        dot_inserted = true;
                        dot_pos = i;
                    }
                    else if (changedText[i] < '0' || changedText[i] > '9')
                    {
                        FieldSizeEdit.Text = changedText.Substring(0, i);
                        FieldSizeEdit.Invalidate();
                        good = false;
                        MessageBeep(MessageBeepType.Default);
                    }
                }

                // A longer text, which only code can set past MaxLength, is cut to six characters:
                // 12.3456 becomes 12.345, which the nested run then stores.
                if (changedText.Length > 6)
                {
                    FieldSizeEdit.Text = changedText.Substring(0, 6);
                    FieldSizeEdit.Invalidate();
                    good = false;
                    MessageBeep(MessageBeepType.Default);
                }

                if (good)
                {
                    // The separator, ',' or '.', is swapped for the current culture's decimal
                    // separator, because double.Parse here uses the current culture. dot_pos is
                    // never 0, since the first character is a digit.
                    if (dot_pos > 0)
                    {
                        changedText = changedText.Remove(dot_pos, 1);
                        changedText = changedText.Insert(dot_pos,
                            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    }

                    m_dFieldSizeValue = double.Parse(changedText);
                    pictureBox_CalibrationObject.Invalidate();
                    m_bIsFieldSize = true;
                    m_aFieldSizeValue[tabTemplates.SelectedIndex] = m_dFieldSizeValue;
                }
            }
            else
            {
                MessageBeep(MessageBeepType.Default);
            }
        }

        /// <summary>
        /// Keeps the focus in a box whose last text was refused. The Cancel button has
        /// CausesValidation off, so it can still be clicked.
        /// </summary>
        private void EditWidth_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = !m_bIsWidth;
        }

        private void EditHeight_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = !m_bIsHeight;
        }

        private void FieldSizeEdit_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = !m_bIsFieldSize;
        }

        private void CancelBut_Click(object sender, EventArgs e)
        {

        }

        private void NewProjectForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A box whose text was refused keeps the focus, but not the dialog open: closing it
            // without OK drops the entries anyway.
            if (DialogResult != DialogResult.OK)
                e.Cancel = false;
        }

        /// <summary>
        /// Switching tabs reloads the boxes for the new template through tabHandler.
        /// </summary>
        private void tabTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            tabHandler(sender, e);
        }
    }
}
