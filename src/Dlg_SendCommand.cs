/*
 * Edits the send and logging settings held in a cfg_data object through a modal dialog. When the
 * form is shown, the controls are filled from cfg_settings. Start runs check_input, which
 * validates each field and writes it back, then saves the settings and closes the dialog with OK.
 * Every handler rethrows failures with its own name as a message prefix.
 */
using System;
using System.IO;
using System.Windows.Forms;
using myLibrary.yForms;
using myLibrary.yTool;
using myLibrary.yProtocol;

namespace ModbusMasterSimulation
{
    public partial class Dlg_SendCommand : Form
    {
        private Form_myMsg myMsgBox;
        private cfg_data cfg_settings;

        public Dlg_SendCommand(ref cfg_data settings)
        {
            try
            {
                InitializeComponent();
                myMsgBox = new Form_myMsg();
                cfg_settings = settings;
            }
            catch (Exception e)
            {
                throw new Exception("Dlg_SendCommand:" + e.Message);
            }
        }

        private void Dlg_SendCommand_Shown(object sender, EventArgs e)
        {
            try
            {
                txt_repeat_cnt.Text = cfg_settings.RepeatCnt.ToString();
                txt_itv.Text = cfg_settings.IntervalTime.ToString();
                // Send_Type 0 selects repeat-count mode and any other value selects until-break
                // mode; checking rBtn_count also fires its CheckedChanged handler, which enables
                // the count box.
                if (cfg_settings.Send_Type == 0)
                    rBtn_count.Checked = true;
                else rBtn_break.Checked = true;
                txtBox_dir.Text = cfg_settings.LogDir;
                ckBox_sr.Checked = false;
                // LogContent is a bit set: 0x01 ticks Send and Receive and 0x02 ticks Detail Data,
                // so a value of 3 ticks both and 0 leaves both clear.
                if ((cfg_settings.LogContent & 0x01) == 0x01)
                    ckBox_sr.Checked = true;
                ckBox_data.Checked = false;
                if ((cfg_settings.LogContent & 0x02) == 0x02)
                    ckBox_data.Checked = true;
            }
            catch (Exception except)
            {
                throw new Exception("Dlg_SendCommand_Shown:" + except.Message);
            }
        }

        private void toggle_send_type()
        {
            try
            {
                if (rBtn_count.Checked)
                    txt_repeat_cnt.Enabled = true;
                else
                    txt_repeat_cnt.Enabled = false;
            }
            catch (Exception e)
            {
                throw new Exception("toggle_send_type:" + e.Message);
            }
        }

        private void rBtn_count_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                toggle_send_type();
            }
            catch { }
        }

        private void btn_start_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog stays open unless the result becomes OK, so the result is first reset
                // to None; only a passing check_input leads to save_cfg and OK, which closes the
                // modal form.
                DialogResult = DialogResult.None;
                if (check_input())
                {
                    cfg_settings.save_cfg();
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception except)
            {
                throw new Exception("btn_start:" + except.Message);
            }
        }

        /// <summary>
        /// Validates the fields in order and writes each into cfg_settings as soon as it passes, so
        /// a later failure returns false with earlier values already changed in memory but not
        /// saved.
        /// </summary>
        private bool check_input()
        {
            try
            {
                if (rBtn_count.Checked)
                {
                    // The repeat count is checked only in count mode; in until-break mode
                    // RepeatCnt keeps its old value and only Send_Type changes.
                    if (!myGeneral.digital_input(txt_repeat_cnt.Text, 10, 1, 65535))
                    {
                        myMsgBox.show_msg("repeat count should be 1 ~ 65535\r\n");
                        myMsgBox.ShowDialog();
                        return false;
                    }
                    cfg_settings.Send_Type = 0;
                    cfg_settings.RepeatCnt = Convert.ToInt32(txt_repeat_cnt.Text);
                }
                else
                    cfg_settings.Send_Type = 1;
                if (!myGeneral.digital_input(txt_itv.Text, 10, 1, 65535))
                {
                    myMsgBox.show_msg("Interval Time should be 1 ~ 65535\r\n");
                    myMsgBox.ShowDialog();
                    return false;
                }
                cfg_settings.IntervalTime = Convert.ToInt32(txt_itv.Text);
                // A failed directory check returns before LogDir and LogContent are written, so
                // both keep their previous values.
                if (!myGeneral.check_directory(txtBox_dir.Text))
                {
                    myMsgBox.show_msg("Log Files Directory not exists\r\n");
                    myMsgBox.ShowDialog();
                    return false;
                }
                cfg_settings.LogDir = txtBox_dir.Text;
                // LogContent is rebuilt from zero, adding 1 for Send and Receive and 2 for Detail
                // Data, the same bits the Shown handler reads.
                cfg_settings.LogContent = 0;
                if (ckBox_sr.Checked)
                    cfg_settings.LogContent += 1;
                if (ckBox_data.Checked)
                    cfg_settings.LogContent += 2;
                return true;
            }
            catch (Exception e)
            {
                throw new Exception("check_input:" + e.Message);
            }
        }

        private void btn_brws_Click(object sender, EventArgs e)
        {
            try
            {
                if (folderBrwDlg_log.ShowDialog() == DialogResult.OK)
                    txtBox_dir.Text = folderBrwDlg_log.SelectedPath;
            }
            catch (Exception except)
            {
                throw new Exception("btn_brws:" + except.Message);
            }
        }
    }
}
