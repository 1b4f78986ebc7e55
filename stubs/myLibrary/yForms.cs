// Stand-in for the author's unpublished library myLibrary (yForms): only the members that src/ calls.
using System.Drawing;
using System.Windows.Forms;

namespace myLibrary.yForms
{
    /// <summary>A small message form with OK and Cancel; ShowDialog answers which one closed it.</summary>
    public class Form_myMsg : Form
    {
        private Label lbl_msg = new Label();

        public Form_myMsg()
        {
            Button btn_ok = new Button();
            Button btn_cancel = new Button();
            lbl_msg.Location = new Point(12, 12);
            lbl_msg.Size = new Size(296, 76);
            btn_ok.Text = "OK";
            btn_ok.DialogResult = DialogResult.OK;
            btn_ok.Location = new Point(140, 96);
            btn_cancel.Text = "Cancel";
            btn_cancel.DialogResult = DialogResult.Cancel;
            btn_cancel.Location = new Point(228, 96);
            Controls.Add(lbl_msg);
            Controls.Add(btn_ok);
            Controls.Add(btn_cancel);
            AcceptButton = btn_ok;
            CancelButton = btn_cancel;
            ClientSize = new Size(320, 132);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Message";
        }

        public void show_msg(string text)
        {
            lbl_msg.Text = text;
        }
    }
}
