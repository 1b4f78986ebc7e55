/*
 * Shows a text file read-only in a dialog. show_file clears the text box, opens the file as UTF-8
 * through txt_read and hands read_line the read_callback method, which appends each string it
 * receives followed by CRLF. set_tital sets the window caption.
 */
using System;
using System.Windows.Forms;
using myLibrary.yFiles;

namespace ModbusMasterSimulation
{
    public partial class Dlg_log : Form
    {
        public Dlg_log()
        {
            InitializeComponent();
        }

        public void set_tital(string str)
        {
            try
            {
                this.Text = str;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Dlg_log:set_tital:" + ex.Message);
            }
        }
        /// <summary>
        /// Returns true for each string it appends. An error is rethrown with the method name in
        /// front.
        /// </summary>
        private bool read_callback(string str)
        {
            try
            {
                txtBox_log.AppendText(str + "\r\n");

                return true;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("read_callback:" + ex.Message);
            }
        }
        public void show_file(string filename)
        {
            txt_read rd_obj = null;

            try
            {
                // Cleared first, so showing a second file doesn't add to the first one's text.
                this.txtBox_log.Clear();

                rd_obj = new txt_read(filename, "UTF-8");
                rd_obj.read_line(read_callback);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Dlg_log:show_file:" + ex.Message);
            }
            finally
            {
                // Runs on success and on failure, and skips close when the txt_read constructor
                // itself threw.
                if (rd_obj != null)
                    rd_obj.close();
            }
        }
    }
}
