/*
 * Shows a modal yes/no question with an "ask again" check box and hands both answers back to the
 * caller.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalibrationToolbox
{
	public class MessageBoxDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label MessageText;
		private System.Windows.Forms.CheckBox AskAgainCheckBox;
		private System.Windows.Forms.Button OkBut;
		private System.Windows.Forms.Button CancelBut;
		private System.ComponentModel.Container components;

		public MessageBoxDialog()
		{
			InitializeComponent();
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
			this.MessageText = new System.Windows.Forms.Label();
			this.AskAgainCheckBox = new System.Windows.Forms.CheckBox();
			this.OkBut = new System.Windows.Forms.Button();
			this.CancelBut = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// MessageText
			// 
			this.MessageText.Location = new System.Drawing.Point(8, 8);
			this.MessageText.Name = "MessageText";
			this.MessageText.Size = new System.Drawing.Size(456, 32);
			this.MessageText.TabIndex = 0;
			this.MessageText.Text = "MessageText";
			// 
			// AskAgainCheckBox
			// 
			this.AskAgainCheckBox.Checked = true;
			this.AskAgainCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.AskAgainCheckBox.Location = new System.Drawing.Point(8, 48);
			this.AskAgainCheckBox.Name = "AskAgainCheckBox";
			this.AskAgainCheckBox.Size = new System.Drawing.Size(232, 24);
			this.AskAgainCheckBox.TabIndex = 1;
			this.AskAgainCheckBox.Text = "checkBox1";
			// 
			// OkBut
			// 
			this.OkBut.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkBut.Location = new System.Drawing.Point(155, 80);
			this.OkBut.Name = "OkBut";
			this.OkBut.TabIndex = 2;
			this.OkBut.Text = "Yes";
			// 
			// CancelBut
			// 
			this.CancelBut.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBut.Location = new System.Drawing.Point(243, 80);
			this.CancelBut.Name = "CancelBut";
			this.CancelBut.TabIndex = 3;
			this.CancelBut.Text = "No";
			// 
			// MessageBoxDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(472, 109);
			this.Controls.Add(this.CancelBut);
			this.Controls.Add(this.OkBut);
			this.Controls.Add(this.AskAgainCheckBox);
			this.Controls.Add(this.MessageText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "MessageBoxDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "MyMessageBox";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fills in every text, seeds the check box from out_bAskAgain and shows the form modally;
		/// both buttons carry a DialogResult, so either one closes it. The check box state is
		/// written back whichever button is pressed.
		/// </summary>
		public DialogResult ShowDialog(string in_sCaptionText, string in_sMessageText, string in_sAskAgainText, string yes_text, string no_text, ref bool out_bAskAgain)
		{
			this.Text = in_sCaptionText;
			this.MessageText.Text = in_sMessageText;
			this.AskAgainCheckBox.Text = in_sAskAgainText;
			this.AskAgainCheckBox.Checked = out_bAskAgain;
			this.OkBut.Text = yes_text;
			this.CancelBut.Text = no_text;

			DialogResult dr = this.ShowDialog();

			out_bAskAgain = this.AskAgainCheckBox.Checked;

			return dr;

		}
	}
}
